/*
 * Holds one read-only row of the ad table; LoadData fills the fields from the stream and the
 * getters expose them.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_adBean
	{
		private int m_t_id;
		private string m_androidId;
		private string m_iosId;
		private int m_adType;
		private string m_openKey;
		private string m_probabilityKey;	

		public int t_id { get{return m_t_id;} }
		public string androidId { get{return m_androidId;} }
		public string iosId { get{return m_iosId;} }
		public int adType { get{return m_adType;} }
		public string openKey { get{return m_openKey;} }
		public string probabilityKey { get{return m_probabilityKey;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			// Reads must follow the column order the data was written in. A null stream returns
			// early and leaves every field at 0 or null.
			m_t_id = dis.ReadInt();
			m_androidId = dis.ReadUTF();
			m_iosId = dis.ReadUTF();
			m_adType = dis.ReadInt();
			m_openKey = dis.ReadUTF();
			m_probabilityKey = dis.ReadUTF();
		}
	}
}
