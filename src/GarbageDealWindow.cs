/*
 * Screen UI for the garbage-deal mini-game, forwarding taps and holds to SLGarbageDealControl and
 * following its step notifications. Show reads the deal type and a finish callback from its data,
 * points the camera and resets the progress bar and scene controls. It runs step 1 through
 * OnStepEnded and then sends one click at once. Each step-end notice raises _currentStep and picks
 * which button, hand hint and progress part to show for the type. The all-steps notice types out a
 * tip and then reveals Next. Next runs the callback, resets the scene for the type, reports
 * GC_Finsish and closes the window.
 */
using System.Collections.Generic;
using FennoDor;
using FennoDor.Window;
using FennoDor.TimerTween;
using DG.Tweening;
using System;
using UnityEngine;
using AlbeRex;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;

public class GarbageDealWindow : Window
{
    public ButtonExtension ui_FireBtnl;
    
    public SLGarbageDealUIProgress ui_Progress;
    public Button ui_Next;
    public ButtonExtension ui_NoramlTapBtn;
    public GarbageDealHandControl ui_Hand;

    public Image ui_HandNotice;
    public Text ui_HandNoticeText;
    public Image ui_Tips;
    public Text ui_TipsText;
    public Text ui_SizeText;
    public Text ui_NextText;
    private SLGarbageDealType _currentType = SLGarbageDealType.buried;
    private int _currentStep = 0;

    private Action _OnNextButtonCallBack;
    /// <summary>
    /// Indexed by the integer value of _currentType, so the order here must follow
    /// SLGarbageDealType's values.
    /// </summary>
    private readonly List<LanguageType> Tips = new List<LanguageType>()
    {
        LanguageType.GarbageDealBuriedTips,
        LanguageType.GarbageDealBurnTips,
        LanguageType.GarbageDealCompressTips
    };

    public GarbageDealWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
        
    }
    
    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        // Both the hold button and the normal tap button send the same click, press and press-end
        // handlers; OnStepEnded decides which of the two is visible.
        ui_FireBtnl.onClick.AddListener(OnFireBtnClick);
        ui_FireBtnl.onPress.AddListener(OnFireBtnLongPress);
        ui_FireBtnl.OnPressEnd.AddListener(OnFireBtnPressEnd);
        ui_Next.onClick.AddListener(OnNextButtonEvent);
        ui_NoramlTapBtn.onClick.AddListener(OnFireBtnClick);
        ui_NoramlTapBtn.onPress.AddListener(OnFireBtnLongPress);
        ui_NoramlTapBtn.OnPressEnd.AddListener(OnFireBtnPressEnd);
        // Registered with this window as the owner, so RemoveAllObserver(this) in
        // RemoveUIEventListener removes all three together.
        EventManager.instance.AddObserver(NotificationKey.OnGarbageDealStepStartKey, this, OnStepStart);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageDealStepEndKey, this, OnStepEnded);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageDealAllStepEndedKey, this, OnStepFinialEnd);
    }

    public override void Destroy()
    {
        base.Destroy();
        // Stops the typing tween on the tip text so it does not keep writing while the window is
        // gone.
        ui_TipsText.DOKill();
    }

    public override void HandleMessage(int msgId, params object[] paras)
    {
        base.HandleMessage(msgId, paras);
    }
    
    public override void Hide()
    {
        base.Hide();
        ui_TipsText.DOKill();
    }

    public override void Init(string windowName)
    {
        base.Init(windowName);
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
        ui_FireBtnl.onClick.RemoveAllListeners();
        ui_FireBtnl.onPress.RemoveAllListeners();
        ui_FireBtnl.OnPressEnd.RemoveAllListeners();
        ui_Next.onClick.RemoveAllListeners();
        ui_NoramlTapBtn.onClick.RemoveAllListeners();
        ui_NoramlTapBtn.onPress.RemoveAllListeners();
        ui_NoramlTapBtn.OnPressEnd.RemoveAllListeners();
        EventManager.instance.RemoveAllObserver(this);
    }
    
    
    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
        InitUI(datas);

        // Sends one click to the controller as soon as the window opens, which also hides the hand
        // hint that step 1 may have left on.
        OnFireBtnClick();
    }
    
    public override void Update()
    {
        base.Update();
    }

    void OnFireBtnClick()
    {
        // Any touch on either button hides the hand hint before the input reaches the controller.
        ui_Hand.SetViewActive(false);
        ui_HandNotice.gameObject.SetActive(false);
        SLGarbageDealControl.instance.OnUIClick();
    }
    
    void OnFireBtnLongPress()
    {
        ui_Hand.SetViewActive(false);
        ui_HandNotice.gameObject.SetActive(false);
        SLGarbageDealControl.instance.OnUILongPress();
    }
    
    void OnFireBtnPressEnd()
    {
        SLGarbageDealControl.instance.OnPressEnd();
    }

    void OnNextButtonEvent()
    {
        // The callback runs first, before the scene reset, event and close; for the game-finish
        // flow that callback saves progress and calls GameCenter.NextCity.
        _OnNextButtonCallBack?.Invoke();
        SLGarbageDealControl.instance.mLightsControl.HiddenAllLights();
        SLGarbageDealControl.instance.MCameraControl.SetCameraActive(false);
        // Resets only the controller of the type just played; any value other than Burn or
        // compress falls to the buried reset.
        switch (_currentType)
        {
            case SLGarbageDealType.Burn:
            {
                SLGarbageDealControl.instance.mBurnControl.ResetUI();
                break;
            }
            case SLGarbageDealType.compress:
            {
                SLGarbageDealControl.instance.mCompressCtl.ResetInfo();
                break;
            }
            default:
            {
                SLGarbageDealControl.instance.mBuriedControl.ResetInfo();
                break;
            }
        }
        
        Singleton<EventDispatcher>.Instance.DispatchEvent("GC_Finsish",(int)_currentType);
        SingletonMonoBehaviour<WindowManager>.Instance.CloseWindow(name);
    }
    
    #region NotificationKey

    private void OnStepStart(object obj)
    {

    }


    void OnStepEnded(object obj)
    {
        // Counts from 0, which InitUI sets, so the call from InitUI yields step 1, and each later
        // notification adds one.
        _currentStep++;
        // Burn's second step is a hold: the hold button, the hold notice and the third progress
        // part appear, and the tap button is hidden.
        if (_currentType == SLGarbageDealType.Burn && _currentStep == 2)
        {
            ui_FireBtnl.gameObject.SetActive(true);
            ui_Next.gameObject.SetActive(false);
            ui_Tips.gameObject.SetActive(false);
            ui_NoramlTapBtn.gameObject.SetActive(false);
            ui_Hand.SetViewActive(true);
            ui_HandNotice.gameObject.SetActive(true);
            ui_HandNoticeText.text = LanguageType.GarbageDealHoldNotice.ToLanguageValue();
            ui_Progress.isHiddenProgress3(false);
            return;
        }
        // Compress's second step is also a hold but uses the normal tap button, with the third
        // progress part hidden.
        if (_currentType == SLGarbageDealType.compress && _currentStep == 2)
        {
            ui_Progress.isHiddenProgress3(true);
            ui_FireBtnl.gameObject.SetActive(false);
            ui_Next.gameObject.SetActive(false);
            ui_Tips.gameObject.SetActive(false);
            ui_NoramlTapBtn.gameObject.SetActive(true);
            ui_Hand.SetViewActive(true);
            ui_HandNotice.gameObject.SetActive(true);
            ui_HandNoticeText.text = LanguageType.GarbageDealHoldNotice.ToLanguageValue();
            return;
        }
        ui_Progress.isHiddenProgress3(true);
        // For other cases, step 3 hides the hint and step 1 leaves it as it is. Any other step,
        // such as buried step 2 or any step from 4 on, shows the tap notice.
        if (_currentStep == 3)
        {
            ui_Hand.SetViewActive(false);
            ui_HandNotice.gameObject.SetActive(false);
        }
        else if (_currentStep != 1)
        {
            ui_Hand.SetViewActive(true);
            ui_HandNotice.gameObject.SetActive(true);
            ui_HandNoticeText.text = LanguageType.GarbageDealTapNotice.ToLanguageValue();
        }
        ui_FireBtnl.gameObject.SetActive(false);
        ui_Next.gameObject.SetActive(false);
        ui_Tips.gameObject.SetActive(false);
        ui_NoramlTapBtn.gameObject.SetActive(true);
    }

    void OnStepFinialEnd(object obj)
    {
        ui_FireBtnl.gameObject.SetActive(false);
        ui_Tips.gameObject.SetActive(true);
        // The full tip is set at once into ui_SizeText, whose height is read after the 0.1 s delay
        // to size the tip box.
        ui_SizeText.text = Tips[(int) _currentType].ToLanguageValue();
        TimerTween.Delay(0.1f, () =>
        {
            // Grows the box to the measured text height plus 100 with an elastic ease, keeping its
            // width.
            ui_Tips.rectTransform.DOSizeDelta(new Vector2(ui_Tips.rectTransform.sizeDelta.x, ui_SizeText.rectTransform.sizeDelta.y+100), 1f).SetEase(Ease.OutElastic);
            // Types the same tip over 3 s after a 1 s delay, so Next becomes visible about 4.1 s
            // after this notification.
            ui_TipsText.DOText(Tips[(int) _currentType].ToLanguageValue(), 3f).SetEase(Ease.Linear).SetDelay(1).OnUpdate(() =>
            {
            }).OnComplete(() =>
            {
                ui_Next.gameObject.SetActive(true);
            });
            ui_NoramlTapBtn.gameObject.SetActive(false);
        }).Start();
    }
    #endregion

    #region private methods

    void InitUI(params object[] datas)
    {
        SLGarbageDealType type = SLGarbageDealType.buried;
        // With no data the type stays buried; the second item becomes the callback only if it is
        // an Action, otherwise it is null.
        if (datas.Length>0)
        {
            type = (SLGarbageDealType) datas[0];
        }

        if (datas.Length>1)
        {
            _OnNextButtonCallBack = datas[1] as Action;
        }
        
        Singleton<EventDispatcher>.Instance.DispatchEvent("GC_Start",(int)type);

        
        // The controller gets the type before the camera moves and before its InitUI runs.
        SLGarbageDealControl.instance.mtype = type;
        SLGarbageDealControl.instance.MCameraControl.SetCameraActive(true);
        if (type == SLGarbageDealType.compress)
        {
            SLGarbageDealControl.instance.MCameraControl.MoveToCompressDefaultPos();
        }
        else if(type == SLGarbageDealType.buried)
        {
            SLGarbageDealControl.instance.MCameraControl.MoveToBuriedDefaultPos();
        }
        else
        {
            SLGarbageDealControl.instance.MCameraControl.MoveCamerToBurningRoomDefaultPos();
        }

        ui_Progress.ResetUI();
        // Type and step are set here before the call to OnStepEnded, which depends on both.
        _currentType = type;
        _currentStep = 0;
        SLGarbageDealControl.instance.InitUI();
        // Fixed hold threshold for the hold button, set again each time the window opens.
        ui_FireBtnl.pressDurationTime = 0.2f;
        OnStepEnded(null);
        
        // Resets the chosen type's controller, the same switch OnNextButtonEvent runs when the
        // game ends.
        switch (_currentType)
        {
            case SLGarbageDealType.Burn:
            {
                SLGarbageDealControl.instance.mBurnControl.ResetUI();
                break;
            }
            case SLGarbageDealType.compress:
            {
                SLGarbageDealControl.instance.mCompressCtl.ResetInfo();
                break;
            }
            default:
            {
                SLGarbageDealControl.instance.mBuriedControl.ResetInfo();
                break;
            }
        }

        ui_NextText.text = LanguageType.NEXT.ToLanguageValue();
    }

    #endregion

}
