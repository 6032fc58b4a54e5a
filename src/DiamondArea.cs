/*
 * Shows the diamond count, which is kept current through onDiamondCountChanged subscribed on Show.
 * It also bounces the diamond icon when a diamond fly animation ends, and its add button opens the
 * shop window.
 */
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;
using DG.Tweening;
using AlbeRex;

public class DiamondArea : Area
{
    public Text ui_DiamondCountDesTxt;
    public Button ui_DiamondAddBtn;
    public Image ui_DiamondImage;
    //判断是否显示钻石加减号按钮
    public bool isShowDiamondAddBtn = true;
    private Tweener _tweener;
    private Vector3 defaultScale;
    public DiamondArea(GameObject obj, Window window) : base(obj, window)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_DiamondAddBtn.onClick.AddListener(onDiamondAddBtnClicked);
        EventManager.instance.AddObserver(NotificationKey.OnGetDiamondAnimationEnd, this, OnDiamondFlyEnd);
    }

    private void onDiamondAddBtnClicked()
    {
        // Reports the shop click with the current city id before opening the shop.
        EventDispatcher.Instance.DispatchEvent("Main_BtnClick_Shop", GameData.Instance.commonData.CurCityId);
        WindowManager.Instance.ShowWindow(WindowNames.ShopWindow,false,WindowLayer.Hud);
    }

    public override void Destroy()
    {
        base.Destroy();
        GameData.Instance.commonData.onDiamondCountChanged -= CommonData_onDiamondCountChanged;
        // Drops every EventManager observer registered with this area as owner, including the
        // fly-end handler.
        EventManager.instance.RemoveAllObserver(this);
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
        ui_DiamondAddBtn.onClick.RemoveAllListeners();
    }

    public override void Show()
    {
        base.Show();
        refreshDiamond(GameData.Instance.commonData.DiamondCount);
        // Rest scale for the bounce; before any Show it is Vector3.zero.
        defaultScale = ui_DiamondImage.transform.localScale;
        // Removing the handler before adding it keeps repeated Shows from stacking handlers.
        GameData.Instance.commonData.onDiamondCountChanged -= CommonData_onDiamondCountChanged;
        GameData.Instance.commonData.onDiamondCountChanged += CommonData_onDiamondCountChanged;
        ui_DiamondAddBtn.gameObject.SetActive(true);
        
        if (!isShowDiamondAddBtn)
        {
            ui_DiamondAddBtn.gameObject.SetActive(false);
            
        }
        ui_DiamondAddBtn.gameObject.SetActive(false);
    }

  

    private void CommonData_onDiamondCountChanged(int newCount)
    {
        refreshDiamond(newCount);

    }

    private void refreshDiamond(int count)
    {
        ui_DiamondCountDesTxt.text = NumberExt.FormatKM(count,1);
    }

    public override void Update()
    {
        base.Update();
    }

    private void OnDiamondFlyEnd(object obj)
    {
        // Same bounce as the coin icon: the old tween is killed and the scale reset, then the icon
        // plays from 0.9 times to full size over 0.5 seconds, ignoring Time.timeScale.
        _tweener?.Kill();
        ui_DiamondImage.transform.localScale = defaultScale;

        _tweener = ui_DiamondImage.transform.DOScale(defaultScale * 0.9f, 0.5f).From().SetEase(Ease.OutElastic).SetUpdate(true);
    }
    
}
