/*
 * Holds one read-only garbage row: LoadData reads an int id, a string name and an int weight, and
 * a null stream leaves the defaults.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_garbageBean
	{
		private int m_t_id;
		private string m_name;
		private int m_weight;	

		public int t_id { get{return m_t_id;} }
		public string name { get{return m_name;} }
		public int weight { get{return m_weight;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_name = dis.ReadUTF();
			m_weight = dis.ReadInt();
		}
	}
}
