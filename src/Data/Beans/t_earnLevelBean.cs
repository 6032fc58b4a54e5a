/*
 * Holds one read-only earn level row: an id and a coin base, read as two ints by LoadData. A null
 * stream leaves both 0.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_earnLevelBean
	{
		private int m_t_id;
		private int m_coinBase;	

		public int t_id { get{return m_t_id;} }
		public int coinBase { get{return m_coinBase;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_coinBase = dis.ReadInt();
		}
	}
}
