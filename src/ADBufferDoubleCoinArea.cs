/*
 * Manages two double-coin ad offers, a 5-minute one in ui_ADBuffTopArea and a 15-minute one in
 * ui_ADBuffTopArea15min, plus the countdown of the active double-coin buff.
 * commonData.ADCoinMultyClickTime counts ads watched in the current buff cycle. The ad that brings
 * it to 2 uses bean 5's time, and any other uses bean 4's. CountDownToShowTopArea waits, then
 * calls ShowTopArea. That slides an offer in and calls the matching click handler, which opens the
 * ask window and plays the ad. Both outcomes of the ad restart the wait. Update counts down
 * ADCoinMultyLeftTime, and on expiry it resets the click count and restarts the cycle.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using Data.Beans;
using FennoDor.Window;
using FennoDor.TimerTween;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class ADBufferDoubleCoinArea : Area
{
    public Button ui_DoubleCoinBtn;

    public Button ui_DoubleCoinBtn15min;

    public Text ui_LeftTimeDesTxt;//左上角倒计时

    public SkeletonGraphic ui_SpineAnimation;

    public SkeletonGraphic ui_SpineAnimation15min;

    public Transform ui_ADBuffTopArea; //5 minutes

    public Transform ui_ADBuffTopArea15min; //15 minutes

    public Transform ui_ADBuffCounDownArea; //倒计时的区域
    
    public Text ui_TopText;

    public Text ui_TopText15min;

    /// <summary>
    /// The visible positions are read in Show. Each hidden position is 3000 units to the right of
    /// its visible one.
    /// </summary>
    private Vector3 initPos;

    private Vector3 hidePos;

    private Vector3 initPos15min;

    private Vector3 hidePos15min;

    /// <summary>
    /// The single pending wait before an offer reappears; CountDownToShowTopArea cancels it before
    /// making a new one.
    /// </summary>
    private Timer _countDownToShowTop;

    public ADBufferDoubleCoinArea(GameObject obj, Window window) : base(obj, window)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_DoubleCoinBtn.onClick.AddListener(onDoubleCoinBtnClicked);
        ui_DoubleCoinBtn15min.onClick.AddListener(onDoubleCoinBtnClicked15min);
    }

    /// <summary>
    /// Unlike the 5-minute handler, this one has no early exit while a buff is active.
    /// </summary>
    private void onDoubleCoinBtnClicked15min()
    {
        WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow, true, WindowLayer.Hud, null,
            new System.Action<bool>((r) =>
            {
                AdTool.ShowVideoAd(async () =>
                    {
                        await Task.Delay(TimeSpan.FromSeconds(0.1f));
                        SK.Instance.SKGet("doubleBuff", null);
                            
                        GameData.Instance.commonData.ADCoinMultyClickTime++;
                        // Hides the 15-minute offer once the ad is watched.
                        ui_ADBuffTopArea15min.transform.localPosition = hidePos15min;
                        float time = 0;
                        // The bean is chosen by the click count, not by which button was pressed.
                        // Going from count 1 to 2 picks bean 5; going from 0 to 1, or past 2,
                        // picks bean 4.
                        if (GameData.Instance.commonData.ADCoinMultyClickTime == 2)
                        {
                            //点击了15min倍速的按钮         
                            time = Singleton<BeanManager>.Instance.GetAdBufferBean(5).time;
                            Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Main_AD_BtnClick_GoldDouble_15m,GameData.Instance.curCityData.CurrentLevel+1);
                        }
                        else
                        {
                            //点击了5min倍速的按钮
                            //Speed Up 5 minutes
                            time = Singleton<BeanManager>.Instance.GetAdBufferBean(4).time;
                            Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Main_AD_BtnClick_GoldDouble_5m,GameData.Instance.curCityData.CurrentLevel+1);
                        }

                        // Adds to any time left, so a second ad extends the running buff.
                        GameData.Instance.commonData.ADCoinMultyLeftTime += time;
                    
                        // With the count now at 2 or more, the next wait is 30 seconds plus the
                        // remaining buff time.
                        CountDownToShowTopArea();
                    },
                    () =>
                    {
                        // The second callback given to ShowVideoAd also hides this offer and
                        // restarts the wait, so the offer comes back later either way.
                        ui_ADBuffTopArea15min.transform.localPosition = hidePos15min;
                        CountDownToShowTopArea();
                    });
            }), 4);
    }

    // 点击按钮播放广告
    private void onDoubleCoinBtnClicked()
    {
        Debug.Log("doublecoinbtn clicked");
        // While the buff is active, a hint is shown instead of the ad flow.
        if (GameData.Instance.commonData.ADCoinMultyLeftTime > 0)
        {
            GameData.Instance.commonData.PromptSteps = (int)HintNode.DoubleGoldAdClick;
            HintPanel.Instance.ShowPanel();
            return;
        }
        WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow, true, WindowLayer.Hud, null,
            new Action<bool>((r) =>
            {
                AdTool.ShowVideoAd(async () =>
                    {
                        await Task.Delay(TimeSpan.FromSeconds(0.1f));
                        SK.Instance.SKGet("doubleBuff", null);
                        GameData.Instance.commonData.ADCoinMultyClickTime++;
                        // Resets the label that ShowTopArea overwrites with a duration line.
                        ui_TopText.text = "金币x2";
                        var time = 0f;
                        if (GameData.Instance.commonData.ADCoinMultyClickTime == 2)
                        {               // 点击了15min倍速的按钮
                            time = Singleton<BeanManager>.Instance.GetAdBufferBean(5).time;
                            Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Main_AD_BtnClick_GoldDouble_15m,GameData.Instance.curCityData.CurrentLevel+1);
                        }
                        else
                        {
                            // 5分钟倍速
                            time = Singleton<BeanManager>.Instance.GetAdBufferBean(4).time;
                            Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Main_AD_BtnClick_GoldDouble_5m,GameData.Instance.curCityData.CurrentLevel+1);
                        }

                        GameData.Instance.commonData.ADCoinMultyLeftTime += time;
                        CountDownToShowTopArea(); 
                    },
                    () =>
                    {
                        // Hides the 5-minute offer and schedules it to reappear.
                        ui_ADBuffTopArea.transform.localPosition = hidePos;
                        CountDownToShowTopArea();
                    });
            }), 4);
    }

    public override void Destroy()
    {
        base.Destroy();
        // Stops a pending wait so that ShowTopArea does not run on a destroyed panel.
        _countDownToShowTop?.Cancel();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();
    }


    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
        // Removing the same method groups that AddUIEventListener added detaches them.
        ui_DoubleCoinBtn.onClick.RemoveListener(onDoubleCoinBtnClicked);
        ui_DoubleCoinBtn15min.onClick.RemoveListener(onDoubleCoinBtnClicked15min);
    }
    
    
    public override void Show()
    {
        base.Show();
        // Reading the position only while the offer is away from its hidden spot keeps initPos
        // from taking the hidden position.
        if (ui_ADBuffTopArea.transform.localPosition != hidePos) initPos = ui_ADBuffTopArea.transform.localPosition;
        // Offers are hidden by moving them 3000 units right; positions are read on each Show that
        // finds an offer away from its hidden spot, so a Show while it is hidden keeps its spot.
        hidePos = new Vector3(initPos.x + 3000, initPos.y, initPos.z);

        if (ui_ADBuffTopArea15min.transform.localPosition != hidePos15min) initPos15min = ui_ADBuffTopArea15min.transform.localPosition;
        hidePos15min = new Vector3(initPos15min.x + 3000, initPos15min.y, initPos15min.z);
        ui_TopText.text = "金币x2" ;
       
            ui_TopText15min.text =
                $"<size=30>{"金币x2"}</size>\n{LanguageType.FOR.ToLanguageValue()} {15} {LanguageType.MINS.ToLanguageValue()}";

        // Plays "out" once, then loops "huanhu" from its completion handler.
        ui_SpineAnimation.AnimationState.SetAnimation(0, "out", false).Complete += (TrackEntry entry) =>
        {
            ui_SpineAnimation.AnimationState.SetAnimation(0, "huanhu", true);
        };

        ui_SpineAnimation15min.AnimationState.SetAnimation(0, "out", false).Complete += (TrackEntry entry) =>
        {
            ui_SpineAnimation15min.AnimationState.SetAnimation(0, "huanhu", true);
        };
       

        // With no buff active, both offers are parked off-screen and the 30-second wait starts.
        // With a buff running, only the 15-minute offer is hidden and the 5-minute one stays where
        // it is.
        if (GameData.Instance.commonData.ADCoinMultyLeftTime <= 0)
        {
            ui_ADBuffTopArea.transform.localPosition = hidePos;
            ui_ADBuffTopArea15min.transform.localPosition = hidePos15min;
            //开始倒计时
            CountDownToShowTopArea();
        }
        else
            ui_ADBuffTopArea15min.transform.localPosition = hidePos15min;
        // Update shows this area again on its next frame while a buff is active.
        ui_ADBuffCounDownArea.gameObject.SetActive(false);
    }

    public override void Update()
    {
        base.Update();
        if (GameData.Instance.commonData.ADCoinMultyLeftTime > 0)
        {
            GameData.Instance.commonData.ADCoinMultyLeftTime -= Time.deltaTime;
            // On expiry the time is clamped to 0 and the click count reset, so the next cycle
            // starts with the 5-minute offer and a 30-second wait.
            if (GameData.Instance.commonData.ADCoinMultyLeftTime <= 0f)
            {
                GameData.Instance.commonData.ADCoinMultyLeftTime = 0;
                GameData.Instance.commonData.ADCoinMultyClickTime = 0;
                ui_ADBuffCounDownArea.gameObject.SetActive(false);
                ui_ADBuffTopArea.transform.localPosition = hidePos;
                CountDownToShowTopArea();
                GameData.Instance.commonData.PromptSteps = (int)HintNode.DoubleGoldAdClick;
                HintPanel.Instance.ShowPanel();
                GameData.Instance.curCityData.DoubleCoin = 0;
               
                // Returns early, so the expired countdown text is not rewritten this frame.
                return;
            }

            if (!ui_ADBuffCounDownArea.gameObject.activeSelf)
            {
                ui_ADBuffCounDownArea.gameObject.SetActive(true);
            }
            
            // Shows whole seconds of the remaining buff time.
            ui_LeftTimeDesTxt.text=NumberExt.FormatMMSS((int)GameData.Instance.commonData.ADCoinMultyLeftTime);
        }
    }


    /// <summary>
    /// 显示广告Top区域
    /// </summary>
    private void ShowTopArea()
    {
        ui_ADBuffTopArea.transform.localPosition = initPos;
        var time = 0f;
        // After exactly one ad this cycle, the 15-minute offer is shown too.
        if (GameData.Instance.commonData.ADCoinMultyClickTime==1)
        {
            ui_ADBuffTopArea15min.transform.localPosition = initPos15min;
            time = Singleton<BeanManager>.Instance.GetAdBufferBean(5).time;
            // The minute count is the bean's seconds cast to int, then divided by 60. 900 gives
            // 15, and 299.9 gives 299/60 = 4.
            ui_TopText15min.text =
                $"<size=30>{"金币x2"}</size>\n{LanguageType.FOR.ToLanguageValue()} {(int)time/60} {LanguageType.MINS.ToLanguageValue()}";
            // Showing an offer also opens its ask window at once through the click handler.
            onDoubleCoinBtnClicked15min();
        }
        else
        {
            time = Singleton<BeanManager>.Instance.GetAdBufferBean(4).time;
            ui_TopText.text =
                $"<size=30>{"金币x2"}</size>\n{LanguageType.FOR.ToLanguageValue()} {(int)time/60} {LanguageType.MINS.ToLanguageValue()}";
            // The 5-minute handler may still exit early with a hint if a buff is active when this
            // runs.
            onDoubleCoinBtnClicked();   
        }
        
        ui_SpineAnimation.AnimationState.SetAnimation(0, "out", false).Complete += (TrackEntry entry) =>
        {
            ui_SpineAnimation.AnimationState.SetAnimation(0, "huanhu", true);
        };
        
        ui_SpineAnimation15min.AnimationState.SetAnimation(0, "out", false).Complete += (TrackEntry entry) =>
        {
            ui_SpineAnimation15min.AnimationState.SetAnimation(0, "huanhu", true);
        };

    }

    //倒计时 显示出广告按钮
    private void CountDownToShowTopArea()
    {
        // Cancelling first keeps at most one pending wait.
        _countDownToShowTop?.Cancel();

        var duration = 0f;
        // Counts 0 and 1 both wait 30 seconds. At 2 or more, the wait is 30 seconds plus the buff
        // time left: 900 left gives 930, so the offer reappears about 30 seconds after the buff
        // ends.
        if (GameData.Instance.commonData.ADCoinMultyClickTime == 0)
        {
            duration = 30f;
        }
        else if (GameData.Instance.commonData.ADCoinMultyClickTime == 1)
        {
            duration = 30f;
        }
        else
        {                    
            duration = 30f +
                       GameData.Instance.commonData.ADCoinMultyLeftTime;
        }
      
        
        // The tween's value callback is empty; only its completion, which calls ShowTopArea,
        // matters.
        _countDownToShowTop = TimerTween.Value(duration, 0f, duration,
            (v) =>
            {
            },
            () =>
            {
              
                ShowTopArea();
            });
        _countDownToShowTop.Start();
    }
}
