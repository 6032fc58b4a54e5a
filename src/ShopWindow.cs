/*
 * Shop window: the constructor builds the coin and diamond header areas, and Show wires both
 * scroll lists back to this window, offsets the top area below the safe area and refreshes both
 * lists. The open animation sets Time.timeScale to 0, so every tween here uses SetUpdate(true) to
 * run on unscaled time. The close button is disabled when any item posts a buy tap and re-enabled
 * when a purchase-end notification arrives, so the window cannot close mid-purchase. Closing
 * slides the panel out and calls Hide only when that tween completes.
 */
using Data.Beans;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

public class ShopWindow : Window
{
    public Transform ui_CoinArea;
    private CoinArea coinArea;
    
    public Transform ui_DiamondArea;
    private DiamondArea diamondArea;
    
    public Button ui_CloseBtn;
    
    public ShopTopScrollView ui_ShopTopScrollView;
    public ShopBottomScrollView ui_ShopBottomScrollView;
    
    public RectTransform ui_TopArea;

    public ShopWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
        coinArea = new CoinArea(ui_CoinArea.gameObject, this);
        coinArea.Show();

        diamondArea = new DiamondArea(ui_DiamondArea.gameObject, this);
        // The add-diamond button is turned off so the header inside the shop cannot open another
        // purchase path.
        diamondArea.isShowDiamondAddBtn = false;
        diamondArea.Show();
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        ui_CloseBtn.onClick.AddListener(OnCloseButtonClick);
        
        // These are the same two notifications the shop items post and observe.
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.AddObserver(NotificationKey.OnShopItemBuyPurchesEnd, this,
            OnPurchesEnd);
        
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.AddObserver(NotificationKey.OnShopItemBuyButtonTap, this,
            OnBuyButtonTapped);
    }

    public override void Destroy()
    {
        base.Destroy();
        
        coinArea.Destroy();
        diamondArea.Destroy();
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

    public override void DoShowAniamtion()
    {
        // Pauses scaled game time while the shop is open; the item countdown relies on realtime
        // waits for this reason.
        Time.timeScale = 0;
        
        SetButtonInteractable();
        
            var rect =  rootObj.transform.Find("AniBg") as RectTransform;
            rect.anchoredPosition = Vector2.zero;
            
            // From() makes the panel start at -Screen.width and slide in to x = 0 over 0.3 s.
            rect.DOAnchorPosX(-Screen.width, 0.3f).From().SetUpdate(true).OnComplete(() =>
            {
            });
    
            var bgImg = rootObj.GetComponent<Image>();
            // The backdrop is set to 80% black, and the From fade then animates it up from alpha
            // 0.
            bgImg.color = new Color(0, 0, 0, 0.8f);
            if (bgImg == null) return;
            bgImg.DOFade(0, 0.3f).From().SetUpdate(true);
    }

    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);

        ui_ShopTopScrollView.mparent = this;
        ui_ShopBottomScrollView.mParent = this;

        // Pushes the top area down by the safe-area inset, for example 44 units lower when the
        // inset is 44.
        ui_TopArea.anchoredPosition =
            new Vector2(0, -SLPhoneManager.TopScreenSafeArea());
        
        // Both lists are refreshed on every Show, so item state such as free-claim timers is
        // recomputed each time the shop opens.
        ui_ShopBottomScrollView.RefreshUI();
        ui_ShopTopScrollView.RefreshUI();
    }

    public override void Update()
    {
        base.Update();
    }

    private void SetButtonInteractable(bool interactable = true)
    { 
        //按钮Button
        ui_CloseBtn.interactable = interactable;
      
    }
    
    /// <summary>
    /// 关闭商店
    /// </summary>
    private void OnCloseButtonClick()
    {
        var rect =  rootObj.transform.Find("AniBg") as RectTransform;

        // Slides the panel to -Screen.width; Hide runs only in OnComplete, after the slide
        // finishes.
        rect.DOAnchorPosX(-Screen.width, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            Hide();
        });
    
        var bgImg = rootObj.GetComponent<Image>();
        bgImg.color = new Color(0, 0, 0, 0.8f);
        if (bgImg == null) return;
        bgImg.DOFade(0, 0.3f);
    }
    
    private void OnPurchesEnd(object obj)
    {
        // Re-enabled whatever the result, because the payload is not inspected here.
        ui_CloseBtn.interactable = true;
    }

    /// <summary>
    /// 点击购买按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnBuyButtonTapped(object obj)
    {
        ui_CloseBtn.interactable = false;
    }
}
