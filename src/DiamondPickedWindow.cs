/*
 * Flies a single diamond icon from a world-space pickup point to the main window's diamond icon.
 * The constructor hides the template and stores the target with z set to zero, so MainWindow must
 * already exist when this window is built. Message 10 carries a world position, which is converted
 * to UI space. The icon is parented under MainWindow's diamond fly area and travels a 1.4 s
 * OutCubic Bezier. On arrival it posts the diamond animation-end notification with amount 1 and is
 * destroyed.
 */
using AlbeRex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.cc;
using FennoDor.Window;

public class DiamondPickedWindow : Window
{

    public Transform ui_DiamondPickedPrefab;

    Vector3 targetPos;
    Vector3 startPos;

    float duration = 1.4f;
    public DiamondPickedWindow(GameObject obj, string windowName) : base(obj, windowName)
    {
        ui_DiamondPickedPrefab.gameObject.SetActive(false);

        // The target is read only once here, so later moves of the main window's icon are not
        // followed.
        targetPos = (WindowManager.Instance.GetWindow(WindowNames.MainWindow) as MainWindow).GetDiamondIconUIRootPos().ZeroZAxis();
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
            case 10:
                // paras[0] must be a Vector3 world position; any other type makes the unboxing
                // cast throw.
                Vector3 worldPos = (Vector3)paras[0];
                startPos = worldPos.ToUGUIPos(Camera.main, WindowManager.Instance.Canvas.GetComponent<Canvas>());
                showPickupDiamondEff(startPos);
                break;
        }
    }

    void showPickupDiamondEff(Vector3 startPos)
    {
        this.startPos = startPos;
        GameObject go = GameObject.Instantiate(ui_DiamondPickedPrefab.gameObject);

        // The control point is offset up to 100 sideways and from 50 below to 300 above the start,
        // so most arcs rise first.
        Vector3 controlPos = this.startPos + new Vector3(RandomExt.GenerateValue(-100, 100), RandomExt.GenerateValue(-50, 300), 0);

        go.transform.SetParent((WindowManager.Instance.GetWindow(WindowNames.MainWindow) as MainWindow).ui_DiamondFlyArea);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = startPos;
        go.SetActive(true);

        // Duration, easing and unscaled time are fixed here, so every pickup takes 1.4 s even
        // while the game is paused.
        go.RunTween(new BezierTo(duration, new Vector3[] { controlPos }, targetPos, Space.Self).Easing(FennoDor.Ease.OutCubic).IgnoreTimeScale(true)
            .OnComplete(args => {
                // args[0] and args[1] are the values passed after OnComplete: the Diamond type and
                // an amount of 1.
                EventManager.instance.PostNotification(NotificationKey.OnGetDiamondAnimationEnd, new System.Collections.Generic.Dictionary<string, object>{ { "type", args[0] },{ "amount", args[1]} });
                GameObject.Destroy(go); 


            }
            , (int)CurrencyType.Diamond, 1
            ));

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
