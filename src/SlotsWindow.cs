/*
 * Runs the slot machine window. It shows the reel panel, the prize from SlotsRewardImg and the
 * coin and diamond counters. The player can spin once for 100 diamonds, or three times after a
 * rewarded video. Each spin locks the close, ad and diamond buttons. Each end-of-spin notification
 * reports the spin, shows any gold or diamonds won, and unlocks the buttons once the panel has no
 * spins left. The show animation sets Time.timeScale to 0 and plays unscaled slide and fade
 * tweens. Closing plays them in reverse, then Hide saves the prize state and runs the optional
 * callback.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
public class SlotsWindow : FennoDor.Window.Window
{
    public SlotsPanl ui_Slots;
    public Button ui_CloseBtn;
    public Button ui_WatchAdsButton;
    public Button ui_UseDiamondBtn;
    public Text ui_CoinCountDesTxt;
    public Text ui_DiamondCountDesTxt;
    public Button ui_DiamondAddBtn;
    public SlotsRewardImg ui_RewardImg;
    public SlotsEffectsManager ui_Effects;
    public Transform ui_CoinArea;
    private CoinArea coinArea;
    public Transform ui_DiamondArea;
    private DiamondArea diamondArea;

    public Image ui_RewardTypeImg;
    public Text ui_RewardValue;
    public HorizontalLayoutGroup ui_RewardInfo;

    public Transform ui_NightLight;

    Action callBack;

    public RectTransform ui_TopArea;

    /// <summary>
    /// True when the current spins came from the rewarded video; it decides which analytics event
    /// each spin end sends, and is reset on open and by the diamond spin.
    /// </summary>
    bool isWatchAds = false;

    /// <summary>
    /// The coin and diamond areas are built once here and shown again on every Show.
    /// </summary>
    public SlotsWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
        coinArea = new CoinArea(ui_CoinArea.gameObject, this);
        coinArea.Show();

        diamondArea = new DiamondArea(ui_DiamondArea.gameObject, this);
        diamondArea.Show();
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_CloseBtn.onClick.AddListener(OnCloseButtonClick);
        ui_WatchAdsButton.onClick.AddListener(AddFreeSpinesButtonEvent);
        ui_UseDiamondBtn.onClick.AddListener(OnUseDiamondButtonEvent);
        // Each finished spin raises OnSlotsEndedKey with the landed t_slotsBean; Destroy drops
        // this observer through RemoveAllObserver.
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.AddObserver(NotificationKey.OnSlotsEndedKey, this, SlotsEndCallBack);
    }

    public override void Destroy()
    {
        base.Destroy();
        coinArea.Destroy();
        diamondArea.Destroy();
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.RemoveAllObserver(this);
    }

    public override void HandleMessage(int msgId, params object[] paras)
    {
        base.HandleMessage(msgId, paras);
    }

    public override void Hide()
    {
        // The prize and close time are saved before the base hide so the next open can resume the
        // countdown; the callback runs last, after the window is hidden.
        ui_RewardImg.OnSlotsClose();
        base.Hide();
        if(callBack != null)
        {
            callBack();
        }
    }

    public override void Init(string windowName)
    {
        base.Init(windowName);
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void DoShowAniamtion()
    {
        // Pausing game time here is why every tween below and the reward countdown run on unscaled
        // time.
        Time.timeScale = 0;
        SetButtonInteractable();
        RectTransform aniBg = rootObj.transform.Find("AniBg") as RectTransform;
        aniBg.anchoredPosition = Vector2.zero;
        // From() starts AniBg one screen width to the left and slides it back to zero in 0.3 s;
        // SetUpdate(true) lets it move while timeScale is 0.
        TweenSettingsExtensions.OnComplete(TweenSettingsExtensions.SetUpdate(DOTweenModuleUI.DOAnchorPosX(aniBg, -Screen.width, 0.3f).From(), true), () =>
        {

        });
        Image image = rootObj.GetComponent<Image>();
        if (image == null)
        {
            return;
        }
        // Fades the backdrop in from fully clear to 0.8 alpha on the same unscaled timing.
        image.color = new Color(0, 0, 0, 0.8f);
        TweenSettingsExtensions.SetUpdate(DOTweenModuleUI.DOFade(image, 0, 0.3f).From(), true);
    }

    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);
        // An optional single datum is taken as the Action to run on hide; without one no callback
        // runs.
        callBack = null;
        if (datas.Length == 1)
        {
            callBack = (Action)datas[0];
        }
        coinArea.Show();
        diamondArea.Show();
        RefreshUI();
    }

    public override void Update()
    {
        base.Update();
        // While the machine is available and the buttons are not locked (a spin, an ad or the close
        // animation), the diamond button follows the 100-diamond price.
        if (ui_Slots.isAvalable && ui_CloseBtn.interactable)
        {
            ui_UseDiamondBtn.interactable = Singleton<GameData>.Instance.commonData.DiamondCount >= 100;
        }
    }
    /// <summary>
    /// Buttons stay locked while the ad plays. The first callback queues three spins flagged as ad
    /// spins. The second re-enables the buttons without spinning.
    /// </summary>
    public void AddFreeSpinesButtonEvent()
    {
        SetButtonInteractable(false);//按钮不可点
        AdTool.ShowVideoAd(() =>
        {
            isWatchAds = true;
            for(int i = 0;i < 3; ++i)
            {
                ui_Slots.TriggerSlots();

            }
        }, () =>
        {
            SetButtonInteractable();
        });
    }

    void RefreshUI()
    {
        ui_NightLight.gameObject.SetActive(Singleton<BeanManager>.Instance.CurrentCityIsNight());
        isWatchAds = false;
        ui_Slots.OnOpen(this);
        ui_RewardImg.OnSlotsOpen();
        ui_RewardTypeImg.gameObject.SetActive(false);
        ui_RewardValue.gameObject.SetActive(false);
        // Moves the top bar down by the device's top safe-area inset.
        ui_TopArea.anchoredPosition = new Vector2(0, -SLPhoneManager.TopScreenSafeArea());
    }

    void OnCloseButtonClick()
    {
        Singleton<EventDispatcher>.Instance.DispatchEvent("Slots_BtnClick_Close");

        SetButtonInteractable(false);
        // Buttons are locked first so the close cannot fire twice; Hide runs only once the 0.3 s
        // slide-out completes, on unscaled time because timeScale is 0.
        TweenSettingsExtensions.OnComplete(TweenSettingsExtensions.SetUpdate(DOTweenModuleUI.DOAnchorPosX(rootObj.transform.Find("AniBg") as RectTransform, -Screen.width, 0.3f), true), () =>
        {
            Hide();


        });
        Image image = rootObj.GetComponent<Image>();
        if (image == null)
        {
            return;
        }
        image.color = new Color(0, 0, 0, 0.8f);
        // Fades the backdrop from 0.8 alpha to clear alongside the slide.
        TweenSettingsExtensions.SetUpdate(DOTweenModuleUI.DOFade(image, 0, 0.3f), true);

    }

    void SlotsEndCallBack(object obj)
    {
        Data.Beans.t_slotsBean landedBean = (Data.Beans.t_slotsBean)obj;
        if (isWatchAds)
        {
            Singleton<EventDispatcher>.Instance.DispatchEvent("Slots_AD_BtnClick_FreeSpin", landedBean.type);
        }else
        {
            Singleton<EventDispatcher>.Instance.DispatchEvent("Slots_BtnClick_Spin", landedBean.type);
        }
        // Only gold and diamond results show an amount; any other type hides the amount row left
        // over from an earlier spin.
        if(landedBean.type == (int)RewardItemType.Diamond || landedBean.type == (int)RewardItemType.Gold)
        {
            ShowRewardValue(landedBean);
        }else
        {
            ui_RewardTypeImg.gameObject.SetActive(false);
            ui_RewardValue.gameObject.SetActive(false);
        }

        // Ad spins queue several spins, so the buttons unlock only after the last one ends.
        if (ui_Slots.LastSlotsCount == 0)
        {
            SetButtonInteractable();
        }
    }

    void OnUseDiamondButtonEvent()
    {
        // The callback handed to UseDiamond locks the buttons, marks the spin as not from an ad,
        // and starts one spin.
        SingletonMonoBehaviour<DiamondPickedManager>.Instance.UseDiamond(100, () =>
        {
            SetButtonInteractable(false);
            isWatchAds = false;
            ui_Slots.TriggerSlots();
        });
    }

    /// <summary>
    /// Defaults to enabling. One flag drives all three buttons, and Update treats the close
    /// button's state as the lock marker.
    /// </summary>
    void SetButtonInteractable(bool interactable = true)
    {
        ui_WatchAdsButton.interactable = interactable;
        ui_CloseBtn.interactable = interactable;
        ui_UseDiamondBtn.interactable = interactable;
    }

    void ShowRewardValue(Data.Beans.t_slotsBean bean)
    {
        ui_RewardValue.gameObject.SetActive(true);
        ui_RewardTypeImg.gameObject.SetActive(true);
        if (bean.type == (int)RewardItemType.Gold)
        {
            ui_RewardTypeImg.sprite = Resources.Load<Sprite>("UI/Main/Img-xiaojinbi");
            // Gold is scaled by the current limit reward's bonus; example: value 50 with bonus 3
            // shows 150 formatted by FormatKM, while diamonds show the raw value.
            ui_RewardValue.text = (bean.value * Singleton<BeanManager>.Instance.GetCurrentLimitRewardBean().bonus).FormatKM();
        }
        if (bean.type == (int)RewardItemType.Diamond)
        {
            ui_RewardTypeImg.sprite = Resources.Load<Sprite>("UI/Build/Img-xiaozuanshi");
            ui_RewardValue.text = (bean.value).FormatKM();
        }
        // The icon is resized before the horizontal layout reruns, so the icon and amount are
        // spaced for the new sprite and text.
        ui_RewardTypeImg.SetNativeSize();
        ui_RewardInfo.SetLayoutHorizontal();
    }
}
