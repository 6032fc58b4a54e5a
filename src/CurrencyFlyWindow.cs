/*
 * Plays a burst of 30 coin or diamond icons that fly along randomized Bezier curves to a target.
 * The FLY_START message supplies the type and start point, and optionally a callback, amount and
 * end point. Without an end point the target is the main window's coin or diamond icon. Once all
 * 30 icons of a burst have landed, the callback runs and a coin or diamond animation-end
 * notification is posted with the type and amount.
 */
using AlbeRex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FennoDor;
using FennoDor.cc;
using FennoDor.Window;

public class CurrencyFlyWindow : Window
{
    public Transform ui_DiamondPrefab;
    public Transform ui_CoinPrefab;
    /// <summary>
    /// This holds the callback from the latest FLY_START; showCurrencyFly copies it into a local,
    /// so a later message cannot replace an earlier burst's callback.
    /// </summary>
    System.Action _callBack;

    public CurrencyFlyWindow(GameObject obj, string windowName) : base(obj, windowName)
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
        switch (msgId)
        {
            case (int)WindowMessageType.CurrencyFlyWindow.FLY_START:
                int type = (int)paras[0];
                Vector3 startPos = (Vector3)paras[1];
                // If no end point is passed and the type is neither Gold nor Diamond, the icons
                // fly to zero.
                Vector3 endPos = Vector3.zero;
                // The paras layout is [0] type, [1] start, [2] callback, [3] amount, [4] end. Any
                // length above 2 means index 2 is cast to the callback, and that callback may be
                // null.
                if (paras.Length > 2)
                    _callBack = (System.Action)paras[2];
                else
                    _callBack = null;

                int amount = 0;
                if (paras.Length >= 4)
                    amount = (int)paras[3];
                if (paras.Length >= 5)
                    endPos = (Vector3)paras[4];
                else if (type == (int)CurrencyType.Gold)
                    endPos = ((MainWindow)WindowManager.Instance.GetWindow(WindowNames.MainWindow)).GetCoinIconUIRootPos();
                else if (type == (int)CurrencyType.Diamond)
                    endPos = ((MainWindow)WindowManager.Instance.GetWindow(WindowNames.MainWindow)).GetDiamondIconUIRootPos();

                showCurrencyFly(type, startPos, endPos, amount);
                break;
        }
    }

    void showCurrencyFly(int type, Vector3 startPos, Vector3 endPos, int amount = 0)
    {
        // Each burst counts its own landings and keeps its own callback.
        int callBackCount = 0;
        System.Action callBack = _callBack;
        for (int i = 0; i < 30; i++)
        {

            GameObject go = null;

            if (type == (int)CurrencyType.Gold) //显示coin
            {
                go = GameObject.Instantiate(ui_CoinPrefab.gameObject);
            }
            else if (type == (int)CurrencyType.Diamond) //显示diamond
            {
                go = GameObject.Instantiate(ui_DiamondPrefab.gameObject);
            }

            // Both coin and diamond clones go under the coin prefab's parent, so startPos and
            // endPos are taken in that parent's local space.
            go.transform.SetParent(ui_CoinPrefab.parent);
            go.transform.localScale = Vector3.one;

            int randomX = RandomExt.GenerateValue(-118, 118);
            int randomY = RandomExt.GenerateValue(-118, 118);

            // Each icon starts up to 118 units from the start point.
            Vector3 iconPos = startPos + new Vector3(randomX, randomY, 0);
            go.transform.localPosition = iconPos;
            go.SetActive(true);
            // The control point lies 100 to 200 units above the icon and up to 350 to either side,
            // so each flight bows upward before it reaches the end.
            Vector3 controlPos = iconPos + new Vector3(RandomExt.GenerateValue(-350, 350), RandomExt.GenerateValue(100, 200), 0);


            // Each flight takes 1 s with linear easing and ignores time scale, so it continues
            // even while the game is paused.
            go.RunTween(new BezierTo(1f, new Vector3[] { controlPos }, endPos, Space.Self).Easing(FennoDor.Ease.Linear).
                IgnoreTimeScale(true)
                .OnComplete(args =>
                {
                    callBackCount++;
                    // The burst's counter fires once all 30 of its icons have landed.
                    if (callBackCount % 30 == 0)
                    {
                        callBackCount = 0;
                        callBack?.Invoke();

                        if(type == (int)CurrencyType.Gold) //显示coin
                        {
                            // args[0] and args[1] are the type and amount passed after OnComplete.
                            EventManager.instance.PostNotification(NotificationKey.OnGetCoinAnimationEnd, new System.Collections.Generic.Dictionary<string, object>{ { "type", args[0] },{ "amount", args[1]} } );

                        }
                        else if (type == (int)CurrencyType.Diamond) //显示diamond
                        {
                            EventManager.instance.PostNotification(NotificationKey.OnGetDiamondAnimationEnd, new System.Collections.Generic.Dictionary<string, object>{ { "type", args[0] },{ "amount", args[1]} });
                        }
                    }
                    // Every icon destroys itself once it lands, including the one that triggered
                    // the callback.
                    GameObject.Destroy(go);
                }, type, amount)
                );

        }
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

        // Both templates are hidden so that only the clones are visible.
        ui_CoinPrefab.gameObject.SetActive(false);
        ui_DiamondPrefab.gameObject.SetActive(false);
    }

    public override void Update()
    {
        base.Update();
    }
}
