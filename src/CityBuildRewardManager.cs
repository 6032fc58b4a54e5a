/*
 * Tracks two timed rewards. Their times are kept in GameData.Instance.commonData as strings from
 * DateTime.Now.ToString(): one for diamonds that pile up while the city window stays unopened, and
 * one for the gap that earns offline coins. Start registers the notification handlers and runs the
 * offline diamond catch-up, which then starts a repeating five-minute timer that keeps adding to
 * the same stored count. The free-diamond button is driven by messages sent to the main window,
 * and _FreeButtontimer holds the one pending delay that announces it again. Coins and diamonds
 * from fly animations are credited only when those animations report their end.
 */
using System;
using System.Collections.Generic;
using AlbeRex;
using FennoDor.FSM;
using FennoDor.TimerTween;
using FennoDor.Window;
using UnityEngine;

public class CityBuildRewardManager : Singleton<CityBuildRewardManager>
{
    /// <summary>
    /// Raised after the stored uncollected diamond count is updated and there is something to show:
    /// on a timer tick that added at least one diamond, or after the catch-up when the stored total
    /// is above zero.
    /// </summary>
    public Action OnWithoutCityWindowDiamondChange;
    /// <summary>
    /// The repeating five-minute diamond timer; BeginCountDown cancels any previous one, so only
    /// the latest is kept here.
    /// </summary>
    private Timer _timer;
    /// <summary>
    /// The single pending free-diamond delay; both scheduling methods cancel it before replacing
    /// it.
    /// </summary>
    private Timer _FreeButtontimer;
    
    public void Start()
    {
        EventManager.instance.AddObserver(NotificationKey.OnGetCoinAnimationEnd, this, OnRewardFlyAnimationEnded);
        EventManager.instance.AddObserver(NotificationKey.OnGetDiamondAnimationEnd, this, OnRewardFlyAnimationEnded);
        EventManager.instance.AddObserver(NotificationKey.OnShopItemBuyPurchesEnd, this, OnFreeButtonGetEvent);
        CalculateOffLineDiamondReward();
    }

    private void BeginCountDown()
    {
        //5分钟计数一次
        _timer?.Cancel();
        // Each tick stamps the refresh time and adds five minutes' share of the hourly building
        // output, truncated. With 120 per hour, (int)(120 * 5 / 60) = 10. With 10 per hour the
        // share is 0.83, which truncates to 0, so nothing is added and no event fires.
        _timer = TimerTween.RepeatCount(5f*60f, 1000, () =>
        {
            GameData.Instance.commonData.withOutGetCityWindowDiamondRefreshTime = DateTime.Now.ToString();
            int increaseAmount = (int) (GameData.Instance.bufferData.GetBuildBufferDiamondOutput() * 5f /
                         60);
            GameData.Instance.commonData.wihtOutGetCityWindowDiammondCount += increaseAmount;
            if (increaseAmount > 0)
            {
                OnWithoutCityWindowDiamondChange?.Invoke();
            }

            return true;
        });
        _timer.Start();
        
    }

    //5分钟计算一次没有打开城市窗口，钻石应该增长的数量
    private void CalculateOffLineDiamondReward()
    {
        // Adds the diamonds owed for the time since the stored stamp, then restamps and starts the
        // countdown. With no stamp yet it only stamps and starts counting, owing nothing.
        int diamondCount = GameData.Instance.commonData.wihtOutGetCityWindowDiammondCount;
        DateTime now = DateTime.Now;
        // lastTime is read after now, so if the stored stamp fails to parse, the gap is zero or
        // negative and the catch-up adds nothing.
        DateTime lastTime = DateTime.Now;
        if (string.IsNullOrEmpty(GameData.Instance.commonData.withOutGetCityWindowDiamondRefreshTime))
        {
            GameData.Instance.commonData.withOutGetCityWindowDiamondRefreshTime = DateTime.Now.ToString();
            BeginCountDown();
            return;
        }
        else
        {
            try
            {
                lastTime = DateTime.Parse(GameData.Instance.commonData.withOutGetCityWindowDiamondRefreshTime);
            }
            catch (Exception e)
            {
                UtilsLog.LogError("Time Error");
            }
        }
        //datetime2 - datatime1
        TimeSpan timeSpan = now - lastTime;
        if (timeSpan.TotalHours > 0)
        {
            //每小时的钻石产出
            int diamondOutputPerHour = GameData.Instance.bufferData.GetBuildBufferDiamondOutput();
            int elapsedDiamondOutput = (int) (diamondOutputPerHour * timeSpan.TotalHours);
            
            // The catch-up never exceeds one hour of output. With 120 per hour, 30 minutes adds
            // (int)(120 * 0.5) = 60, but three hours adds only 120.
            diamondCount += timeSpan.TotalHours > 1? diamondOutputPerHour:elapsedDiamondOutput;
            
        }

        GameData.Instance.commonData.wihtOutGetCityWindowDiammondCount = diamondCount;
        // Restamping here keeps the next catch-up from counting this same gap again.
        GameData.Instance.commonData.withOutGetCityWindowDiamondRefreshTime = DateTime.Now.ToString();
        // The check is on the whole stored total, so a leftover count raises the event even when
        // this gap added nothing.
        if (diamondCount > 0)
        {
            OnWithoutCityWindowDiamondChange?.Invoke();
        }

        BeginCountDown();

    }

    /// <summary>
    /// Grants offline coins for the minutes since LastGamesOnDisFocusTime and always leaves that
    /// stamp set to now. While any of the listed windows is open, or when no stamp exists yet, it
    /// only restamps, so that time never earns coins.
    /// </summary>
    public void CalculateOffLineGoldReward()
    {
        DateTime now = DateTime.Now;
        // As in the diamond catch-up, lastTime is read after now, so a stamp that fails to parse
        // leaves a zero or negative gap and no reward window opens.
        DateTime lastTime = DateTime.Now;
        if (WindowManager.Instance.IsWindowOpen(WindowNames.GarbageDealWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.GameFinishWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.SlotsWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.SettingWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.BuildWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.CityWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.OfflineRewardsWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.SkinWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.SkinCollectWindow)
            ||WindowManager.Instance.IsWindowOpen(WindowNames.SkinWindow)
            )
        {
            
            GameData.Instance.commonData.LastGamesOnDisFocusTime = DateTime.Now.ToString();
            return;
        }
        if(string.IsNullOrEmpty(GameData.Instance.commonData.LastGamesOnDisFocusTime))
        {
            GameData.Instance.commonData.LastGamesOnDisFocusTime = DateTime.Now.ToString();
            return;
        }
        else
        {
            try
            {
                lastTime = DateTime.Parse(GameData.Instance.commonData.LastGamesOnDisFocusTime);
            }
            catch (Exception e)
            {
                UtilsLog.LogError("Time Error");
            }
        }
        //datetime2 - datatime1
        TimeSpan timeSpan = now - lastTime;
        // Gaps under two minutes earn nothing, and longer ones count whole minutes capped at 60.
        // For example, 90 minutes with a per-minute reward of 5 and a building multiplier of 1.5
        // gives (int)(60 * 5 * 1.5) = 450 coins.
        if (timeSpan.TotalMinutes >= 2)
        {
            int min = (int)timeSpan.TotalMinutes;
            if (min >= 60)
            {
                min = 60;
            }
            int coin = (int)(min * BeanManager.Instance.GetOffLineCoinReward().reward * GameData.Instance.bufferData.GetBuildBufferOfflineReward());
            UnityEngine.Debug.Log(coin);
            // The coins are not credited here; the amount goes to OfflineRewardsWindow together
            // with the reward type and a completion callback.
            WindowManager.Instance.ShowWindow(WindowNames.OfflineRewardsWindow, false, WindowLayer.Hud, null, new object[]{OffLineRewardType.Offline, coin, new Action<bool>(OnAimationCompleted)});
        }

        GameData.Instance.commonData.LastGamesOnDisFocusTime = DateTime.Now.ToString();
    }

    private void OnAimationCompleted(bool isWatchAd)
    {
    }
    
    
    /// <summary>
    /// Shared handler for both the coin and the diamond fly-animation notifications. In the
    /// dictionary payload, "type" picks the target (1 adds to the current city's coins, 2 to the
    /// common diamond count) and "amount" is what is added; any other type is ignored.
    /// </summary>
    private void OnRewardFlyAnimationEnded(object obj)
    {
        if (obj == null)
        {
            return;
        }

        var data = obj as Dictionary<string, object>;

        if (data.Count >= 2)
        {
            int type = int.Parse(data["type"].ToString());
            int amount = int.Parse(data["amount"].ToString());
            if (type == 1)
            {
                GameData.Instance.curCityData.CoinCount += amount;
            }
            else if (type == 2)
            {
                GameData.Instance.commonData.DiamondCount += amount;
            }

        }
    }

    /// <summary>
    /// Tells the main window that the free-diamond button is available once a day has passed since
    /// LastGetFreeDiamondTime, or schedules that message for the time still remaining. With no
    /// recorded claim, the message goes out at once.
    /// </summary>
    public void CalculateIOSFreeDiamonds()
    {
        if (GameData.Instance.commonData.LastGetFreeDiamondTime == null)
        {
            WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, MessageType.freeDiamond);
            return;
        }

        // An unreadable claim time counts as no claim, as in the shop.
        DateTime lastTime = DateTime.MinValue;
        try
        {
            lastTime = DateTime.Parse(GameData.Instance.commonData.LastGetFreeDiamondTime);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }

        // MinValue plus one day lies far in the past, so an unreadable claim time also sends the
        // message at once.
        TimeSpan timeSpan = lastTime.AddDays(1) - DateTime.Now;
        if (timeSpan.TotalSeconds <= 0)
        {
            WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, MessageType.freeDiamond);
            return;
        }
        
        // Remaining seconds are rounded up; a claim made 23 hours ago leaves 3600 seconds.
        // Cancelling the old delay first leaves a single pending one.
        int dueTime = Mathf.CeilToInt((float)timeSpan.TotalSeconds);
        _FreeButtontimer?.Cancel();
        _FreeButtontimer = TimerTween.Delay(dueTime, () =>
        {
            WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, MessageType.freeDiamond);
        });
        _FreeButtontimer.Start();
    }
    
    /// <summary>
    /// Runs on the shop purchase notification. It tells the main window to refresh the free-diamond
    /// button, then restarts the delay for a full day, about 86400 seconds, after which the button
    /// is announced as available again.
    /// </summary>
    private void OnFreeButtonGetEvent(object obj)
    {
        WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, MessageType.updateFreeDiamond);
        TimeSpan timeSpan = DateTime.Now.AddDays(1) - DateTime.Now;
        
        int dueTime = Mathf.CeilToInt((float)timeSpan.TotalSeconds);
        _FreeButtontimer?.Cancel();
        _FreeButtontimer = TimerTween.Delay(dueTime, () =>
        {
            WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, MessageType.freeDiamond);
        });
        _FreeButtontimer.Start();
    }
}
