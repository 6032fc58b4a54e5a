/*
 * Writes a log line when Init is called and does nothing else.
 */
using UnityEngine;

namespace FennoDor.SDK
{
    public class AnalyticsListener
    {
        public void Init()
        {
            Debug.Log("AnalyticsListener Init");
        }
    }
}
