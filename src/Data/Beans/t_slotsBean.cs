/*
 * Holds one read-only slots row. LoadData reads an int id, a string, a float weight, a string
 * icon, an int type and a float value, in that order.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_slotsBean
	{
		private int m_t_id;
		private string m_des;
		private float m_weight;
		private string m_icon;
		private int m_type;
		private float m_value;	

		public int t_id { get{return m_t_id;} }
		public string des { get{return m_des;} }
		public float weight { get{return m_weight;} }
		public string icon { get{return m_icon;} }
		public int type { get{return m_type;} }
		public float value { get{return m_value;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				// Returning here leaves every field at 0 or null.
				return;
			}
			m_t_id = dis.ReadInt();
			m_des = dis.ReadUTF();
			m_weight = dis.ReadFloat();
			m_icon = dis.ReadUTF();
			m_type = dis.ReadInt();
			m_value = dis.ReadFloat();
		}
	}
}
