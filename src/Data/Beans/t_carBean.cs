/*
 * Holds one read-only car row. LoadData reads it from the stream in column order and the getters
 * expose it; a null stream leaves every field at 0 or null.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_carBean
	{
		private int m_t_id;
		private string m_modelPath;
		private string m_icon;
		private int m_fragments;
		private float m_baseMultySpeed;
		private float m_maxSpeed;
		private float m_carDashSpeed;
		private float m_clickMultySpeed;	

		public int t_id { get{return m_t_id;} }
		public string modelPath { get{return m_modelPath;} }
		public string icon { get{return m_icon;} }
		public int fragments { get{return m_fragments;} }
		public float baseMultySpeed { get{return m_baseMultySpeed;} }
		public float maxSpeed { get{return m_maxSpeed;} }
		public float carDashSpeed { get{return m_carDashSpeed;} }
		public float clickMultySpeed { get{return m_clickMultySpeed;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_modelPath = dis.ReadUTF();
			m_icon = dis.ReadUTF();
			m_fragments = dis.ReadInt();
			// The last four columns are floats read back to back, so the writer must emit them in
			// this same order after the int fragments count.
			m_baseMultySpeed = dis.ReadFloat();
			m_maxSpeed = dis.ReadFloat();
			m_carDashSpeed = dis.ReadFloat();
			m_clickMultySpeed = dis.ReadFloat();
		}
	}
}
