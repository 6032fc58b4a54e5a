/*
 * Starts SDK setup by initializing the analytics manager singleton.
 */
using UnityEngine;

namespace FennoDor.SDK
{
    public class SDKTools
    {
        public static void Init()
        {
          Singleton<AnalyticsSdkManager>.Instance.Init();
        }
    }
}
