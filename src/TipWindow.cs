/*
 * Shows short toast messages. A ShowTip message queues a string. Update pops one every half second
 * of unscaled time, clones the hidden tip prefab, floats it from y -100 to 100 over 1.2 s while
 * fading it, then destroys it. A tip equal to the last queued one is dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using FennoDor;
using FennoDor.cc;

public class TipWindow : FennoDor.Window.Window
{
    public Transform ui_TipPrefab;
    /// <summary>
    /// Seconds until the next tip may show; it starts at 0, so the first pop happens on the second
    /// Update, once the subtraction has taken it below zero.
    /// </summary>
    private float duration;
    public TipWindow(UnityEngine.GameObject obj, string windowName) : base(obj, windowName)
    { }

    private List<string> tips = new List<string>();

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
        if(msgId == (int)MsgId.ShowTip)
        {
            addTip(paras[0] as string);
        }
    }

    /// <summary>
    /// Compares only with the newest queued tip, so a repeat is kept when another tip sits between
    /// them, and tips already shown are not remembered.
    /// </summary>
    private void addTip(string tip)
    {
        if(tips.Count > 0)
        {
            if (tips[tips.Count - 1] != tip)
            {
                tips.Add(tip);
            }
            else
            {
                return;
            }
        }
        else
        {
            tips.Add(tip);
        }
    }

    /// <summary>
    /// Takes the oldest tip, so tips show in arrival order, one per call.
    /// </summary>
    private void showTip()
    {
        if(tips.Count > 0)
        {
            string tip = tips[0];
            tips.RemoveAt(0);
            GameObject tipObj = GameObject.Instantiate(ui_TipPrefab.gameObject);
            tipObj.transform.parent = ui_TipPrefab.parent;
            tipObj.transform.localPosition = new Vector3(0, -100, 0);
            tipObj.transform.localScale = Vector3.one;
            tipObj.transform.Find("Image/Text").GetComponent<UnityEngine.UI.Text>().text = tip;
            tipObj.SetActive(true);
            tipObj.RunTween(new MoveTo(1.2f, new Vector3(0, 100, 0), Space.Self).OnComplete(a =>
            {
                Object.Destroy(tipObj);
            }).IgnoreTimeScale());
            tipObj.RunTween(new AlphaTo(1, 0, true).IgnoreTimeScale());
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

        ui_TipPrefab.gameObject.SetActive(false);
    }

    public override void Update()
    {
        base.Update();

        if(duration < 0)
        {
            duration = 0.5f;
            showTip();
        }
        duration -= Time.unscaledDeltaTime;
    }
}
