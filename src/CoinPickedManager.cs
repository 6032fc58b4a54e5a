/*
 * Turns each garbage-destroyed event ("300") into coins priced by weight through GameData. Those
 * coins are credited to the city, also added to the double-coin and speed tallies while those ad
 * timers run, and shown in the coin window, and they may raise a tutorial hint. A 5-second
 * repeating task turns coins gathered since its last run into a per-minute rate. UseCoin deducts a
 * price and runs a callback only when the balance covers it.
 */
using UnityEngine;
using FennoDor.Window;

public class CoinPickedManager : Singleton<CoinPickedManager>
{
    /// <summary>
    /// isInit makes the listener, the window and the repeating timer task start once.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// Coins gathered since the last 5-second tick.
    /// </summary>
    private int coinPM;

    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            Singleton<EventDispatcher>.Instance.AddListener("300", onGarbageDestroy);
            SingletonMonoBehaviour<WindowManager>.Instance.ShowWindowAsync(WindowNames.CoinPickedWindow, false, WindowLayer.Hud3D);

        // Inside the isInit guard, so only one repeating 5000 ms task is added.
        TimerSys.Instance.AddTimeTask(() =>
        {
            if (coinPM > 0)
            {
                // 12 five-second ticks make a minute, so 40 coins in a tick gives a rate of 480.
                // Ticks with no coins leave the previous rate in place.
                Singleton<GameData>.Instance.curCityData.CointPM = coinPM * 12;
                Singleton<EventDispatcher>.Instance.DispatchEvent("refPECoin", coinPM * 12);
                coinPM = 0;
            }
        }, 5000, PETimeUnit.Millisecond, 0);
        }
    }

    private void onGarbageDestroy(string evtId, object[] paras)
    {
        // paras[1] must be a boxed int weight.
        int weight = (int)paras[1];
        int worthCoin = Singleton<GameData>.Instance.GetGarbageWorthCoin(weight);
        if (Singleton<GameData>.Instance.commonData.ADCoinMultyLeftTime > 0)
        {
            Singleton<GameData>.Instance.curCityData.DoubleCoin += worthCoin;
        }

        if (Singleton<GameData>.Instance.curCityData.ADSpeedingLeftTime > 0)
        {
            Singleton<GameData>.Instance.curCityData.SpeedCoin += worthCoin;
        }
        coinPM += worthCoin;
        //弹窗新手提示
        if (Singleton<GameData>.Instance.commonData.PromptSteps == 2 && worthCoin > 0)
        {
            HintPanel.Instance.ShowPanel(500);
        }
        else if (Singleton<GameData>.Instance.commonData.PromptSteps == 5)
        {
            HintPanel.Instance.ShowHint("SpeedBtn");
        }
        else if (Singleton<GameData>.Instance.commonData.PromptSteps == 7)
        {
            HintPanel.Instance.ShowHint("CleanerBtn");
        }
        else if (Singleton<GameData>.Instance.commonData.PromptSteps == 9)
        {
            HintPanel.Instance.ShowHint("EarningBtn2");
        }

        Singleton<GameData>.Instance.curCityData.CoinCount += worthCoin;
        SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.CoinPickedWindow, 10, worthCoin, SingletonMonoBehaviour<GameCenter>.Instance.player.garbageDropTran);
    }

    /// <summary>
    /// 花费对应数量的金币
    /// </summary>
    /// <param name="count">数量</param>
    /// <param name="onUsed">用于实现"花费成功"后会的逻辑</param>
    public void UseCoin(int count, System.Action onUsed)
    {
        // A count of zero or less passes this check, but nothing is deducted and onUsed is not
        // called.
        if (Singleton<GameData>.Instance.curCityData.CoinCount < count)
        {
            SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.TipWindow, (int)MsgId.ShowTip, "You have no enough coin！！");
            return;
        }
        if (count > 0)
        {
            Singleton<GameData>.Instance.curCityData.CoinCount -= count;
            onUsed?.Invoke();
        }
    }
}
