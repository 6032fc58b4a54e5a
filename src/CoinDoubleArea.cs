/*
 * Holds a button reference for the coin-double area; every lifecycle override only calls the Area
 * base, so it adds no behaviour of its own and never touches the button.
 */
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;
public class CoinDoubleArea : Area
{
    public Button ui_CoinDoubleBtn;
    public CoinDoubleArea(GameObject obj, Window window) : base(obj, window)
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
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Update()
    {
        base.Update();
    }
}
