/*
 * Runs a timed offer of a temporary cleaner buff. Once a second, Update checks HintPanel.tempTime;
 * when it is set and no buff time remains, showCountDown(1) moves the area on screen, starts a
 * pulsing scale tween and a 10-second progress drain, and opens BuffAskWindow with type 1 through
 * onADBufferBtnClicked. The video-ad reward adds seconds to curCityData.ADTempCleanerLeftTime.
 * Update then counts that time down, shows the remainder as MM:SS, and at zero sets PromptSteps to
 * 17, shows the hint panel, zeroes TempCoin and moves the area to hidePos. The ClickTempBuffer
 * event stops an offer without moving the area.
 */
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;
using FennoDor.TimerTween;
using System;
using AlbeRex;
using Data.Beans;
using FennoDor.cc;
using FennoDor;
using System.Threading.Tasks;

public class ADTempArea : Area
{
    public Button ui_ADBufferBtn;
    public Image ui_ProgressImage;
    public Image ui_Icon;
    public Text ui_ADDetailText;
    public Image ui_SuperCoinImg;
    //广告冷却计时器
    private Timer countDownTimer;
    /// <summary>
    /// Seconds until the next offer check in Update; it is reset to 1 only after a check runs while
    /// no offer is shown.
    /// </summary>
    private float checkDuration = 1f;
    private Vector3 initPos;
    private Vector3 hidePos;
    private int bufferType;//0 清洁工 1 超级清洁工 2 速度
                           //是否正在展示道具
    bool isShow = false;
    /// <summary>
    /// Id of the pulsing scale tween; -1 until DoScalAniamtion first creates it, after which that
    /// same tween is paused and resumed.
    /// </summary>
    int _ScaleAnimationId = -1;
    /// <summary>
    /// Kept so Destroy can remove exactly the delegate that Init registered.
    /// </summary>
    Action<string, object[]> onClickTempBuffer;

    public ADTempArea(GameObject obj, Window window) : base(obj, window)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_ADBufferBtn.onClick.AddListener(onADBufferBtnClicked);
    }

    private void onADBufferBtnClicked()
    {
        // While buff time is left, a click only shows hint step 17, and no second ad is offered.
        if (GameData.Instance.curCityData.ADTempCleanerLeftTime > 0f)
        {
            GameData.Instance.commonData.PromptSteps = 17;
            HintPanel.Instance.ShowPanel(0);
            return;
        }

        WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow, true, WindowLayer.Hud, null, (bool r) =>
        {
            AdTool.ShowVideoAd(async () =>
            {
                // After the ad, the running countdown is stopped, the pulse is paused and the area
                // is put back at initPos with a full bar before the reward is applied.
                await Task.Delay(TimeSpan.FromSeconds(0.1f));
                if (countDownTimer != null)
                {
                    countDownTimer.Cancel();
                }
                TweenExt.PauseTween(rootObj, _ScaleAnimationId);
                rootObj.transform.localPosition = initPos;
                isShow = false;
                ui_ADDetailText.text = "";
                ui_ProgressImage.fillAmount = 1f;
                // The reward is the type-1 bean time plus 30 seconds, so a bean time of 150 gives
                // 180 seconds.
                float addTime = BeanManager.Instance.GetAdBufferBean(1).time + 30f;
                SK.Instance.SKGet("cleanerBuff");
                GameData.Instance.curCityData.ADTempCleanerLeftTime += addTime;
                EventDispatcher.Instance.DispatchEvent(UIEventEnum.Main_AD_BtnClick_MoreWorkers, GameData.Instance.curCityData.CurrentLevel + 1);
            });
        }, 1);
    }

    public override void Destroy()
    {
        base.Destroy();
        if (countDownTimer != null)
        {
            countDownTimer.Cancel();
        }
        EventDispatcher.Instance.RemoveListener(UIEventEnum.ClickTempBuffer, onClickTempBuffer);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();
        EventDispatcher.Instance.AddListener(UIEventEnum.ClickTempBuffer, onClickTempBuffer = (string evtId, object[] paras) =>
        {
            if (countDownTimer != null)
            {
                countDownTimer.Cancel();
            }
            TweenExt.PauseTween(rootObj, _ScaleAnimationId);
            isShow = false;
            ui_ADDetailText.text = "";
            ui_ProgressImage.fillAmount = 1f;
        });
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void Show()
    {
        base.Show();
        // initPos is recorded when the area is shown away from its hidden spot, so it must be read
        // before the area is moved off screen below; a Show while it is hidden keeps the old home.
        if (rootObj.transform.localPosition != hidePos) initPos = rootObj.transform.localPosition;
        // Parks the area 3000 units left of its home, so an initPos of (120, -40, 0) gives a
        // hidePos of (-2880, -40, 0).
        hidePos = new Vector3(initPos.x - 3000f, initPos.y, initPos.z);
        // While buff time is running, the area stays visible, because Update shows the remaining
        // time on it.
        if (GameData.Instance.curCityData.ADTempCleanerLeftTime <= 0f)
        {
            rootObj.transform.localPosition = hidePos;
        }
        ui_SuperCoinImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts an offer: the icon and text come from the bean of bufferId, and the progress fill drains
    /// from 1 to 0 over 10 seconds. When the fill runs out, the area slides away unless the offer
    /// was taken.
    /// </summary>
    private void showCountDown(int bufferId)
    {
        isShow = true;
        rootObj.transform.localPosition = initPos;
        bufferType = bufferId;
        t_adBufferBean bean = BeanManager.Instance.GetAdBufferBean(bufferId);
        ui_Icon.sprite = Resources.Load(bean.iconPath, typeof(Sprite)) as Sprite;
        if (bufferId == 1)
        {
            // Only type 1 writes detail text, and its 3-minute figure is fixed here rather than
            // read from the bean.
            ui_ADDetailText.text = string.Format("{0}\n{1} {2} {3}", LanguageType.SUPERMAN.ToLanguageValue(),
                LanguageType.FOR.ToLanguageValue(), 3, LanguageType.MINS.ToLanguageValue());
        }
        ui_ProgressImage.fillAmount = 1f;
        DoScalAniamtion();
        countDownTimer = TimerTween.Value(1f, 0f, 10f, (float v) =>
        {
            ui_ProgressImage.fillAmount = v;
        }, () =>
        {
            TweenExt.PauseTween(rootObj, _ScaleAnimationId);
            rootObj.transform.localPosition = hidePos;
            isShow = false;
        });
        countDownTimer.Start();
        // Opening the ask window right away means the drain and the prompt run together.
        onADBufferBtnClicked();
    }

    public override void Update()
    {
        base.Update();
        if (GameData.Instance.curCityData.ADTempCleanerLeftTime > 0f)
        {
            GameData.Instance.curCityData.ADTempCleanerLeftTime -= Time.deltaTime;
            // This is checked in the same frame as the subtraction, so the expiry steps run once,
            // on the frame the time crosses zero.
            if (GameData.Instance.curCityData.ADTempCleanerLeftTime <= 0f)
            {
                GameData.Instance.commonData.PromptSteps = 17;
                HintPanel.Instance.ShowPanel(0);
                GameData.Instance.curCityData.TempCoin = 0;
                rootObj.transform.localPosition = hidePos;
            }
            if (!ui_SuperCoinImg.gameObject.activeSelf)
            {
                ui_SuperCoinImg.gameObject.SetActive(true);
            }
            // The cast truncates, so 125.7 seconds left is shown as 125.
            ui_SuperCoinImg.GetComponentInChildren<Text>().text = NumberExt.FormatMMSS((int)GameData.Instance.curCityData.ADTempCleanerLeftTime);
        }

        checkDuration -= Time.deltaTime;
        // While an offer is shown, checkDuration keeps falling below zero and is not reset, so the
        // next check runs on the first frame after the offer ends.
        if (checkDuration <= 0f && !isShow)
        {
            if (HintPanel.Instance.tempTime && GameData.Instance.curCityData.ADTempCleanerLeftTime <= 0f)
            {
                showCountDown(1);
                ui_SuperCoinImg.gameObject.SetActive(false);
                // Clearing the flag makes each raised tempTime start only one offer.
                HintPanel.Instance.tempTime = false;
            }
            checkDuration = 1f;
        }
    }

    private void DoScalAniamtion()
    {
        // An existing tween is resumed rather than rebuilt, so one pulse tween is created per
        // area.
        if (_ScaleAnimationId != -1)
        {
            TweenExt.ResumeTween(rootObj, _ScaleAnimationId);
            return;
        }
        TweenExt.RemoveTween(rootObj, _ScaleAnimationId);
        // Pulses the root between its scale and 0.9 every 0.4 seconds in ping-pong, with a repeat
        // count of -1.
        _ScaleAnimationId = TweenExt.RunTween(rootObj, new ScaleTo(0.4f, Vector3.one * 0.9f).Easing(Ease.Linear).SetRepeatTimes(-1).SetRepeatType(RepeatType.PingPong));
    }
}
