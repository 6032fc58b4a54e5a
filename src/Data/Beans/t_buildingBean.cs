/*
 * Holds one read-only building row; LoadData reads the id, the name and four more ints, and the
 * getters expose them.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_buildingBean
	{
		private int m_t_id;
		private string m_name;
		private int m_price;
		private int m_bufferType;
		private int m_garbageCount;
		private int m_belongCityId;	

		public int t_id { get{return m_t_id;} }
		public string name { get{return m_name;} }
		public int price { get{return m_price;} }
		public int bufferType { get{return m_bufferType;} }
		public int garbageCount { get{return m_garbageCount;} }
		public int belongCityId { get{return m_belongCityId;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			// The read order is fixed, so one misplaced read shifts every later column. A null
			// stream leaves all fields at their defaults.
			m_t_id = dis.ReadInt();
			m_name = dis.ReadUTF();
			m_price = dis.ReadInt();
			m_bufferType = dis.ReadInt();
			m_garbageCount = dis.ReadInt();
			m_belongCityId = dis.ReadInt();
		}
	}
}
