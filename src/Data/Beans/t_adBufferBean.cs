/*
 * Holds one read-only ad buffer row, filled by LoadData reading an int, a float and two strings in
 * that order; a null stream leaves the defaults.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_adBufferBean
	{
		private int m_t_id;
		private float m_time;
		private string m_iconPath;
		private string m_des;	

		public int t_id { get{return m_t_id;} }
		public float time { get{return m_time;} }
		public string iconPath { get{return m_iconPath;} }
		public string des { get{return m_des;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_time = dis.ReadFloat();
			m_iconPath = dis.ReadUTF();
			m_des = dis.ReadUTF();
		}
	}
}
