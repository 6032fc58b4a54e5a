/*
 * Shows a chest reward that follows a path tween and plays a looping Spine animation until the
 * player taps it. PlayAnimation shows the object and stores a callback. Tapping rewinds the path
 * and opens the rewards window, with gold taken from config or a fixed 5 diamonds. When that
 * window reports back, the stored callback runs and the object hides.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Window = FennoDor.Window;

public class LimitedRewardArea : MonoBehaviour
{
    public DOTweenPath mAni;
    public RewardItemType type;
    Action _callBack;
    public SkeletonAnimation mSpineAni;//箱子的动画


    void Awake()
    {
    }

    void OnDestroy()
    {
        // Kills the path tweens so they do not outlive the object.
        mAni.DOKill();
    }


    public void PlayAnimation(Action callBack)
    {
        gameObject.SetActive(true);
        mAni.autoPlay = true;
        mAni.DORestart(false);
        // The Spine component is optional. Track 0 loops the animation named "animation".
        mSpineAni?.AnimationState.SetAnimation(0, "animation", true);
        _callBack = callBack;
    }

    public void OnButtonEvent()
    {
        Singleton<EventDispatcher>.Instance.DispatchEvent("Gift_BtnClick_Open", Singleton<GameData>.Instance.commonData.CurCityId);
        mAni.DOPause();
        mAni.DOGoto(0, false);

        switch (type)
        {
            case RewardItemType.Gold:
                // The gold amount is the current limit-reward bonus, converted to int.
                int coinReward = (int)(Singleton<BeanManager>.Instance.GetCurrentLimitRewardBean().bonus * 1f);
                SingletonMonoBehaviour<Window.WindowManager>.Instance.ShowWindow(WindowNames.OfflineRewardsWindow, false, Window.WindowLayer.Hud, null, OffLineRewardType.GigtCoin, coinReward, new System.Action<bool>(OnAnimationCompleted));
                break;
            case RewardItemType.Diamond:
                SingletonMonoBehaviour<Window.WindowManager>.Instance.ShowWindow(WindowNames.OfflineRewardsWindow, false, Window.WindowLayer.Hud, null, OffLineRewardType.GiftDiamond, 5, new System.Action<bool>(OnAnimationCompleted));
                break;
            // Other types open no window, so the stored callback never runs and the area stays
            // visible.
            default:
                break;
        }
    }

    public void OnAnimationCompleted(bool isWatchAds)
    {
        // Depends on PlayAnimation having stored a callback first.
        _callBack();
        gameObject.SetActive(false);
    }
}
