/*
 * Reward popup that shows an offline, level-up, gift or tutorial reward passed in through Show,
 * and lets the player either take it plainly or watch a video for a larger or gift payout. Show
 * stores the type, amount and callback, then RefreshUI lays out the widgets for that type and, for
 * tutorial rewards, for the current PromptSteps value. OnCloseButtonClick and OnWatchAdEnd each
 * report back through the callback, may send a currency fly message, and close the window by name.
 * isWatchAd is reset on every Show and keeps the close path from paying again once an ad has
 * finished.
 */
using System;
using DG.Tweening;
using AlbeRex;
using FennoDor.TimerTween;
using FennoDor.Window;
using UnityEngine;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;

public class OfflineRewardsWindow : Window
{
    public Button ui_CloseBtn;
    public Button ui_WatchAdBtn,ui_WatchAdBtnDiamond;
    public Image ui_RewardImg, ui_RewardTypeImg;
    public Text ui_AdNotice;
    public Text ui_RewardText, ui_BtnAmount, ui_TitleText, ui_GetGiftText, ui_Get3Text, ui_Notice;
    public Image ui_lights, ui_RewardBg;
    public Text ui_GuidanceText;
    public Image ui_HintImg;

    /// <summary>
    /// Found by path under the window root in Init rather than assigned like the ui_ fields. Its
    /// click runs the same close path as ui_CloseBtn, and RemoveUIEventListener does not clear it.
    /// </summary>
    private Button noAdButton;
    /// <summary>
    /// Set from the third Show argument. It is invoked with false on every close click and with
    /// true after a completed ad.
    /// </summary>
    private Action<bool> _callBack;

    /// <summary>
    /// Reward amount from Show. For Offline and LevelUp, OnWatchAdEnd multiplies it by 3 in place,
    /// so any later read sees the tripled value.
    /// </summary>
    private int _amount;
    private OffLineRewardType _type;
    private bool isSuper;
    /// <summary>
    /// Delayed reveal of ui_CloseBtn, which Destroy cancels. Each RefreshUI at tutorial step 9 or
    /// above replaces it with a new timer, and only the latest one is kept here.
    /// </summary>
    private Timer _timer;
    /// <summary>
    /// True once an ad has completed in this showing. It makes OnCloseButtonClick skip its non-ad
    /// payout and the tutorial step advance.
    /// </summary>
    private bool isWatchAd;
    /// <summary>
    /// Holds the exact delegate registered in Init, so Destroy can remove that same instance from
    /// the dispatcher.
    /// </summary>
    private Action<string, object[]> onWatchAdBtn;

    public OfflineRewardsWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_CloseBtn.onClick.AddListener(OnCloseButtonClick);
        // Both ad buttons share one handler, and RefreshUI shows only one of them for each reward
        // type.
        ui_WatchAdBtn.onClick.AddListener(OnWatchAdButtonClick);
        ui_WatchAdBtnDiamond.onClick.AddListener(OnWatchAdButtonClick);
    }

    public override void Destroy()
    {
        base.Destroy();
        _timer?.Cancel();
        Singleton<EventDispatcher>.Instance.RemoveListener("watchadbtn", onWatchAdBtn);
    }

    public override void HandleMessage(int msgId, params object[] paras)
    {
        base.HandleMessage(msgId, paras);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init(string windowName)
    {
        base.Init(windowName);

        // GetComponent is called on the Find result with no check, so a missing path under the
        // prefab throws here.
        noAdButton = rootObj.transform.Find("AniBg/BottomArea/noAdButton").GetComponent<Button>();
        noAdButton.onClick.AddListener(() => { OnCloseButtonClick(); });
        // Any "watchadbtn" event closes this popup through the normal close path, which pays the
        // non-ad reward when no ad was watched; Destroy removes it.
        Singleton<EventDispatcher>.Instance.AddListener("watchadbtn", onWatchAdBtn = (string evtId, object[] paras) =>
        {
            OnCloseButtonClick();
        });
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
        ui_CloseBtn.onClick.RemoveAllListeners();
        ui_WatchAdBtn.onClick.RemoveAllListeners();
        ui_WatchAdBtnDiamond.onClick.RemoveAllListeners();

    }

    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
        isWatchAd = false;
        // With any other count the error is only logged: _type, _amount and _callBack keep
        // whatever the previous Show left, and the layout still refreshes with them. The casts
        // throw if the entries are not an OffLineRewardType, a boxed int and an Action<bool>, in
        // that order.
        if (datas.Length != 3)
        {
            UtilsLog.LogError("OffLineWindow DataSource Error");
        }
        else
        {
            _type = (OffLineRewardType) datas[0];
            _amount = (int) datas[1];
            _callBack = (Action<bool>) datas[2];
        }

        RefreshUI();

        // Only the level-up reward at tutorial step 11 activates the OfflinePanel overlay, and it
        // does so after RefreshUI has laid out the window.
        if (_type == OffLineRewardType.LevelUp && Singleton<GameData>.Instance.commonData.PromptSteps == 11)
        {
            OfflinePanel.Instance.panel.SetActive(true);;
        }
    }

    public override void Update()
    {
        base.Update();
    }


    /// <summary>
    /// Sets visibility, texts and sprites for _type, then the shared texts, then the delayed close
    /// button. The four non-tutorial branches each set the same five widgets active or inactive.
    /// ui_RewardImg and ui_RewardBg, which ShowHint hides, are not re-enabled anywhere in this
    /// method.
    /// </summary>
    private void RefreshUI()
    {
        switch (_type)
        {
            case OffLineRewardType.Offline:
                ui_HintImg.gameObject.SetActive(false);
                ui_AdNotice.gameObject.SetActive(false);
                ui_WatchAdBtn.gameObject.SetActive(true);
                ui_WatchAdBtnDiamond.gameObject.SetActive(false);
                ui_GuidanceText.gameObject.SetActive(false);
                
                ui_TitleText.text = LanguageType.OFFLINE_BONUS.ToLanguageValue();
                // The button label shows the tripled amount that OnWatchAdEnd pays. For example,
                // _amount 1500 is shown as FormatKM of 4500.
                ui_BtnAmount.text = (_amount * 3).FormatKM(1);
                ui_RewardText.text = _amount.FormatKM(1);
                ui_RewardImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/Img-qian");
                ui_RewardTypeImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/Img-jinbi");
                noAdButton.transform.Find("Get3Text").GetComponent<Text>().text = "普通获取";
                break;
            case OffLineRewardType.GiftDiamond:
                ui_HintImg.gameObject.SetActive(false);
                ui_AdNotice.gameObject.SetActive(true);
                ui_WatchAdBtn.gameObject.SetActive(false);
                ui_WatchAdBtnDiamond.gameObject.SetActive(true);
                ui_GuidanceText.gameObject.SetActive(false);
                ui_TitleText.text = LanguageType.GIFT.ToLanguageValue();
                // Diamonds use grouped whole-number formatting instead of FormatKM. For example,
                // 12345 becomes "12,345" under an English culture.
                ui_RewardText.text = String.Format("{0:N0}", _amount);
                ui_RewardImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/Img-zuanshi");
                ui_RewardTypeImg.sprite =Resources.Load<Sprite>("UI/Build/Img-xiaozuanshi");
                noAdButton.transform.Find("Get3Text").GetComponent<Text>().text = "我不需要";
                break;
            // Gift rewards set no ui_BtnAmount, because OnWatchAdEnd pays them at the shown amount
            // without multiplying.
            case OffLineRewardType.GigtCoin:
                ui_HintImg.gameObject.SetActive(false);
                ui_AdNotice.gameObject.SetActive(true);
                ui_WatchAdBtn.gameObject.SetActive(false);
                ui_WatchAdBtnDiamond.gameObject.SetActive(true);
                ui_GuidanceText.gameObject.SetActive(false);
                ui_TitleText.text = LanguageType.GIFT.ToLanguageValue();
                ui_RewardText.text = _amount.FormatKM(1) ?? "";
                ui_RewardImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/Img-qian");
                ui_RewardTypeImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/Img-jinbi");
                noAdButton.transform.Find("Get3Text").GetComponent<Text>().text = "我不需要";
                break;
            case OffLineRewardType.LevelUp:
                ui_HintImg.gameObject.SetActive(false);
                ui_AdNotice.gameObject.SetActive(false);
                ui_WatchAdBtn.gameObject.SetActive(true);
                ui_WatchAdBtnDiamond.gameObject.SetActive(false);
                ui_GuidanceText.gameObject.SetActive(false);
                ui_TitleText.text = LanguageType.LEVEL_UP.ToLanguageValue();
                ui_BtnAmount.text = (_amount * 3).FormatKM(1);
                ui_RewardText.text = _amount.FormatKM(1);
                noAdButton.transform.Find("Get3Text").GetComponent<Text>().text = "普通获取";
                ui_RewardImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/Img-qian");
                ui_RewardTypeImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/Img-jinbi");
                break;
            // The tutorial layout is chosen by PromptSteps. Steps 0, 1, 6 and 8 use ShowHint with
            // a picture, while steps 2, 4 and 15 to 18 use CoinHint with a coin figure. Any other
            // step changes nothing in this branch, so the widgets keep the state the last showing
            // left, apart from the shared texts set after the switch.
            case OffLineRewardType.NovicesReward :
                #region 新手引导
                if (Singleton<GameData>.Instance.commonData.PromptSteps==0)
                {
                    ShowHint();
                    // GetComponentInChildren returns the first Text found under noAdButton, which
                    // need not be the Get3Text child that the other branches set by path.
                    noAdButton.GetComponentInChildren<Text>().text = "没问题";
                    ui_GuidanceText.text = ("欢迎来到乐色城市，城市被大量的垃圾埋住了，你能帮我把他清理干净嘛？");
                    ui_HintImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/laji");
                }
                else if (Singleton<GameData>.Instance.commonData.PromptSteps==1)
                {
                    ShowHint();
                    noAdButton.GetComponentInChildren<Text>().text = "没问题看我的吧";
                    ui_GuidanceText.text = ("非常感谢你的帮助，先送你一辆垃圾车，可以更快的保护环境啦");
                    ui_HintImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/lajiCar");
                }
                else if (Singleton<GameData>.Instance.commonData.PromptSteps==2)
                {
                    CoinHint();
                    ui_Get3Text.text = "获取";
                    // This is fixed text; the close path at this step flies _amount, not this
                    // figure.
                    ui_RewardText.text = "500";
                    ui_GuidanceText.text = ("成功回收路边的垃圾，这是给你的奖励");
                }
                else if (Singleton<GameData>.Instance.commonData.PromptSteps==4)
                {
                    CoinHint();
                    ui_RewardText.text ="+10";
                    noAdButton.GetComponentInChildren<Text>().text = "确定";

                    ui_GuidanceText.text = ("每次升级可以使收集垃圾额外获得10金币");

                }
                else if (Singleton<GameData>.Instance.commonData.PromptSteps==6)
                {
                    ShowHint();
                    noAdButton.GetComponentInChildren<Text>().text = "确定";

                    ui_GuidanceText.text = ("升级成功，清洁工的移动速度更快了");
                    ui_HintImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/xiaoRen");

                }
                else if (Singleton<GameData>.Instance.commonData.PromptSteps==8)
                {
                    ShowHint();
                    noAdButton.GetComponentInChildren<Text>().text = "确定";
                
                    ui_GuidanceText.text = ("每次升级都可以获得新的清洁工");
                    ui_HintImg.sprite =Resources.Load<Sprite>("UI/OfflineReward/12");
                }
                #endregion
                // These are separate ifs after the chain, but PromptSteps has a single value, so
                // at most one tutorial layout applies.
                if (Singleton<GameData>.Instance.commonData.PromptSteps==15)
                {
                    CoinHint();
                    int superCoin=Singleton<GameData>.Instance.curCityData.SuperCoin;
                 
                    ui_RewardText.text = "+" + superCoin.FormatKM(1);
                    ui_GuidanceText.text = "超级清洁工期间,你额外获得了" + superCoin.FormatKM(1)+"金币";
                    noAdButton.GetComponentInChildren<Text>().text = "确定";
                }
                if (Singleton<GameData>.Instance.commonData.PromptSteps==16)
                {
                    CoinHint();
                    int speedCoin=Singleton<GameData>.Instance.curCityData.SpeedCoin;
                    // Halved with integer division before display; for example, SpeedCoin 301
                    // shows as 150. Steps 15 and 17 show their stored value undivided.
                    speedCoin /= 2;
                    ui_RewardText.text = "+" + speedCoin.FormatKM(1);
                    ui_GuidanceText.text = "速度翻倍期间,你额外获得了" + speedCoin.FormatKM(1)+"金币";
                    noAdButton.GetComponentInChildren<Text>().text = "确定";
                }
                
                if (Singleton<GameData>.Instance.commonData.PromptSteps==17)
                {
                    CoinHint();
                    int tempCoin=Singleton<GameData>.Instance.curCityData.TempCoin;
                 
                    ui_RewardText.text = "+" + tempCoin.FormatKM(1);
                    ui_GuidanceText.text = "三个临时清洁工期间,你额外获得了" + tempCoin.FormatKM(1)+"金币";
                    noAdButton.GetComponentInChildren<Text>().text = "确定";
                }
                if (Singleton<GameData>.Instance.commonData.PromptSteps==18)
                {
                    CoinHint();
                    int doubleCoin=Singleton<GameData>.Instance.curCityData.DoubleCoin;
                    // Halved the same way as at step 16; for example, DoubleCoin 999 shows as 499.
                    doubleCoin /= 2;
                    ui_RewardText.text = "+" + doubleCoin.FormatKM(1);
                    ui_GuidanceText.text = "金币翻倍期间,你额外获得了" + doubleCoin.FormatKM(1)+"金币";
                    noAdButton.GetComponentInChildren<Text>().text = "确定";
                }
                break;
        }

        // Resizes both images to their sprites' pixel size after a branch may have swapped the
        // sprites.
        ui_RewardImg.SetNativeSize();
        ui_RewardTypeImg.SetNativeSize();
        ui_AdNotice.text = LanguageType.WATCH_AD_TO_GET.ToLanguageValue();
        ui_GetGiftText.text = LanguageType.GET_GIFT.ToLanguageValue();
        // Runs after the switch; tutorial step 2, which has no ad, keeps its "获取" text.
        if (_type != OffLineRewardType.NovicesReward || Singleton<GameData>.Instance.commonData.PromptSteps != 2)
        {
            ui_Get3Text.text = LanguageType.GET_x3_WITH_Video.ToLanguageValue();
        }
        // Hidden on every refresh. Before tutorial step 9 it stays hidden, so the window closes
        // only through noAdButton, a video-ad callback or a "watchadbtn" event.
        ui_CloseBtn.gameObject.SetActive(false);

        if (Singleton<GameData>.Instance.commonData.PromptSteps >= 9)
        {
            ui_CloseBtn.transform.localScale = Vector3.one * 0.9f;
            ui_CloseBtn.gameObject.SetActive(false);
            // SetUpdate(true) runs the DOTween scale on unscaled time, so the elastic pop from 0.9
            // to 1 plays even when Time.timeScale is 0.
            _timer = TimerTween.Delay(1.5f, () =>
            {
                ui_CloseBtn.gameObject.SetActive(true);
                ui_CloseBtn.enabled = true;
                ui_CloseBtn.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic).SetUpdate(true);
            }).SetUseRealTime(true);
            _timer.Start();
        }
    }

    /// <summary>
    /// Tutorial picture layout: hides the reward image, its background, the ad notice and both ad
    /// buttons, and sets the title. It leaves ui_HintImg's active state alone; the callers only
    /// change its sprite.
    /// </summary>
    private void ShowHint()
    {
        ui_RewardImg.gameObject.SetActive(false);
        ui_RewardBg.gameObject.SetActive(false);
        ui_AdNotice.gameObject.SetActive(false);
        ui_WatchAdBtn.gameObject.SetActive(false);
        ui_WatchAdBtnDiamond.gameObject.SetActive(false);
        ui_TitleText.text = "提示";
    }
    /// <summary>
    /// Tutorial coin layout: hides the hint picture and the ad paths and restores the coin sprites.
    /// It does not reactivate ui_RewardImg or ui_RewardBg if ShowHint hid them earlier.
    /// </summary>
    private void CoinHint()
    {
        ui_HintImg.gameObject.SetActive(false);
        ui_AdNotice.gameObject.SetActive(false);
        ui_WatchAdBtn.gameObject.SetActive(false);
        ui_WatchAdBtnDiamond.gameObject.SetActive(false);
        ui_TitleText.text = "提示";
        ui_RewardImg.sprite =
            Resources.Load<Sprite>("UI/OfflineReward/Img-qian");
        ui_RewardTypeImg.sprite =
            Resources.Load<Sprite>("UI/OfflineReward/Img-jinbi");
    }
    /// <summary>
    /// Sends the gold fly-start message for _amount from the reward image's position, converted
    /// into window-root local space. The null checks skip the message once those objects are gone.
    /// </summary>
    void flyRewardCoins()
    {
        if (rootObj!=null&&ui_RewardImg!=null)
        {
            WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Gold, this.rootObj.transform.InverseTransformPoint(this.ui_RewardImg.transform.position), null, _amount);

        }
  
    }

    private void OnCloseButtonClick()
    {
        // Runs before any payout and on every close click, whether or not an ad was watched. It
        // uses a null-tolerant call, unlike the one in OnWatchAdEnd.
        _callBack?.Invoke(false);
       
        if (!isWatchAd)
        {
            switch (_type)
            {
                case OffLineRewardType.Offline:
                    Singleton<EventDispatcher>.Instance.DispatchEvent("Offline_BtnClick_Close", Singleton<GameData>.Instance.commonData.CurCityId);
                    // Sends the same message as flyRewardCoins, but without its null checks.
                    WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Gold, this.rootObj.transform.InverseTransformPoint(this.ui_RewardImg.transform.position), null, _amount);
                    break;
                case OffLineRewardType.LevelUp:
                    // The level-up close shows an interstitial ad before flying the coins. The two
                    // gift cases below only dispatch an event and pay nothing.
                    AdTool.ShowInterAd();
                    flyRewardCoins();
                    Singleton<EventDispatcher>.Instance.DispatchEvent("Levelup_BtnClick_Close", _amount);
                    break;
                case OffLineRewardType.GiftDiamond:
                    Singleton<EventDispatcher>.Instance.DispatchEvent("Gift_BtnClick_Close", Singleton<GameData>.Instance.commonData.CurCityId);
                    break;
                case OffLineRewardType.GigtCoin:
                    Singleton<EventDispatcher>.Instance.DispatchEvent("Gift_BtnClick_Close", Singleton<GameData>.Instance.commonData.CurCityId);
                    break;
                case OffLineRewardType.NovicesReward:
                    // Advances the tutorial one step per close: 0 to 1, 1 to 2, 2 to 3 (with a
                    // coin fly), 4 to 5, 5 to 6, 6 to 7 and 8 to 9. Steps 3, 7 and 9 onward are
                    // left unchanged here.
                    if (Singleton<GameData>.Instance.commonData.PromptSteps==0)
                    {
                        // Scheduled for 100 ms with one run, so HintPanel.ShowPanel(0) fires after
                        // this method has already asked WindowManager to close the window.
                        TimerSys.Instance.AddTimeTask(()=>
                        {
                            HintPanel.Instance.ShowPanel( 0);
                        },100,PETimeUnit.Millisecond, 1);
                        Singleton<GameData>.Instance.commonData.PromptSteps = 1;
                    }
                    else if (Singleton<GameData>.Instance.commonData.PromptSteps==1)
                    {
                        Singleton<GameData>.Instance.commonData.PromptSteps = 2;
                    }
                    else if (Singleton<GameData>.Instance.commonData.PromptSteps==2)
                    {
                        
                        Singleton<GameData>.Instance.commonData.PromptSteps = 3;
                        HintPanel.Instance.ShowHint("EarningBtn");
                        flyRewardCoins();

                    }
                    else if (Singleton<GameData>.Instance.commonData.PromptSteps==4)
                    {
                        Singleton<GameData>.Instance.commonData.PromptSteps = 5;
                        HintPanel.Instance.Panel.SetActive(false);;
                    }
                    else if (Singleton<GameData>.Instance.commonData.PromptSteps==5)
                    {
                        Singleton<GameData>.Instance.commonData.PromptSteps = 6;
                        HintPanel.Instance.Panel.SetActive(false);
                    }
                    else if (Singleton<GameData>.Instance.commonData.PromptSteps==6)
                    {
                        Singleton<GameData>.Instance.commonData.PromptSteps = 7;
                        HintPanel.Instance.Panel.SetActive(false);;
                    }
                    else if (Singleton<GameData>.Instance.commonData.PromptSteps==8)
                    {
                        Singleton<GameData>.Instance.commonData.PromptSteps = 9;
                        HintPanel.Instance.Panel.SetActive(false);;
                    }
                    break;
                default:
                    break;
            }
        }
        WindowManager.Instance.CloseWindow(name);
    }


    private void OnWatchAdButtonClick()
    {
        // Both ad buttons stay disabled until an ad callback fires, so repeated taps cannot start
        // a second video.
        ui_WatchAdBtn.interactable = false;
        ui_WatchAdBtnDiamond.interactable = false;
        // OnWatchAdEnd is the first callback. The other two close the window and re-enable the
        // buttons without invoking _callBack or paying anything.
        AdTool.ShowVideoAd(OnWatchAdEnd, () => {
            WindowManager.Instance.CloseWindow(name);
            ui_WatchAdBtn.interactable = true;
            ui_WatchAdBtnDiamond.interactable = true; 
            }, () => {
            WindowManager.Instance.CloseWindow(name);
            ui_WatchAdBtn.interactable = true; 
            ui_WatchAdBtnDiamond.interactable = true;
            });
    }

    void OnWatchAdEnd()
    {
        // Set first, so any later OnCloseButtonClick in this showing skips its non-ad payout and
        // tutorial advance.
        isWatchAd = true;

        
        switch (_type)
        {
            case OffLineRewardType.Offline:
                // Tripled in place before the event and the fly; for example, 200 becomes 600,
                // matching the ui_BtnAmount label.
                _amount *= 3;
                Singleton<EventDispatcher>.Instance.DispatchEvent("Offline_AD_BtnClick_Double", Singleton<GameData>.Instance.commonData.CurCityId);
                WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Gold, this.rootObj.transform.InverseTransformPoint(this.ui_RewardImg.transform.position), null, _amount);
                SK.Instance.SKGet("offlineAd");
                break;
            case OffLineRewardType.GiftDiamond:
                Singleton<EventDispatcher>.Instance.DispatchEvent("Gift_BtnClick_GetGem", Singleton<GameData>.Instance.commonData.CurCityId);
                // The currency argument selects diamonds here, where the coin cases pass gold.
                WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Diamond, this.rootObj.transform.InverseTransformPoint(this.ui_RewardImg.transform.position), null, _amount);
                SK.Instance.SKGet("diamondGiftAd");

                break;
            case OffLineRewardType.GigtCoin:
                Singleton<EventDispatcher>.Instance.DispatchEvent("Gift_BtnClick_GetGold", Singleton<GameData>.Instance.commonData.CurCityId);
                WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Gold, this.rootObj.transform.InverseTransformPoint(this.ui_RewardImg.transform.position), null, _amount);
                SK.Instance.SKGet("coinGiftAd");
                break;
            case OffLineRewardType.LevelUp:
                _amount *= 3;
                Singleton<EventDispatcher>.Instance.DispatchEvent("Levelup_AD_BtnClick_Double", _amount);
                WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Gold, this.rootObj.transform.InverseTransformPoint(this.ui_RewardImg.transform.position), null, _amount);
                SK.Instance.SKGet("levelUpAd");
                break;
            // NovicesReward lands here with no payout, but still reports true and closes the
            // window.
            default:
                break;
        }
        ui_WatchAdBtn.interactable = true;
        ui_WatchAdBtnDiamond.interactable = true;
        // Called without a null check, so _callBack must already have been set by a Show with
        // three arguments.
        _callBack.Invoke(true);

        WindowManager.Instance.CloseWindow(name);
    }
}
