/*
 * Holds one read-only text row: LoadData reads an int id, then the EN, CN and des strings in that
 * order. A null stream leaves them null.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_languageBean
	{
		private int m_t_id;
		private string m_EN;
		private string m_CN;
		private string m_des;	

		public int t_id { get{return m_t_id;} }
		public string EN { get{return m_EN;} }
		public string CN { get{return m_CN;} }
		public string des { get{return m_des;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_EN = dis.ReadUTF();
			m_CN = dis.ReadUTF();
			m_des = dis.ReadUTF();
		}
	}
}
