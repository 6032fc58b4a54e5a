/*
 * Holds one read-only shop row. LoadData reads twelve columns from the stream in a fixed order and
 * the getters expose them; a null stream leaves every field at 0 or null.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_shopBean
	{
		private int m_t_id;
		private string m_des;
		private float m_price_dollar;
		private string m_icon;
		private int m_type;
		private float m_value;
		private int m_languageId;
		private int m_isTag;
		private int m_TagLanId;
		private string m_IAPID;
		private string m_IAPGPID;
		private int m_IAPType;	

		public int t_id { get{return m_t_id;} }
		public string des { get{return m_des;} }
		public float price_dollar { get{return m_price_dollar;} }
		public string icon { get{return m_icon;} }
		public int type { get{return m_type;} }
		public float value { get{return m_value;} }
		public int languageId { get{return m_languageId;} }
		public int isTag { get{return m_isTag;} }
		public int TagLanId { get{return m_TagLanId;} }
		public string IAPID { get{return m_IAPID;} }
		public string IAPGPID { get{return m_IAPGPID;} }
		public int IAPType { get{return m_IAPType;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			// The order is int, string, float, string, int, float, three ints, two strings, int;
			// price_dollar and value are the only floats.
			m_t_id = dis.ReadInt();
			m_des = dis.ReadUTF();
			m_price_dollar = dis.ReadFloat();
			m_icon = dis.ReadUTF();
			m_type = dis.ReadInt();
			m_value = dis.ReadFloat();
			m_languageId = dis.ReadInt();
			m_isTag = dis.ReadInt();
			m_TagLanId = dis.ReadInt();
			// IAPID and IAPGPID are two strings read back to back, so swapping them in the data
			// swaps the values.
			m_IAPID = dis.ReadUTF();
			m_IAPGPID = dis.ReadUTF();
			m_IAPType = dis.ReadInt();
		}
	}
}
