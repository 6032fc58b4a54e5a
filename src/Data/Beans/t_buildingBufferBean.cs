/*
 * Holds one read-only building buffer row, filled by LoadData reading an int, a float and two
 * strings in that order; a null stream leaves the defaults.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_buildingBufferBean
	{
		private int m_t_id;
		private float m_value;
		private string m_iconPath;
		private string m_des;	

		public int t_id { get{return m_t_id;} }
		public float value { get{return m_value;} }
		public string iconPath { get{return m_iconPath;} }
		public string des { get{return m_des;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_value = dis.ReadFloat();
			m_iconPath = dis.ReadUTF();
			m_des = dis.ReadUTF();
		}
	}
}
