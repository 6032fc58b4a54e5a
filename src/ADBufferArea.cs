/*
 * Runs a HUD panel that offers a video ad for the "super" buff and counts that buff down. Update
 * subtracts frame time from curCityData.ADPowerCleanerLeftTime and shows the remainder on
 * ui_SuperCoinImg. When it runs out, Update shows a hint, zeroes SuperCoin and slides the panel
 * off-screen. Once a second, while no prompt is running, Update checks HintPanel.superTime and, if
 * no buff is active, calls showCountDown(2). That slides the panel in, starts a pulse and a
 * progress ring, and opens the ask window. A watched ad adds the bean's time plus 30 seconds.
 */
using System;
using System.Threading.Tasks;
using FennoDor;
using FennoDor.Window;
using FennoDor.cc;
using FennoDor.TimerTween;
using UnityEngine;
using UnityEngine.UI;

public class ADBufferArea : Area
{
    /// <summary>
    /// Seconds left until Update's next once-a-second poll of HintPanel.superTime.
    /// </summary>
    private float checkDuration = 1f;
    
    public Button ui_ADBufferBtn;

    public Image ui_ProgressImage;

    public Image ui_Icon;

    public Text ui_ADDetailText;

    public Image ui_SuperCoinImg;

    /// <summary>
    /// Visible position of the panel, read in Show; hidePos is always 3000 units to its left.
    /// </summary>
    private Vector3 initPos;

    private Vector3 hidePos;

    private int bufferType;

    /// <summary>
    /// True while a showCountDown prompt is on screen; Update skips polling while it is set.
    /// </summary>
    private bool isShow;

    /// <summary>
    /// Progress-ring timer started by showCountDown; its completion hides the panel, so every reset
    /// path cancels it first.
    /// </summary>
    private Timer countDownTimer;

    private int _ScaleAnimationId = -1; //加速倍速效果动画
    /// <summary>
    /// Kept in a field so that Destroy can remove the exact delegate that Init registered.
    /// </summary>
    private Action<string, object[]> onShowBuffer;
    public ADBufferArea(GameObject obj, Window window) : base(obj, window)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_ADBufferBtn.onClick.AddListener(onADBufferBtnClicked);
    }

    //开启超人
    private void onADBufferBtnClicked()
    {
        // While a buff is still running, no second ad is offered; a hint is shown instead.
        if (GameData.Instance.curCityData.ADPowerCleanerLeftTime>0)
        {
            GameData.Instance.commonData.PromptSteps = (int)HintNode.SuperManAdClick;
            HintPanel.Instance.ShowPanel();
            return;
        }
        
        WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow, true, WindowLayer.Hud, null,
            new System.Action<bool>((r) =>
            {
                AdTool.ShowVideoAd(async () =>
                    {
                        // Waits 0.1 s after the ad finishes before touching the UI.
                        await Task.Delay(TimeSpan.FromSeconds(0.1f));
                        // Cancelling the prompt timer stops its completion from moving the panel
                        // back off-screen while the buff runs.
                        if (countDownTimer!=null)
                        {
                            countDownTimer.Cancel();
                        }

                        TweenExt.PauseTween(rootObj, _ScaleAnimationId);
                        // The panel stays visible while the buff is active, so that Update can
                        // show the remaining time on it.
                        rootObj.transform.localPosition = initPos;
                        isShow = false;
                        ui_ADDetailText.text = "";
                        ui_ProgressImage.fillAmount = 1f;
                        // Buff length is the bean's time plus 30 seconds; a bean time of 180 gives
                        // 210.
                        var time = Singleton<BeanManager>.Instance.GetAdBufferBean(2).time + 30f;
                        
                        SK.Instance.SKGet("superBuff",null);
                        
                        // Adds to whatever is left rather than replacing it.
                        GameData.Instance.curCityData.ADPowerCleanerLeftTime += time;
                        Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Main_AD_BtnClick_SuperWorkers,GameData.Instance.curCityData.CurrentLevel+1);
                    },
                    null);
            }), 2);
      
    }


    public override void Destroy()
    {
        base.Destroy();
        if (countDownTimer!=null)
        {
            countDownTimer.Cancel();
        }
        // Uses the stored delegate, because a new lambda would not match the registered one.
        Singleton<EventDispatcher>.Instance.RemoveListener(EventConst.ShowBuffer, onShowBuffer);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();
        // Resets the prompt (timer, pulse, text, ring) without moving the panel, which stays
        // wherever it is.
        Singleton<EventDispatcher>.Instance.AddListener(EventConst.ShowBuffer,
            onShowBuffer = (_, paras) =>
            {
                if (countDownTimer!=null)
                {
                    countDownTimer.Cancel();
                }
                TweenExt.PauseTween(rootObj, _ScaleAnimationId);
                isShow = false;
                ui_ADDetailText.text = "";
                ui_ProgressImage.fillAmount = 1f;
            }
        );
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void Show()
    {
        base.Show();
        // The position is captured on each Show that finds the panel away from its hidden spot, so
        // a Show while it is hidden keeps the visible spot it had.
        if (rootObj.transform.localPosition != hidePos) initPos = rootObj.transform.localPosition;
        hidePos = new Vector3(initPos.x - 3000, initPos.y, initPos.z);
        // The panel is parked off-screen unless a buff is already counting down.
        if (GameData.Instance.curCityData.ADPowerCleanerLeftTime <= 0)
        {
            rootObj.transform.localPosition = hidePos;
        }

        ui_SuperCoinImg.gameObject.SetActive(false);
    }

    private void showCountDown(int bufferId)
    {
        isShow = true;
        rootObj.transform.localPosition = initPos;
          
        bufferType = bufferId;
        var bean = Singleton<BeanManager>.Instance.GetAdBufferBean(bufferId);
        ui_Icon.sprite = Resources.Load(bean.iconPath, typeof(Sprite)) as Sprite;
        // Only id 2 gets a detail line, and its minute count is a fixed 3.
        if (bufferId == 2)
        {
            ui_ADDetailText.text = $"{LanguageType.SUPERMAN.ToLanguageValue()}\n{LanguageType.FOR.ToLanguageValue()} {3} {LanguageType.MINS.ToLanguageValue()}";
        }

        ui_ProgressImage.fillAmount = 1f;
        DoScalAniamtion();
        // The update callback drives the ring's fill from 1 toward 0; on completion the panel
        // pauses its pulse and slides away.
        countDownTimer = TimerTween.Value(1, 0f, 10, (v) => { ui_ProgressImage.fillAmount = v; }, () =>
        {
            TweenExt.PauseTween(rootObj, _ScaleAnimationId);
            rootObj.transform.localPosition = hidePos;
            isShow = false;
        });
        countDownTimer.Start();
        // Opens the ask window straight away. No buff is active at this point, so the early-exit
        // hint in the click handler does not trigger.
        onADBufferBtnClicked();
    }

    public override void Update()
    {
        base.Update();
        if (GameData.Instance.curCityData.ADPowerCleanerLeftTime > 0)
        {
            GameData.Instance.curCityData.ADPowerCleanerLeftTime -= Time.deltaTime;
            // Handles expiry on the frame the remaining time first drops to zero or below.
            if (GameData.Instance.curCityData.ADPowerCleanerLeftTime <= 0f)
            {
                GameData.Instance.commonData.PromptSteps = (int)HintNode.SuperManAdClick;
                HintPanel.Instance.ShowPanel();
                GameData.Instance.curCityData.SuperCoin = 0;
                rootObj.transform.localPosition = hidePos;
            }

            if (!ui_SuperCoinImg.gameObject.activeSelf)
            {
                ui_SuperCoinImg.gameObject.SetActive(true);
            }

            // Shows whole seconds; 125.7 remaining is passed as 125.
            ui_SuperCoinImg.GetComponentInChildren<Text>().text =
                NumberExt.FormatMMSS((int) GameData.Instance.curCityData.ADPowerCleanerLeftTime);
        }

        checkDuration -= Time.deltaTime;
        // The counter is reset only when no prompt is showing. While a prompt is up it keeps going
        // negative, so the poll runs on the first frame after the prompt ends.
        if (checkDuration <= 0f)
        {
            if (!isShow)
            {
                if (HintPanel.Instance.superTime &&
                    GameData.Instance.curCityData.ADPowerCleanerLeftTime <= 0)
                {
                    showCountDown(2);
                    ui_SuperCoinImg.gameObject.SetActive(false);
                    HintPanel.Instance.superTime = false;
                }

                checkDuration = 1f;
            }
        }
    }


    //在属性变化的地方加动画
    private void DoScalAniamtion()
    {
        // Once the endless tween exists, later calls only resume it. PauseTween in the reset paths
        // stops it without losing its id.
        if (_ScaleAnimationId != -1)
        {
            TweenExt.ResumeTween(rootObj, _ScaleAnimationId);
            return;
        }

        TweenExt.RemoveTween(rootObj, _ScaleAnimationId);
        // Builds an endless linear ping-pong scale between full size and 0.9 with 0.4 s per leg,
        // and stores its id.
        _ScaleAnimationId = TweenExt.RunTween(rootObj,
            new ScaleTo(0.4f, Vector3.one * 0.9f)
                .Easing(Ease.Linear)
                .SetRepeatTimes(-1)
                .SetRepeatType(RepeatType.PingPong));
    }
}
