// Stand-in for the AnyThink (TopOn) ads SDK: initialisation always succeeds.
using UnityEngine;

namespace AnyThinkAds.Api
{
    public interface ATSDKInitListener
    {
        void initSuccess();
        void initFail(string msg);
    }

    public class ATSDKAPI
    {
        /// <summary>
        /// isDebug is ignored here, while the real SDK uses it to switch its debug logging.
        /// </summary>
        public static void setLogDebug(bool isDebug) { }

        public static void initSDK(string appId, string appKey, ATSDKInitListener listener)
        {
            Debug.Log("AnyThinkAds stand-in: SDK " + appId + " initialised");
            listener.initSuccess();
        }
    }
}
