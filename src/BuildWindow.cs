/*
 * Offers one building for purchase. Show reads the building name and two callbacks from its data
 * array, looks up the building record and its buffer record, and fills in the reward, icon and
 * diamond price. The diamond button spends the price through DiamondPickedManager and the ad
 * button plays a video ad. Both of these paths end in confirmBuild, which runs the confirm
 * callback, pays out coins for coin-type buildings and closes the window. The close button shows
 * an interstitial ad, runs the cancel callback and closes; every handler relies on the fields Show
 * sets.
 */
using Data.Beans;
using AlbeRex;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

public class BuildWindow : Window
{
    public Button ui_CloseBtn;
    public Image ui_Add;
    public Text ui_RewardText;
    public Image ui_RewardImg;

    public Button ui_DiamondBtn;
    public Text ui_DiamondText;
    public Button ui_WatchAdBtn;

    public Text ui_CloseText;

    public Text ui_ProduceText;
    public Text ui_DiamondBuildText;
    public Text ui_WatchADText;


    string buildName;
    System.Action onConfirm;
    System.Action onCancel;
    t_buildingBean buildBean;
    t_buildingBufferBean bufferBean;
    public BuildWindow(GameObject obj, string windowName) : base(obj, windowName)
    {

    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();

        ui_CloseBtn.onClick.AddListener(OnCloseButtonClick);
        ui_DiamondBtn.onClick.AddListener(OnDiamondButtonClick);
        ui_WatchAdBtn.onClick.AddListener(OnWathcAdButtonClick);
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
       
        // Show expects at least three entries: the name, the confirm action and the cancel action,
        // in that order. A wrong type gives null through `as`, which the callbacks tolerate
        // because they are invoked with ?.
        buildName = datas[0] as string;
        onConfirm = datas[1] as System.Action;
        onCancel = datas[2] as System.Action;

        buildBean = BeanManager.Instance.GetBuildingBean(buildName);
        // The building's bufferType chooses both the buffer record loaded here and the text format
        // used in RefreshUI.
        bufferBean = BeanManager.Instance.GetBuildingBufferBean(buildBean.bufferType);

        EventDispatcher.Instance.DispatchEvent("Build_Enter");
        
        RefreshUI();
    }

    public override void Update()
    {
        base.Update();
    }

    void RefreshUI()
    {
        ui_CloseText.text = LanguageType.No_Thanks.ToLanguageValue();

        ui_ProduceText.text = LanguageType.Produce.ToLanguageValue();
        ui_DiamondBuildText.text = LanguageType.Build.ToLanguageValue();
        ui_WatchADText.text= LanguageType.Build.ToLanguageValue();


        var sprite = Resources.Load(bufferBean.iconPath, typeof(Sprite)) as Sprite;
        // Each bufferType has its own format: 1 goes through FormatKM, 2 and 5 become percentages
        // (0.25 shows "25%"), 3 is the plain value and 4 adds "/H". Any other type leaves the
        // previous text in place.
        if (buildBean.bufferType == 1) //输出金币
            ui_RewardText.text = bufferBean.value.FormatKM();
        else if (buildBean.bufferType == 2)
            ui_RewardText.text =(bufferBean.value * 100) + "%";
        else if (buildBean.bufferType == 3)
            ui_RewardText.text = bufferBean.value.ToString();
        else if (buildBean.bufferType ==4)
            ui_RewardText.text = bufferBean.value.ToString()+"/H";
        else if (buildBean.bufferType == 5)
            ui_RewardText.text = (bufferBean.value * 100) + "%";
       
        ui_DiamondText.text = buildBean.price.FormatKM();
      
        ui_RewardImg.sprite = sprite;
        ui_RewardImg.SetNativeSize();

        // The Button component itself is switched off, not just made non-interactable. With 50
        // diamonds and a price of 80 it is disabled, and the branch below greys it and gives the
        // price text a grey outline.
        ui_DiamondBtn.enabled = GameData.Instance.commonData.DiamondCount >= buildBean.price;

        if (GameData.Instance.commonData.DiamondCount >= buildBean.price)
        {
            ui_DiamondBtn.transform.ClearGrayUIAndSubImages();
            ui_DiamondText.GetComponent<UnityEngine.UI.Outline>().effectColor = new Color(199f/255f, 95 / 255f, 19f/255f);
        }
        else
        {
            ui_DiamondBtn.transform.GrayUIAndSubImages();
            ui_DiamondText.GetComponent<UnityEngine.UI.Outline>().effectColor = new Color(171f/255f, 171f / 255f, 171f/255f);
        }
    }

    void OnCloseButtonClick()
    {
        // The interstitial's completion callback is empty, so the cancel runs at once without
        // waiting for the ad to finish.
        AdTool.ShowInterAd(true, () =>
        { });
        cancelBuild();

        EventDispatcher.Instance.DispatchEvent("Build_BtnClick_NOThanks",GameData.Instance.commonData.CurCityId);
    }

    void cancelBuild()
    {
        onCancel?.Invoke();
        WindowManager.Instance.CloseWindow(name);
    }

    void confirmBuild()
    {
        // The confirm callback runs before the coin payout and before the window closes.
        onConfirm?.Invoke();
        
        
        // Only coin-type buildings pay out right away, and the value is cast to int; a value of
        // 1500.7 adds 1500 coins to the current city.
        if (buildBean.bufferType == 1) //输出金币
            GameData.Instance.curCityData.CoinCount += (int)bufferBean.value;

        WindowManager.Instance.CloseWindow(name);

    }

     void OnDiamondButtonClick()
    {
        // confirmBuild is handed over as a callback, so the build completes only if
        // DiamondPickedManager invokes it. The analytics event is sent on every click either way.
        DiamondPickedManager.Instance.UseDiamond(buildBean.price, confirmBuild);

        EventDispatcher.Instance.DispatchEvent("Build_BtnClick_GemBuild",GameData.Instance.commonData.CurCityId);
    }
    void OnWathcAdButtonClick()
    {

        EventDispatcher.Instance.DispatchEvent("Build_AD_BtnClick_GemBuild",GameData.Instance.commonData.CurCityId);
        // The event is sent before the ad is requested, and the build is confirmed only from the
        // ad's completion callback.
        AdTool.ShowVideoAd(() =>
        {
            confirmBuild();
        });
    }
}
