/*
 * Holds one read-only idle row of three ints, id, reward and level sum, read in that order by
 * LoadData; a null stream leaves them 0.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_idleBean
	{
		private int m_t_id;
		private int m_reward;
		private int m_levelSum;	

		public int t_id { get{return m_t_id;} }
		public int reward { get{return m_reward;} }
		public int levelSum { get{return m_levelSum;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_reward = dis.ReadInt();
			m_levelSum = dis.ReadInt();
		}
	}
}
