/*
 * Holds one read-only speed row: LoadData reads an int id, then the car and cleaner speeds as
 * floats. A null stream leaves them 0.
 */
using Data.Containers;
using UnityEngine;

namespace Data.Beans
{
	public class t_speedBean
	{
		private int m_t_id;
		private float m_carSpeed;
		private float m_cleanerSpeed;	

		public int t_id { get{return m_t_id;} }
		public float carSpeed { get{return m_carSpeed;} }
		public float cleanerSpeed { get{return m_cleanerSpeed;} }
		public void LoadData(DataInputStream dis)
		{
			if (dis == null)
			{
				return;
			}
			m_t_id = dis.ReadInt();
			m_carSpeed = dis.ReadFloat();
			m_cleanerSpeed = dis.ReadFloat();
		}
	}
}
