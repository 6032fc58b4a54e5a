/*
 * Holds one city's progress: coins, the three upgrade levels, ad timers, distance travelled and
 * the list of collected garbage. The coin count and the three levels raise change events from
 * their setters. The event fires before the backing field is written, so a handler reading the
 * property still sees the old value and gets the new one as its argument. Setting an equal value
 * raises nothing.
 */
using System;
using System.Collections.Generic;
using Data.Beans;
using Data.Containers;

public class CityData
{
    public int CityId = 1;

    private int coinCount;

    public event Action<int> onCoinCountChanged;

    public int CoinCount
    {
        get { return coinCount; }
        set
        {
            if (value != coinCount && onCoinCountChanged != null)
                onCoinCountChanged(value);

            coinCount = value;
        }
    }

    public int SuperCoin { get; set; }

    public int SpeedCoin { get; set; }
    public int TempCoin { get; set; }

    public int DoubleCoin { get; set; }

    public float DistanceTravelled;

    public float ADTempCleanerLeftTime;

    public float ADPowerCleanerLeftTime;

    public float ADSpeedingLeftTime;

    /// <summary>
    /// 预估一分钟赚取的金币数
    /// </summary>
    public float CointPM { get; set; }


    #region 升级数值

    private int earningLv = 1;

    public event Action<int> onEarningLvChanged;

    public int EarningLv
    {
        get { return earningLv; }
        set
        {
            if (earningLv != value && onEarningLvChanged != null)
                onEarningLvChanged(value);

            earningLv = value;
        }
    }

    private int speedLv = 1;

    public event Action<int> onSpeedLvChanged;

    public int SpeedLv
    {
        get { return speedLv; }
        set
        {
            if (speedLv != value && onSpeedLvChanged != null)
                onSpeedLvChanged(value);

            speedLv = value;
        }
    }

    private int cleanerLv = 1;

    public event Action<int> onCleanerLvChanged;

    public int CleanerLv
    {
        get { return cleanerLv; }
        set
        {
            if (cleanerLv != value && onCleanerLvChanged != null)
                onCleanerLvChanged(value);

            cleanerLv = value;
        }
    }

    #endregion

    public event Action<int> onGarbageCollected;

    public bool CoinRewardedAfterFinish;
    public bool GarbageDealedAfterFinish;

    /// <summary>
    /// GameData appends one entry per collected garbage and compares its Count with the city bean's
    /// garbageCount to detect completion.
    /// </summary>
    public List<GarbageData> GarbageCollected;

    /// <summary>
    /// Lets GameData raise onGarbageCollected with the new collected total; nothing happens when no
    /// handler is attached.
    /// </summary>
    public void OnGarbageCollected(int total)
    {
        if (onGarbageCollected != null)
            onGarbageCollected(total);
    }

    public int CurrentLevel;

    /// <summary>
    /// Set from the time of role level bean 1 whenever a CityData is constructed, regardless of the
    /// CurrentLevel it later holds.
    /// </summary>
    public float CurrentLevelLeftTime = GameDataManager.Instance.t_roleLevelContainer.GetBean(1).time;

    public CityData(int cityId)
    {
        this.CityId = cityId;
        GarbageCollected = new List<GarbageData>();
    }
}
