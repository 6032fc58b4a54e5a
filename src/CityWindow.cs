/*
 * Lists the cities and offers a pending diamond reward. Show refreshes the city scroll view and
 * captures the uncollected diamond count in CurrentDiamond. The reward button can be pressed only
 * when that count is above zero. Collecting subtracts the captured amount, reports it and asks
 * CurrencyFlyWindow to fly diamonds from the amount label. It then notifies CityBuildRewardManager
 * and closes the window.
 */
using AlbeRex;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

public class CityWindow : Window
{
    public Button ui_CloseBtn;
    public Button ui_GetReardBtn;
    public CityScrollView ui_ScrollView;

    public Text ui_DiamondAmount;
    public Text ui_TitleText;
    public Text ui_GetRewardText;
    
    /// <summary>
    /// This is a snapshot taken in RefreshUI. Collecting subtracts this snapshot rather than
    /// zeroing the stored count, so diamonds added after the window opened remain pending.
    /// </summary>
    int CurrentDiamond;
    public CityWindow(GameObject obj, string windowName) : base(obj, windowName)
    {

    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_CloseBtn.onClick.AddListener(OnCloseButtonClick);
        ui_GetReardBtn.onClick.AddListener(OnGetRewadButtonEvent);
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

        RefreshUI();
    }

    public override void Update()
    {
        base.Update();
    }

    void RefreshUI()
    {
        ui_ScrollView.RefreshUI();
        CurrentDiamond = GameData.Instance.commonData.wihtOutGetCityWindowDiammondCount;
        ui_DiamondAmount.text = CurrentDiamond.FormatKM();
        ui_GetReardBtn.interactable = CurrentDiamond > 0;
        ui_TitleText.text = LanguageType.Citys.ToLanguageValue();
        ui_GetRewardText.text = LanguageType.GET_REWARDS.ToLanguageValue();
    }

    void OnCloseButtonClick()
    {
        EventDispatcher.Instance.DispatchEvent("City_BtnClick_Close");
        WindowManager.Instance.CloseWindow(name);
    }

    void OnGetRewadButtonEvent()
    {
        GameData.Instance.commonData.wihtOutGetCityWindowDiammondCount -= CurrentDiamond;
        EventDispatcher.Instance.DispatchEvent("City_BtnClick_GetRewards",CurrentDiamond);
        // Arguments, in order: currency type, start point in this window's local space, a null
        // callback and the amount. Because no end point is given, CurrencyFlyWindow flies the
        // diamonds to the main window's diamond icon.
        WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Diamond, rootObj.transform.InverseTransformPoint(ui_DiamondAmount.transform.position), null, CurrentDiamond);
        CityBuildRewardManager.Instance.OnWithoutCityWindowDiamondChange?.Invoke();
        WindowManager.Instance.CloseWindow(name);

    }
}
