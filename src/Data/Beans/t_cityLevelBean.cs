/*
 * Holds one read-only city level row of six ints, read by LoadData in column order; a null stream
 * leaves them all 0.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_cityLevelBean
	{
		private int m_t_id;
		private int m_cityId;
		private int m_level;
		private int m_earn;
		private int m_speed;
		private int m_cleaner;	

		public int t_id { get{return m_t_id;} }
		public int cityId { get{return m_cityId;} }
		public int level { get{return m_level;} }
		public int earn { get{return m_earn;} }
		public int speed { get{return m_speed;} }
		public int cleaner { get{return m_cleaner;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			// Since every column is an int, a swapped read gives no error, only wrong values.
			m_t_id = dis.ReadInt();
			m_cityId = dis.ReadInt();
			m_level = dis.ReadInt();
			m_earn = dis.ReadInt();
			m_speed = dis.ReadInt();
			m_cleaner = dis.ReadInt();
		}
	}
}
