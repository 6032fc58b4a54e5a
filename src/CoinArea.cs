/*
 * Shows the city's coin count and per-minute income, and bounces the coin icon when a coin fly
 * animation ends. The count follows onCoinCountChanged, which is subscribed on Show. The rate is
 * set on Show and by the "refPECoin" event.
 */
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;
using AlbeRex;
using DG.Tweening;

public class CoinArea : Area
{
    public Text ui_CoinCountDesTxt;
    public Image ui_CoinImage;
    public Text ui_PMCoin;

    private Tweener _tweener;
    private Vector3 defaultScale;
    private int oldCoinCount;
    private System.Action<string, object[]> onRefPECoin;

    public CoinArea(GameObject obj, Window window) : base(obj, window)
    {
    }

    public override void AddUIEventListener()
    {
        base.AddUIEventListener();
        EventManager.instance.AddObserver(NotificationKey.OnGetCoinAnimationEnd, this, OnCoinFlyEnd);
    }

    public override void Destroy()
    {
        base.Destroy();
        GameData.Instance.curCityData.onCoinCountChanged -= CityData_onCoinCountChanged;
        EventManager.instance.RemoveAllObserver(this);
        EventDispatcher.Instance.RemoveListener("refPECoin", onRefPECoin);

    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Init()
    {
        base.Init();

        EventDispatcher.Instance.AddListener("refPECoin", onRefPECoin = (string evtId, object[] paras) => {

            // The event's first parameter must be a boxed int.
            refreshPMCoin((int)paras[0]);

        });
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void Show()
    {
        base.Show();
        // Captured on Show as the rest scale for the bounce; before any Show it is Vector3.zero.
        defaultScale = ui_CoinImage.transform.localScale;
        // Subscribing happens on every Show, after dropping an earlier subscription, so an extra
        // Show adds no second handler.
        GameData.Instance.curCityData.onCoinCountChanged -= CityData_onCoinCountChanged;
        GameData.Instance.curCityData.onCoinCountChanged += CityData_onCoinCountChanged;
        refreshCoin(GameData.Instance.curCityData.CoinCount);
        // The per-minute value is cast to int, which drops any fraction.
        refreshPMCoin((int)GameData.Instance.curCityData.CointPM);
    }

    private void CityData_onCoinCountChanged(int count)
    {
        refreshCoin(count);
    }

    private void refreshCoin(int count)
    {
        ui_CoinCountDesTxt.text = NumberExt.FormatKM(count,1);
    }


    private void refreshPMCoin(int count)
    {

        ui_PMCoin.text = NumberExt.FormatKM(count,1) + "/min";
    }


    public override void Update()
    {
        base.Update();
    }

    private void OnCoinFlyEnd(object obj)
    {
        // Killing the old tween and restoring the scale first keeps quick repeated triggers from
        // starting at a shrunken size.
        _tweener?.Kill();
        ui_CoinImage.transform.localScale = defaultScale;

        // From() plays from 0.9 times the rest scale back up to it over 0.5 seconds with an
        // elastic ease; SetUpdate(true) makes it ignore Time.timeScale.
        _tweener = ui_CoinImage.transform.DOScale(defaultScale * 0.9f, 0.5f).From().SetEase(Ease.OutElastic).SetUpdate(true);
    }
}
