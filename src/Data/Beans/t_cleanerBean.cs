/*
 * Holds one read-only cleaner row. LoadData reads its twelve columns from the stream in a fixed
 * order and the getters expose them; a null stream leaves every field at 0 or null.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_cleanerBean
	{
		private int m_t_id;
		private string m_modelPath;
		private string m_icon;
		private int m_weight;
		private int m_slotsIcon;
		private int m_fragments;
		private float m_baseMultySpeed;
		private float m_clickMultySpeed;
		private float m_speedTime;
		private float m_maxSpeed;
		private int m_power;
		private string m_des;	

		public int t_id { get{return m_t_id;} }
		public string modelPath { get{return m_modelPath;} }
		public string icon { get{return m_icon;} }
		public int weight { get{return m_weight;} }
		public int slotsIcon { get{return m_slotsIcon;} }
		public int fragments { get{return m_fragments;} }
		public float baseMultySpeed { get{return m_baseMultySpeed;} }
		public float clickMultySpeed { get{return m_clickMultySpeed;} }
		public float speedTime { get{return m_speedTime;} }
		public float maxSpeed { get{return m_maxSpeed;} }
		public int power { get{return m_power;} }
		public string des { get{return m_des;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			// The order is an int, two strings, three ints, four floats, an int and a string, and
			// the stored data must follow it.
			m_t_id = dis.ReadInt();
			m_modelPath = dis.ReadUTF();
			m_icon = dis.ReadUTF();
			m_weight = dis.ReadInt();
			// slotsIcon is stored and read as an int, unlike the string icon above.
			m_slotsIcon = dis.ReadInt();
			m_fragments = dis.ReadInt();
			m_baseMultySpeed = dis.ReadFloat();
			m_clickMultySpeed = dis.ReadFloat();
			m_speedTime = dis.ReadFloat();
			m_maxSpeed = dis.ReadFloat();
			m_power = dis.ReadInt();
			m_des = dis.ReadUTF();
		}
	}
}
