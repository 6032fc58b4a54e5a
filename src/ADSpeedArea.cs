/*
 * Runs a HUD panel that offers a video ad for the speed buff and counts it down. It follows the
 * same cycle as the super-buff panel but reads curCityData.ADSpeedingLeftTime, bean 3 and
 * HintPanel.speedTime. Update subtracts frame time and shows the remainder. On expiry it shows a
 * hint, zeroes SpeedCoin, hides the panel and dispatches Speed_Ad_Buffer. Once a second, while no
 * prompt is up, a set speedTime flag with no active buff triggers showCountDown(3). That slides
 * the panel in, pulses it, runs a progress ring and opens the ask window. A watched ad adds bean
 * 3's time plus 30 seconds and dispatches Speed_Ad_Start.
 */
using System;
using System.Threading.Tasks;
using FennoDor;
using FennoDor.Window;
using FennoDor.cc;
using FennoDor.TimerTween;
using UnityEngine;
using UnityEngine.UI;

public class ADSpeedArea : Area
{
    public Button ui_ADBufferBtn;

    public Image ui_ProgressImage;

    public Image ui_Icon;

    public Text ui_ADDetailText;

    public Image ui_SuperCoinImg;

    private Vector3 initPos;

    private Vector3 hidePos;

    /// <summary>
    /// Seconds until Update's next poll of HintPanel.speedTime.
    /// </summary>
    private float checkDuration = 1f;

    private int bufferType;

    /// <summary>
    /// Set while a showCountDown prompt is on screen; polling waits until it clears.
    /// </summary>
    private bool isShow;

    private Timer countDownTimer;

    /// <summary>
    /// -1 until DoScalAniamtion first creates the pulse tween.
    /// </summary>
    private int _ScaleAnimationId = -1;

    /// <summary>
    /// Stored so that Destroy can unregister the same delegate that Init added.
    /// </summary>
    private Action<string, object[]> onClickSpeedBuffer;

    public ADSpeedArea(GameObject obj, Window window) : base(obj, window)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_ADBufferBtn.onClick.AddListener(onADBufferBtnClicked);
    }

   
    private void onADBufferBtnClicked()
    {
        // While the speed buff is running, a hint replaces the ad offer.
        if (GameData.Instance.curCityData.ADSpeedingLeftTime>0)
        {
            GameData.Instance.commonData.PromptSteps = (int)HintNode.SpeedAdClick;
            HintPanel.Instance.ShowPanel();
            return;
        }
        
        WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow, true, WindowLayer.Hud, null,
            new System.Action<bool>((r) =>
            {
                AdTool.ShowVideoAd(async () =>
                    {
                        await Task.Delay(TimeSpan.FromSeconds(0.1f));
                        // Stops the prompt timer so that its completion does not hide the panel
                        // during the buff.
                        if (countDownTimer != null)
                        {
                            countDownTimer.Cancel();
                        }

                        TweenExt.PauseTween(rootObj, _ScaleAnimationId);
                        // Keeps the panel on-screen so that Update can show the remaining speed
                        // time.
                        rootObj.transform.localPosition = initPos;
                        isShow = false;
                        ui_ADDetailText.text = "";
                        ui_ProgressImage.fillAmount = 1f;
                        // With a bean time of 120, the buff gets 150 seconds, added to any time
                        // still left.
                        var time = Singleton<BeanManager>.Instance.GetAdBufferBean(3).time + 30;
                        
                        SK.Instance.SKGet("speedBuff",null);
                        
                        GameData.Instance.curCityData.ADSpeedingLeftTime += time;
                        
                        // Announces the start of the speed buff. It then also dispatches the same
                        // SuperWorkers click event that the super-buff panel uses.
                        Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Speed_Ad_Start);
                        
                        Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Main_AD_BtnClick_SuperWorkers,GameData.Instance.curCityData.CurrentLevel+1);
                    },
                    null);
            }), 3);
    }


    public override void Destroy()
    {
        base.Destroy();
        if (countDownTimer != null)
        {
            countDownTimer.Cancel();
        }
        Singleton<EventDispatcher>.Instance.RemoveListener(EventConst.ClickSpeedBuffer, onClickSpeedBuffer);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();
        // Resets the prompt when ClickSpeedBuffer fires, leaving the panel's position alone.
        Singleton<EventDispatcher>.Instance.AddListener(EventConst.ClickSpeedBuffer,
            onClickSpeedBuffer = (_, paras) =>
            {
                if (countDownTimer != null)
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
        if (rootObj.transform.localPosition != hidePos) initPos = rootObj.transform.localPosition;
        // Positions are read on each Show that finds the panel away from its hidden spot, so a Show
        // while it is hidden keeps the visible spot.
        hidePos = new Vector3(initPos.x - 3000, initPos.y, initPos.z);
        // The panel is parked off-screen unless speed time remains.
        if (GameData.Instance.curCityData.ADSpeedingLeftTime <= 0)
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
        // Id 3 reuses the SUPERMAN label with a fixed 3 minutes.
        if (bufferId == 3)
        {
            ui_ADDetailText.text = $"{LanguageType.SUPERMAN.ToLanguageValue()}\n{LanguageType.FOR.ToLanguageValue()} {3} {LanguageType.MINS.ToLanguageValue()}";
        }

        ui_ProgressImage.fillAmount = 1f;
        DoScalAniamtion();
        // The ring's fill follows the timer value from 1 toward 0; on completion the pulse is
        // paused and the panel moves off-screen.
        countDownTimer = TimerTween.Value(1, 0f, 10, (v) => { ui_ProgressImage.fillAmount = v; }, () =>
        {
            TweenExt.PauseTween(rootObj, _ScaleAnimationId);
            rootObj.transform.localPosition = hidePos;
            isShow = false;
        });
        countDownTimer.Start();
        // No speed time is active here, so this opens the ask window rather than showing the hint.
        onADBufferBtnClicked();
    }

    public override void Update()
    {
        base.Update();
        if (GameData.Instance.curCityData.ADSpeedingLeftTime > 0)
        {
            GameData.Instance.curCityData.ADSpeedingLeftTime -= Time.deltaTime;
            // Runs once, on the frame the time first reaches zero or below; later frames skip the
            // block because the time is no longer positive.
            if (GameData.Instance.curCityData.ADSpeedingLeftTime <= 0f)
            {
                GameData.Instance.commonData.PromptSteps = (int)HintNode.SpeedAdClick;
                HintPanel.Instance.ShowPanel();
                GameData.Instance.curCityData.SpeedCoin = 0;
                rootObj.transform.localPosition = hidePos;
                Singleton<EventDispatcher>.Instance.DispatchEvent(EventConst.Speed_Ad_Buffer);
            }

            if (!ui_SuperCoinImg.gameObject.activeSelf)
            {
                ui_SuperCoinImg.gameObject.SetActive(true);
            }

            // Shows the remaining time as whole seconds.
            ui_SuperCoinImg.GetComponentInChildren<Text>().text =
                NumberExt.FormatMMSS((int) GameData.Instance.curCityData.ADSpeedingLeftTime);
        }

        checkDuration -= Time.deltaTime;
        if (checkDuration <= 0f)
        {
            // The counter is only reset between prompts, so the next check happens right after a
            // prompt ends.
            if (!isShow)
            {
                if (HintPanel.Instance.speedTime &&
                    GameData.Instance.curCityData.ADSpeedingLeftTime <= 0)
                {
                    showCountDown(3);
                    ui_SuperCoinImg.gameObject.SetActive(false);
                    HintPanel.Instance.speedTime = false;
                }

                checkDuration = 1f;
            }
        }
    }

    //在属性变化的地方加动画
    private void DoScalAniamtion()
    {
        // Later calls resume the paused pulse instead of building another one.
        if (_ScaleAnimationId != -1)
        {
            TweenExt.ResumeTween(rootObj, _ScaleAnimationId);
            return;
        }

        TweenExt.RemoveTween(rootObj, _ScaleAnimationId);
        _ScaleAnimationId = TweenExt.RunTween(rootObj,
            new ScaleTo(0.4f, Vector3.one * 0.9f)
                .Easing(Ease.Linear)
                .SetRepeatTimes(-1)
                .SetRepeatType(RepeatType.PingPong));
    }
}
