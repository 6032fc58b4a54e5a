/*
 * Shows floating coin-amount labels for pickups, at most one every 0.3 seconds. Message 10 queues
 * a count and a drop transform. Update counts down a timer; when it goes below zero it resets the
 * timer and displays the oldest entry. That label rises 150 units over 1.2 s while fading, then
 * destroys itself. Init creates the queue, so it must run before any message arrives.
 */
using AlbeRex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.cc;
using FennoDor.Window;

public class CoinPickedWindow : Window
{
    public Transform ui_CoinPickedPrefab;

    float duration = 0.3f;
    List<CoinPickedData> flyDatas;
    public CoinPickedWindow(GameObject obj, string windowName) : base(obj, windowName)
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
            case 10:
                // paras[0] must be an int count and paras[1] a Transform; a different type makes
                // the cast throw.
                int count = (int)paras[0];
                Transform dropTrans = (Transform)paras[1];
                
                addFlyDatas(count, dropTrans);
                break;
        }
    }

    void addFlyDatas(int count, Transform dropTrans)
    {
        flyDatas.Add(new CoinPickedData(count, dropTrans));
    }
    
    void showGetCoinAnim(int count , Vector3 worldPos)
    {
        Vector2 startPos = worldPos.ToUGUIPos(Camera.main, WindowManager.Instance.Canvas.GetComponent<Canvas>());
        // The end point is 150 units straight above the start, in the window's local space.
        var endPos = new Vector3(startPos.x, startPos.y + 150f, 0);
        GameObject go = GameObject.Instantiate(ui_CoinPickedPrefab.gameObject);
        go.transform.SetParent(rootObj.transform);
        go.transform.localPosition = startPos;
        go.transform.localScale = Vector3.one;
        // The label's CountDes child shows the count through FormatKM(1).
        go.transform.Find("CountDes").GetComponent<Text>().text = count.FormatKM(1);
        go.SetActive(true);

        go.RunTween(new MoveTo(1.2f, endPos, Space.Self).
            OnComplete(args => { GameObject.Destroy(go); }));
        go.RunTween(new AlphaTo(1f, 0f, true));
    }
    public override void Hide()
    {
        base.Hide();
    }

    public override void Init(string windowName)
    {
        base.Init(windowName);

        flyDatas = new List<CoinPickedData>();
    }

    public override void RemoveUIEventListener()
    {
        base.RemoveUIEventListener();
    }

    public override void Show(string layerName, params object[] datas)
    {
        base.Show(layerName, datas);

        ui_CoinPickedPrefab.gameObject.SetActive(false);
    }

    public override void Update()
    {
        base.Update();

        // Once the game is finished, pending labels are dropped every frame, so none start after
        // that point.
        if (GameCenter.Instance.IsGameFinished)
        {
            flyDatas.Clear();
        }

        // The timer only counts down until it goes below zero; on that frame it resets and shows
        // at most one entry. Ten queued pickups therefore appear roughly 0.3 s apart.
        if (duration < 0)
        {
            duration = 0.3f;
            if (flyDatas.Count > 0)
            {
                CoinPickedData curData = flyDatas[0];
                // The position is read when the label is shown, not when it was queued, so the
                // label starts wherever the transform is now.
                showGetCoinAnim(curData.coinCount, curData.dropTrans.position);
                flyDatas.RemoveAt(0);
            }
            return;
        }
        duration -= Time.deltaTime;
    }
}
