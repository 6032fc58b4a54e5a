/*
 * Popup that shows a newly collected skin. Show passes exactly four values: a RewardItemType, a
 * sprite name, a SlotsPanl.slotData and a callback. The collect button just hides the window. Hide
 * calls the stored callback with the stored slotData, so the caller is told when the popup closes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

public class SkinCollectWindow : Window
{
    public Image ui_SkinImg;
    public Button ui_CollectBtn; 
    public Text ui_TitleText;
    public Text ui_CollectText;
    
    /// <summary>
    /// Holds the callback taken from Show's fourth value; null until RefreshUI has accepted valid
    /// data.
    /// </summary>
    private Action<SlotsPanl.slotData> _CloseCallBack;
    private SlotsPanl.slotData _slotData;
    public SkinCollectWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
        
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_CollectBtn.onClick.AddListener(OnCollectedButtonEvent);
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
        // The callback runs after the base hide, and the null check covers a hide before any valid
        // Show.
        _CloseCallBack?.Invoke(_slotData);
         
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
        RefreshUI(datas);
    }

    public override void Update()
    {
        base.Update();
    }

    private void RefreshUI(object[] datas)
    {
        // Any other count logs an error and leaves the previous image, texts and callback in
        // place.
        if (datas.Length != 4)
        {
            UtilsLog.LogError("Error With Datas");
            return;
        }

        var type = (RewardItemType)datas[0];
        var spriteName = datas[1].ToString();
        _slotData = (SlotsPanl.slotData)datas[2];
        _CloseCallBack = (Action<SlotsPanl.slotData>) datas[3];

        Sprite sprite = null;
        // Scale factor applied after SetNativeSize; car skins are drawn at twice their native
        // size, man skins at 1.
        var size = 1;
        switch (type)
        {
            // Man skins come from "UI/SkinCollection/", both car types from "UI/Skin/"; any other
            // reward type leaves the sprite null.
            case RewardItemType.ManSkin:
                sprite = Resources.Load<Sprite>("UI/SkinCollection/" + spriteName);
                break;
            case RewardItemType.CarSkin1:
                sprite = Resources.Load<Sprite>("UI/Skin/" + spriteName);
                size = 2;
                break;
            case RewardItemType.CarSkin2:
                sprite = Resources.Load<Sprite>("UI/Skin/" + spriteName);
                size = 2;
                break;
        }

        ui_SkinImg.sprite = sprite;
        ui_SkinImg.SetNativeSize();
        ui_SkinImg.rectTransform.localScale=Vector3.one * size;
          
        
        // Both labels are localized again on every Show.
        ui_TitleText.text = LanguageType.CONGRATULATIONS.ToLanguageValue();
        ui_CollectText.text = LanguageType.COLLECT.ToLanguageValue();
    }

    /// <summary>
    /// 收藏按钮事件
    /// </summary>
    private void OnCollectedButtonEvent()
    {
        Hide();
    }
}
