/*
 * Runs a window of buttons and panels and several of its sub-panels. MainWindow builds one Area
 * object per child panel in its constructor, forwards Update and Destroy to them, and updates red
 * dots and panel visibility from window messages, game-data events and the "200" dispatcher event.
 * A one-second async loop started in Init drives a recording-and-share cycle through the shareTime
 * counter. SpeedArea raises the current city's speed level with coins or, when coins fall short,
 * after a video ad. UnlockSliderArea shows the fraction of the city's garbage collected, while
 * SlotsArea and MessageBoxWindow mostly defer to their base classes.
 */
using System;
using System.Threading.Tasks;
using Data.Beans;
using DG.Tweening;
using FennoDor.Window;
using UnityEngine;
using UnityEngine.UI;
using AlbeRex;
using Random = UnityEngine.Random;

/// <summary>
/// Owns the Area objects for its panels. Their construction order in the constructor, their Update
/// and Destroy forwarding, and the event subscriptions in AddUIEventListener and
/// RemoveUIEventListener must be kept in step when a panel is added or removed.
/// </summary>
public class MainWindow : Window
{
    public Button ui_SettingBtn;
    public Text ui_CoinCountDesTxt;
    public Text ui_DiamondCountDesTxt;
    public Button ui_DiamondAddBtn;
    public Image ui_DiamondImage;
    public Image ui_CoinImage;
    public Button ui_ClothBtn;
    public Button ui_MapBtn;
    public Image ui_RedDot;
    public Image ui_ClothRedDot;
    public Button ui_ShopBtn;
    public Image ui_ShopRedDot;
    public Transform ui_DiamondFlyArea;
    public Transform ui_BottomArea;
    /// <summary>
    /// Each public Transform paired with a private Area field is the root GameObject handed to that
    /// Area's constructor.
    /// </summary>
    public Transform ui_EarningArea;
    private EarningArea earningArea;
    public Transform ui_SpeedArea;
    private SpeedArea speedArea;
    public Transform ui_CleanerArea;
    private CleanerArea cleanerArea;
    public Transform ui_CoinArea;
    private CoinArea coinArea;
    public Transform ui_DiamondArea;
    private DiamondArea diamondArea;
    public Transform ui_ADBufferArea;
    private ADBufferArea adBufferArea;
    public Transform ui_ADSpeedArea;
    private ADSpeedArea adSpeedArea;
    public Transform ui_ADTempArea;
    private ADTempArea adTempArea;
    public Transform ui_ADBufferDoubleCoinArea;
    private ADBufferDoubleCoinArea adBufferDoubleCoinArea;
    public Transform ui_SlotsArea;
    private SlotsArea slotsArea;
    public Transform ui_UnlockSliderArea;
    private UnlockSliderArea unlockSliderArea;
    public Transform ui_LevelProgress;
    private LevelProgressArea levelProgressArea;
    public RectTransform ui_TopArea;
    /// <summary>
    /// Set by message 2 and passed to SkinWindow when the cloth button is tapped.
    /// </summary>
    private bool isGetNewSkin;
    /// <summary>
    /// Found by name under rootObj in Init rather than bound like the ui_ fields. CountShare also
    /// treats it as a liveness flag.
    /// </summary>
    private Button shareButton;
    public LimitedRewardControl ui_LimitedRewardArea;


    /// <summary>
    /// The ui_ fields are read here, so they must already be set when the base constructor returns.
    /// Each Area is shown right after it is built.
    /// </summary>
    public MainWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
        earningArea = new EarningArea(ui_EarningArea.gameObject, this);
        speedArea = new SpeedArea(ui_SpeedArea.gameObject, this);
        cleanerArea = new CleanerArea(ui_CleanerArea.gameObject, this);
        earningArea.Show();
        speedArea.Show();
        cleanerArea.Show();
        coinArea = new CoinArea(ui_CoinArea.gameObject, this);
        coinArea.Show();
        diamondArea = new DiamondArea(ui_DiamondArea.gameObject, this);
        diamondArea.Show();
        adBufferArea = new ADBufferArea(ui_ADBufferArea.gameObject, this);
        adBufferArea.Show();
        adSpeedArea = new ADSpeedArea(ui_ADSpeedArea.gameObject, this);
        adSpeedArea.Show();
        adTempArea = new ADTempArea(ui_ADTempArea.gameObject, this);
        adTempArea.Show();
        adBufferDoubleCoinArea = new ADBufferDoubleCoinArea(ui_ADBufferDoubleCoinArea.gameObject, this);
        adBufferDoubleCoinArea.Show();
        slotsArea = new SlotsArea(ui_SlotsArea.gameObject, this);
        slotsArea.Show();
        unlockSliderArea = new UnlockSliderArea(ui_UnlockSliderArea.gameObject, this);
        unlockSliderArea.Show();     
        levelProgressArea = new LevelProgressArea(ui_LevelProgress.gameObject, this);
        levelProgressArea.Show();
        // Moves the top bar down by the top safe-area amount that SLPhoneManager reports. The
        // horizontal offset is forced to 0.
        ui_TopArea.anchoredPosition = new Vector2(0, -SLPhoneManager.TopScreenSafeArea());
    }

    /// <summary>
    /// The three non-button subscriptions below are undone one by one in RemoveUIEventListener, so
    /// any new subscription belongs in both methods.
    /// </summary>
    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_SettingBtn.onClick.AddListener(OnSettingButtonTapped);
        ui_ClothBtn.onClick.AddListener(OnSkinButtonTapped);
        ui_MapBtn.onClick.AddListener(OnMapButtonTapped);
        ui_ShopBtn.onClick.AddListener(OnShopButtonEvent);
        CityBuildRewardManager.Instance.OnWithoutCityWindowDiamondChange += OnCityBuildingRewardRefresh;
        Singleton<GameData>.Instance.commonData.OnSlotsPiecesCountChange += OnPiecesChange;
        // The same method group is removed later, so the handler must stay a named method and not
        // a lambda.
        Singleton<EventDispatcher>.Instance.AddListener("200", onBannerAdShowed);
    }

    /// <summary>
    /// Sets the bottom area to a fixed y of 100 while keeping x, so repeated events do not stack
    /// the offset. The z part is dropped because anchoredPosition is a Vector2.
    /// </summary>
    private void onBannerAdShowed(string evtId, object[] paras)
    {
        Debug.Log("banner ad loaed,  reset mainwindow bottom area position");
        Vector3 old = ui_BottomArea.GetComponent<RectTransform>().anchoredPosition;
        Debug.Log("old:" + old);
        ui_BottomArea.GetComponent<RectTransform>().anchoredPosition = new Vector3(old.x, 100f, old.z);

    }

    /// <summary>
    /// Tears down every Area built in the constructor after the base window. Each Area unsubscribes
    /// its own game-data events in its Destroy.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        earningArea.Destroy();
        speedArea.Destroy();
        cleanerArea.Destroy();
        coinArea.Destroy();
        diamondArea.Destroy();
        adBufferArea.Destroy();
        adSpeedArea.Destroy();
        adTempArea.Destroy();
        adBufferDoubleCoinArea.Destroy();
        unlockSliderArea.Destroy();
        slotsArea.Destroy();
        levelProgressArea.Destroy();
        // A recording still running is ended, since the share loop stops with this window.
        if (shareTime > 0 && shareTime < 90) AdTool.EndRecord();
    }

    /// <summary>
    /// Dispatches on distinct message ids with separate if blocks. Ids 1 and 2 expect a bool in
    /// paras[0], and any other type throws an InvalidCastException on the cast.
    /// </summary>
    public override void HandleMessage(int msgId, params object[] paras)
    {
        base.HandleMessage(msgId, paras);
        if (msgId == 1)
        {
            bool isShow = (bool) paras[0];
            ui_RedDot.gameObject.SetActive(isShow);
        }
        
        if (msgId == 2)
        {
            var isNew = (bool) paras[0];
            isGetNewSkin = isNew;
            ui_ClothRedDot.gameObject.SetActive(isNew);
            // When no new skin is flagged, the cloth dot falls back to the pieces rule, so it can
            // turn back on if enough pieces are held.
            if (!isNew)
            {
                OnPiecesChange(Singleton<GameData>.Instance.commonData.SlotsPiecesCount);
            }
        }

        if (msgId == 100)
        {
            setUIVisible(false);
        }

        if (msgId == 101)
        {
            setUIVisible(true);
        }

        if (msgId == MessageType.freeDiamond)
        {
            ui_ShopRedDot.gameObject.SetActive(true);
        }

        if (msgId == MessageType.updateFreeDiamond)
        {
            ui_ShopRedDot.gameObject.SetActive(false);
        }
            
    }

    /// <summary>
    /// Hides or shows the gameplay panels and the map and cloth buttons together for messages 100
    /// and 101. The shop button is set inactive for either value.
    /// </summary>
    private void setUIVisible(bool visible)
    {
        ui_UnlockSliderArea.gameObject.SetActive(visible);
        ui_SlotsArea.gameObject.SetActive(visible);
        ui_ADBufferDoubleCoinArea.gameObject.SetActive(visible);
        ui_ADBufferArea.gameObject.SetActive(visible);
        ui_MapBtn.gameObject.SetActive(visible);
        ui_ClothBtn.gameObject.SetActive(visible);
        ui_EarningArea.gameObject.SetActive(visible);
        ui_SpeedArea.gameObject.SetActive(visible);
        ui_CleanerArea.gameObject.SetActive(visible);
        ui_LimitedRewardArea.SetViewActive(visible);
        ui_ShopBtn.gameObject.SetActive(false);
    }


    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Finds the share button, starts the share loop, and hides the settings button. If rootObj has
    /// no child named "shareButton", Find returns null and GetComponent throws.
    /// </summary>
    public override void Init(string windowName)
    {
        base.Init(windowName);
        shareButton = rootObj.transform.Find("shareButton").GetComponent<Button>();
        shareButton.onClick.AddListener(OnShareBtnClick);
        // CountShare is async void, so Init returns at its first await while the loop keeps
        // running in the background.
        CountShare();
        ui_SettingBtn.gameObject.SetActive(false);
    }

    public void OnShareBtnClick()
    {
        shareButton.gameObject.SetActive(false);
        // Resetting the counter restarts the recording cycle one second later, and the button
        // stays hidden until then. A recording still running is ended first.
        if (shareTime > 0 && shareTime < 90) AdTool.EndRecord();
        shareTime = 0;
        // The callback given to AdTool.Share only sends a tip text to TipWindow; the recording
        // cycle is restarted by the reset above, not here.
        AdTool.Share(() =>
        {
            WindowManager.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "分享成功");
        });
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
        CityBuildRewardManager.Instance.OnWithoutCityWindowDiamondChange -= OnCityBuildingRewardRefresh;
        Singleton<GameData>.Instance.commonData.OnSlotsPiecesCountChange -= OnPiecesChange;
        Singleton<EventDispatcher>.Instance.RemoveListener("200", onBannerAdShowed);
    }

    /// <summary>
    /// On every show, recomputes the cloth dot from the current piece count and recalculates free
    /// diamonds. It also hides the shop button and the slots panel root, overriding the Show that
    /// slotsArea received in the constructor.
    /// </summary>
    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
       
        OnPiecesChange(Singleton<GameData>.Instance.commonData.SlotsPiecesCount);
        ui_ShopBtn.gameObject.SetActive(false);

        CityBuildRewardManager.Instance.CalculateIOSFreeDiamonds();
        
        slotsArea.rootObj.gameObject.SetActive(false);

       
    }

    /// <summary>
    /// Forwards the frame tick to nine of the Areas; coinArea, diamondArea and unlockSliderArea get
    /// no Update call from here.
    /// </summary>
    public override void Update()
    {
        base.Update();
        adBufferArea.Update();
        adSpeedArea.Update();
        adTempArea.Update();
        adBufferDoubleCoinArea.Update();
        slotsArea.Update();
        levelProgressArea.Update();
        earningArea.Update();
        speedArea.Update();
        cleanerArea.Update();
    }

    /// <summary>
    /// Converts the diamond icon's world position into rootObj's local space, giving a position
    /// usable by objects placed under the window root.
    /// </summary>
    public Vector3 GetDiamondIconUIRootPos()
    {
        return rootObj.transform.InverseTransformPoint(ui_DiamondImage.transform.position);
    }

    public Vector3 GetCoinIconUIRootPos()
    {
        return rootObj.transform.InverseTransformPoint(ui_CoinImage.transform.position);
    }
   

    private void OnSettingButtonTapped()
    {
        Singleton<EventDispatcher>.Instance.DispatchEvent("Main_BtnClick_Set");
        WindowManager.Instance.ShowWindow(WindowNames.SettingWindow, false, WindowLayer.Hud);
    }

    private void OnSkinButtonTapped()
    {
        WindowManager.Instance.ShowWindow(WindowNames.SkinWindow, false, WindowLayer.Hud, null, isGetNewSkin);
        Singleton<EventDispatcher>.Instance.DispatchEvent("Main_BtnClick_Skins");
    }

    private void OnMapButtonTapped()
    {
        WindowManager.Instance.ShowWindow(WindowNames.CityWindow, false, WindowLayer.Hud);
        Singleton<EventDispatcher>.Instance.DispatchEvent("Main_BtnClick_Citys");
    }

    /// <summary>
    /// The red dot is on only while the count of city diamonds not yet collected is above zero.
    /// </summary>
    private void OnCityBuildingRewardRefresh()
    {
        ui_RedDot.gameObject.SetActive(Singleton<GameData>.Instance.commonData.wihtOutGetCityWindowDiammondCount > 0);
    }

    /// <summary>
    /// Compares the pieces held with the smallest piece cost from BeanManager. A minimum of 0
    /// always hides the dot; otherwise, with a minimum of 30, a count of 30 shows the dot and 29
    /// hides it.
    /// </summary>
    void OnPiecesChange(int count)
    {
        int min = Singleton<BeanManager>.Instance.GetUnlockCarAndCharactorMinPieces();
        if (min==0)
        {
            ui_ClothRedDot.gameObject.SetActive(false);
            return;
        }
        ui_ClothRedDot.gameObject.SetActive(count >= min);
    }

    private void OnShopButtonEvent()
    {
        // The click event carries the current city id as its single parameter.
        Singleton<EventDispatcher>.Instance.DispatchEvent("Main_BtnClick_Shop",new object[] {
            Singleton<GameData>.Instance.commonData.CurCityId
        });
        WindowManager.Instance.ShowWindow(WindowNames.ShopWindow,false,WindowLayer.Hud);
    }

    /// <summary>
    /// Seconds since the last reset, shared by CountShare, OnShareBtnClick and Destroy. Values
    /// between 1 and 89 mean a recording is running.
    /// </summary>
    int shareTime;
    private async void CountShare()
    {
        while (true)
        {
            // Ticks once per second until the window is destroyed, so shareTime counts seconds
            // since the last reset. At 1 a recording starts, at 90 it ends and the share button
            // starts pulsing, and at 240 the count goes back to 0, so the next tick starts a new
            // recording and the cycle repeats.
            await Task.Delay(TimeSpan.FromSeconds(1));
            // Unity's == also reports a destroyed Button as null, so the loop ends once the button
            // object is gone.
            if (shareButton == null) return;
            shareTime += 1;
            if (shareTime == 1)
            {
                AdTool.StartRecord();
            }
            if (shareTime == 90)
            {
                AdTool.EndRecord();
                shareButton.gameObject.SetActive(true);
                DoScalAniamtion();
            }

            if (shareTime == 240)
            {
                shareTime = 0;
                shareButton.gameObject.SetActive(false);
            }
        }
    }



    /// <summary>
    /// Cached so the pulsing tween is built only once; later calls to DoScalAniamtion replay the
    /// existing tween.
    /// </summary>
    DG.Tweening.Tweener _ScaleAnimation;
    void DoScalAniamtion()
    {
        if (_ScaleAnimation != null)
        {
            _ScaleAnimation.Play();
            return;
        }
        if (_ScaleAnimation != null)
        {
            _ScaleAnimation.Kill();
        }

        // Scales the button to 0.9 over 0.4 s with linear easing. Yoyo with -1 loops swings it
        // back and forth between its starting scale and 0.9 without end.
        _ScaleAnimation = shareButton.transform.DOScale(Vector3.one * 0.9f, 0.4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }
}

/// <summary>
/// Controls the slots button and its Spine animation. Behaviour depends on the saved
/// isUnlockMainWindowSlots flag and the diamond count, with delay timers that Destroy cancels.
/// </summary>
public class SlotsArea : Area
{
    public Button ui_SlotsBtn;
    public Spine.Unity.SkeletonGraphic ui_Animations;

    private bool isShow;
    private bool isPlaying;
    private FennoDor.TimerTween.Timer delayTimer2;
    private FennoDor.TimerTween.Timer delayTimer1;

    public SlotsArea(GameObject obj, Window window) : base(obj, window)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_SlotsBtn.onClick.AddListener(OnSlotsButtonTapped);
    }

    /// <summary>
    /// The null-conditional calls skip timers that were never created. Clearing the Spine listener
    /// notifications drops any pending Complete callbacks from DisAppear.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        delayTimer1?.Cancel();
        delayTimer2?.Cancel();
        ui_Animations.AnimationState.ClearListenerNotifications();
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
    }

    public override void Show()
    {
        base.Show();
        if (Singleton<GameData>.Instance.commonData.isUnlockMainWindowSlots == 1)
        {
            StartAnimation();
        }
    }

    public override void Update()
    {
        base.Update();
        // When the slots feature is unlocked, the diamond check below is skipped entirely.
        if (Singleton<GameData>.Instance.commonData.isUnlockMainWindowSlots == 1)
        {
            return;
        }

        if (Singleton<GameData>.Instance.commonData.DiamondCount < 100|| isShow)
        {
            // Below 100 diamonds the button is hidden each frame; this method never turns it back
            // on.
            if (Singleton<GameData>.Instance.commonData.DiamondCount < 100)
            {
                ui_SlotsBtn.gameObject.SetActive(false);
            }
        }
        
        if (isPlaying)
        {
            var needCount = ((float) Singleton<GameData>.Instance.commonData.DiamondCount / 100);
        }
    }

    private void OnSlotsButtonTapped()
    {
        Singleton<EventDispatcher>.Instance.DispatchEvent("Main_BtnClick_Slots");
        // OnSlotsWindowClose is passed as an Action in the window arguments so that SlotsWindow
        // can call it back.
        WindowManager.Instance.ShowWindow(WindowNames.SlotsWindow, false, WindowLayer.Hud, null, (Action)OnSlotsWindowClose);
    }

    private void OnSlotsWindowClose()
    {
    }

    private void StartAnimation()
    {
    }

    /// <summary>
    /// Hides the button at once and plays the "chu" clip a single time on track 0. When it
    /// completes, StartAnimation is scheduled 90 seconds later on delayTimer1.
    /// </summary>
    private void DisAppear()
    {
        isPlaying = false;
        ui_SlotsBtn.gameObject.SetActive(false);
        ui_Animations.AnimationState.SetAnimation(0, "chu", false)
            .Complete += entry =>
        {
            delayTimer1 = FennoDor.TimerTween.TimerTween.Delay(90f, StartAnimation);
            delayTimer1.Start();
        };
    }

    private void Stand()
    {
        // Loops the "daiji" clip on track 0 and replaces whatever is playing there.
        ui_Animations.AnimationState.SetAnimation(0, "daiji", true);
    }
}

/// <summary>
/// Shows and buys the current city's speed level. The price is read from BeanManager for the
/// current level, and the level is capped by speedMaxLv, which is cached in Init.
/// </summary>
public class SpeedArea : Area
{
    public Button ui_UpgradeBtn;
    public Text ui_LevelDesTxt;
    public Text ui_CostDesTxt;
    public Text ui_TitleTxt;

    private int upgradePrice;

    private int cityId;
    private int speedMaxLv;
    private Action<string, object[]> onSpeed;

    public SpeedArea(GameObject obj, Window window) : base(obj, window)
    {
        // Subscribes in the constructor and unsubscribes in Destroy, both on whatever curCityData
        // holds at that moment.
        Singleton<GameData>.Instance.curCityData.onSpeedLvChanged += CityData_onSpeedLvChanged;
    }

    private void CityData_onSpeedLvChanged(int lv)
    {
        this.refresh(lv);
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_UpgradeBtn.onClick.AddListener(onUpgradeBtnClicked);
    }

    /// <summary>
    /// At max level this returns at once. With too few coins it opens BuffAskWindow, and a yes
    /// answer plays a video ad that raises the level by one after a short delay. The HintPanel
    /// flags are set whatever the answer. Otherwise the coins are spent through CoinPickedManager.
    /// </summary>
    private void onUpgradeBtnClicked()
    {
        if (Singleton<GameData>.Instance.curCityData.SpeedLv >= speedMaxLv) return;
        if (Singleton<GameData>.Instance.curCityData.CoinCount < upgradePrice)
        {
            WindowManager.Instance.ShowWindow(WindowNames.BuffAskWindow, true, WindowLayer.Hud, null, new Action<bool>(r =>
            {
                if (r)
                {
                    SK.Instance.SKGet("levelClickUpAd");
                    AdTool.ShowVideoAd(async () =>
                    {
                        await Task.Delay(TimeSpan.FromSeconds(0.01));
                        Singleton<GameData>.Instance.curCityData.SpeedLv ++;
                        WindowManager.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "升级成功");
                    });
                }
            }), 5);
            HintPanel.Instance.SpeedClick = true;
            HintPanel.Instance.ClearClick = false;
            HintPanel.Instance.EarningClick = false;
            return;
        }

        Singleton<CoinPickedManager>.Instance.UseCoin(upgradePrice, () => {

            // The max check is repeated inside the callback, so the coin path keeps the level at
            // most speedMaxLv even if the level changed before the callback ran.
            if (Singleton<GameData>.Instance.curCityData.SpeedLv < speedMaxLv)
            {
                Singleton<GameData>.Instance.curCityData.SpeedLv += 1;
                Singleton<EventDispatcher>.Instance.DispatchEvent("Main_BtnClick_Speed", Singleton<GameData>.Instance.curCityData.SpeedLv, this.cityId);
            }
        });
    }

    public override void Destroy()
    {
        base.Destroy();
        Singleton<GameData>.Instance.curCityData.onSpeedLvChanged -= CityData_onSpeedLvChanged;
        Singleton<EventDispatcher>.Instance.RemoveListener("speed", onSpeed);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();

        // cityId and speedMaxLv are fixed at Init from the city current at that moment, and
        // refresh uses them for every later price lookup.
        this.cityId = Singleton<GameData>.Instance.curCityData.CityId;
        this.speedMaxLv = Singleton<BeanManager>.Instance.GetCityBean(this.cityId).SpeedMaxLv;
        // The lambda is kept in onSpeed so Destroy can remove that same delegate instance. A
        // "speed" event runs the same purchase path as a tap.
        Singleton<EventDispatcher>.Instance.AddListener("speed", onSpeed = (evtId, paras) =>
        {
            this.onUpgradeBtnClicked();
        });
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
        ui_UpgradeBtn.onClick.RemoveAllListeners();
    }

    public override void Show()
    {
        base.Show();
        this.refresh(Singleton<GameData>.Instance.curCityData.SpeedLv);
        ui_TitleTxt.text = LanguageType.SPEED.ToLanguageValue();
    }

    /// <summary>
    /// Picks one of three button states each frame: below max and affordable shows the normal icon
    /// ungrayed; below max but short shows the ad icon; otherwise the button is grayed. Each branch
    /// calls refresh, which also updates upgradePrice for the next frame's check.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (Singleton<GameData>.Instance.curCityData.SpeedLv < speedMaxLv &&
            Singleton<GameData>.Instance.curCityData.CoinCount >= upgradePrice)
        {
            ui_UpgradeBtn.transform.Find("ImageAd").gameObject.active = false;
            ui_UpgradeBtn.transform.Find("Image").gameObject.active = true;
            ui_UpgradeBtn.ClearButtonGary();
            this.refresh(Singleton<GameData>.Instance.curCityData.SpeedLv);
        }
        else
        {
            if (Singleton<GameData>.Instance.curCityData.SpeedLv < speedMaxLv &&
                Singleton<GameData>.Instance.curCityData.CoinCount < upgradePrice)
            {
                ui_UpgradeBtn.transform.Find("ImageAd").gameObject.active = true;
                ui_UpgradeBtn.transform.Find("Image").gameObject.active = false;
            }
            else
            {
                ui_UpgradeBtn.GrayButtonAndSubImages();
            }
            this.refresh(Singleton<GameData>.Instance.curCityData.SpeedLv);
        }
    }

    /// <summary>
    /// At exactly speedMaxLv the cost text reads MAX and the ad icon is hidden. Below it, the price
    /// for the current level is read from the city level table, formatted at font size 46, and
    /// replaced by the video-upgrade label at size 35 when coins fall short. For example, a price
    /// of 1500 with 1000 coins shows the video label.
    /// </summary>
    public void refresh(int speedLv)
    {
        if (speedLv == speedMaxLv)
        {
            ui_LevelDesTxt.text = "Lv." + speedLv;
            ui_CostDesTxt.text = "MAX";
            ui_UpgradeBtn.transform.Find("ImageAd").gameObject.active = false;
        }
        else
        {
            ui_LevelDesTxt.text = "Lv." + speedLv;

            t_cityLevelBean bean = Singleton<BeanManager>.Instance.GetCityLevelBean(cityId, speedLv);
            
            upgradePrice = bean.speed;
            ui_CostDesTxt.text = NumberExt.FormatKM(bean.speed, 2);
            ui_CostDesTxt.fontSize = 46;
            if (Singleton<GameData>.Instance.curCityData.CoinCount < upgradePrice)
            {
                ui_CostDesTxt.text = "看视频升级";
                ui_CostDesTxt.fontSize = 35;
            }
        }
    }
}

/// <summary>
/// Shows the fraction of the current city's garbage collected. The total is read once in the
/// constructor, and each collection event updates the slider.
/// </summary>
public class UnlockSliderArea : Area
{
    public Slider ui_UnlockSlider;
    public Text ui_TitleText;

    private int curCityId;
    private int totalGarbage;

    public UnlockSliderArea(GameObject obj, Window window) : base(obj, window)
    {
        curCityId = Singleton<GameData>.Instance.curCityData.CityId;
        totalGarbage = Singleton<BeanManager>.Instance.GetCityBean(curCityId).garbageCount;

        Singleton<GameData>.Instance.curCityData.onGarbageCollected += CurCityData_onGarbageCollected;

        refresh();
    }


    private void refresh()
    {
        // For example, 30 collected out of 120 gives a slider value of 0.25. A garbageCount of 0
        // makes this division non-finite.
        ui_UnlockSlider.value = Singleton<GameData>.Instance.curCityData.GarbageCollected.Count / (float)totalGarbage;
    }

    private void CurCityData_onGarbageCollected(int total)
    {
        // Uses the total passed by the event instead of re-reading GarbageCollected.
        ui_UnlockSlider.value = total / (float)totalGarbage;
    }

    private void onGarbageDestroy(int evtId, object[] paras)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
    }

    public override void Destroy()
    {
        base.Destroy();
        Singleton<GameData>.Instance.curCityData.onGarbageCollected -= CurCityData_onGarbageCollected;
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
    }

    public override void Show()
    {
        base.Show();
        ui_TitleText.text = LanguageType.UNLOCK_NEW_AREA.ToLanguageValue();
    }

    public override void Update()
    {
        base.Update();
    }
}

/// <summary>
/// Every override here only calls the base Window member.
/// </summary>
public class MessageBoxWindow : Window
{
    public MessageBoxWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
    }

    public override void Destroy()
    {
        base.Destroy();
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
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
    }

    public override void Update()
    {
        base.Update();
    }
}
