/*
 * Declares several plain data classes alongside a manager that may pop up a diamond when a cleaner
 * reaches garbage. Each "400" event that passes a RandomExt.Ratio(0.2f) roll sends the garbage
 * position to the diamond window, up to 10 times per 60-second window. Update resets that window.
 * UseDiamond mirrors CoinPickedManager.UseCoin, but against commonData.DiamondCount.
 */
using UnityEngine;
using FennoDor.Window;

public class TestStruct
{
    public int Ele1;

    public string Ele2;
}

public class SmallLevelItem
{
    /// <summary>
    /// 小关卡名称
    /// </summary>
    public string name;

    /// <summary>
    /// 循环次数
    /// </summary>
    public int loopCount;

    /// <summary>
    /// 判胜规则
    /// </summary>
    public int passRule;
}

public class t_PropBuff
{
    public int type;

    public int type1;

    public int target;

    public int value;

    public float time;

    public System.Collections.Generic.List<int> para;
}

public class PropValue
{
    public System.Collections.Generic.List<int> ids;

    public System.Collections.Generic.List<string> count;

    public System.Collections.Generic.List<string> value;
}

public class DiamondPickedManager : SingletonMonoBehaviour<DiamondPickedManager>
{
    /// <summary>
    /// Pop-ups sent in the current window, capped at 10.
    /// </summary>
    private int diamondGot;

    /// <summary>
    /// Seconds left in the current 60-second window.
    /// </summary>
    private float pickUpDiamondLeftTime = 60f;

    private bool isInit;

    public void Init()
    {
        if (!isInit)
        {
            Singleton<EventDispatcher>.Instance.AddListener("400", onCleanerArriveAtGarbage);
            SingletonMonoBehaviour<WindowManager>.Instance.ShowWindow(WindowNames.DiamondPickedWindow, false, WindowLayer.Hud3D);
            isInit = true;
        }
    }
    private void onCleanerArriveAtGarbage(string evtId, object[] paras)
    {
        if (diamondGot < 10 && RandomExt.Ratio(0.2f))
        {
            diamondGot++;
            // paras[0] must be a boxed Vector3. Nothing is added to DiamondCount here; only the
            // window gets the position.
            Vector3 garbagePos = (Vector3)paras[0];
            SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.DiamondPickedWindow, 10, garbagePos);
        }
    }

    void Update()
    {
        // Checked before the decrement, so the reset happens on the frame after the time reaches
        // zero.
        if (pickUpDiamondLeftTime <= 0)
        {
            pickUpDiamondLeftTime = 60f;
            diamondGot = 0;
        }

        pickUpDiamondLeftTime -= Time.deltaTime;
    }

    /// <summary>
    /// 花费对应数量的钻石
    /// </summary>
    /// <param name="count">数量</param>
    /// <param name="onUsed">用于实现"花费成功"后会的逻辑</param>
    public void UseDiamond(int count, System.Action onUsed)
    {
        if (Singleton<GameData>.Instance.commonData.DiamondCount < count)
        {
            SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "You have no enough diamond！！");
            return;
        }
        // As in UseCoin, a count of zero or less deducts nothing and skips onUsed.
        if (count > 0)
        {
            Singleton<GameData>.Instance.commonData.DiamondCount -= count;
            onUsed?.Invoke();
        }
    }
}
