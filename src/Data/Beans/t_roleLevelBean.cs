/*
 * Holds one read-only role level row: an id and a time, both read as ints by LoadData.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_roleLevelBean
	{
		private int m_t_id;
		private int m_time;	

		public int t_id { get{return m_t_id;} }
		public int time { get{return m_time;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_time = dis.ReadInt();
		}
	}
}
