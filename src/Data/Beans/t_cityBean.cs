/*
 * Holds one read-only city row of fifteen columns; LoadData fills them from the stream and the
 * getters expose them. A null stream returns early and leaves every field at 0 or null.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_cityBean
	{
		private int m_t_id;
		private string m_modelPath;
		private int m_defaultCarId;
		private string m_cityName;
		private int m_showName;
		private string m_cityIcon;
		private int m_finishReward;
		private int m_garbageCount;
		private int m_garbageDealType;
		private int m_EarnMaxLv;
		private int m_SpeedMaxLv;
		private int m_CleanerMaxLv;
		private int m_WayStartIndex;
		private string m_BgColor;
		private int m_IsNight;	

		public int t_id { get{return m_t_id;} }
		public string modelPath { get{return m_modelPath;} }
		public int defaultCarId { get{return m_defaultCarId;} }
		public string cityName { get{return m_cityName;} }
		public int showName { get{return m_showName;} }
		public string cityIcon { get{return m_cityIcon;} }
		public int finishReward { get{return m_finishReward;} }
		public int garbageCount { get{return m_garbageCount;} }
		public int garbageDealType { get{return m_garbageDealType;} }
		public int EarnMaxLv { get{return m_EarnMaxLv;} }
		public int SpeedMaxLv { get{return m_SpeedMaxLv;} }
		public int CleanerMaxLv { get{return m_CleanerMaxLv;} }
		public int WayStartIndex { get{return m_WayStartIndex;} }
		public string BgColor { get{return m_BgColor;} }
		public int IsNight { get{return m_IsNight;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			// Types alternate between ints and strings here, so the stream's layout must match
			// this exact sequence. Reading a string where an int was written misaligns every later
			// field.
			m_t_id = dis.ReadInt();
			m_modelPath = dis.ReadUTF();
			m_defaultCarId = dis.ReadInt();
			m_cityName = dis.ReadUTF();
			m_showName = dis.ReadInt();
			m_cityIcon = dis.ReadUTF();
			m_finishReward = dis.ReadInt();
			m_garbageCount = dis.ReadInt();
			m_garbageDealType = dis.ReadInt();
			m_EarnMaxLv = dis.ReadInt();
			m_SpeedMaxLv = dis.ReadInt();
			m_CleanerMaxLv = dis.ReadInt();
			m_WayStartIndex = dis.ReadInt();
			// BgColor and the int after it are returned exactly as stored, with no parsing or
			// checks.
			m_BgColor = dis.ReadUTF();
			m_IsNight = dis.ReadInt();
		}
	}
}
