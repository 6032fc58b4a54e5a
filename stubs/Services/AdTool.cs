// Stand-in for the game's ad and share service (AdTool): every ad is watched to the end, every share succeeds, on a later frame.
using System;
using UnityEngine;

public static class AdTool
{
    public static void loadVideo() => Debug.Log("AdTool stand-in: rewarded video loaded");
    public static void loadInterstitialAd() => Debug.Log("AdTool stand-in: interstitial loaded");

    public static void ShowVideoAd(Action onSuccess, Action onFail = null, Action onClose = null)
        => Later.Run(() => { Debug.Log("AdTool stand-in: rewarded video watched"); onSuccess?.Invoke(); });

    public static void ShowInterAd(bool flag = false, Action onClose = null)
        => Later.Run(() => { Debug.Log("AdTool stand-in: interstitial shown and closed"); onClose?.Invoke(); });

    public static void Share(Action onSuccess)
        => Later.Run(() => { Debug.Log("AdTool stand-in: shared"); onSuccess?.Invoke(); });

    public static void StartRecord() => Debug.Log("AdTool stand-in: screen recording started");
    public static void EndRecord() => Debug.Log("AdTool stand-in: screen recording ended");
}
