/*
 * Declares an ad manager based on `AdSdkBase` and an empty listener class.
 */
using UnityEngine;


namespace FennoDor.SDK
{
    public class FBAdSdkManager : AdSdkBase
    {
        
    }

    class FBRewardedVideoListener
    {
    }
}
