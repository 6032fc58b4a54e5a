/*
 * Holds one read-only level-up row of three ints, id, level count and bonus, read in that order by
 * LoadData; a null stream leaves them 0.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_levelupBean
	{
		private int m_t_id;
		private int m_levelcount;
		private int m_bonus;	

		public int t_id { get{return m_t_id;} }
		public int levelcount { get{return m_levelcount;} }
		public int bonus { get{return m_bonus;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_levelcount = dis.ReadInt();
			m_bonus = dis.ReadInt();
		}
	}
}
