/*
 * Singleton game state that Init fills once from the archive with the common data and the current
 * city's data. Its constructor subscribes to event "300", whose handler records a garbage path and
 * its building once in the current city's collected list, and to event "310", which stores
 * distance travelled. The collected list feeds the completion checks and the collected-count
 * event. It also derives coin value and cleaner counts from the city's levels plus building
 * bonuses.
 */
using UnityEngine;

public class GameData : Singleton<GameData>
{
    public CommonData commonData;

    public CityData curCityData;

    public BufferData bufferData;

    private bool isInit = false;

    public GameData()
    {
        Singleton<EventDispatcher>.Instance.AddListener("300", onGarbageDestroy);
        Singleton<EventDispatcher>.Instance.AddListener("310", onDistanceTravelled);
    }

    void onDistanceTravelled(string evtId, params object[] paras)
    {
        // Expects paras[0] to be a boxed float; a value of another type throws on this cast.
        curCityData.DistanceTravelled = (float)paras[0];
    }

    void onGarbageDestroy(string evtId, params object[] paras)
    {
        var path = paras[0] as string;
        var belongName = paras[2] as string;

        // A path already in the list is logged and ignored, so the collected count only grows with
        // distinct paths.
        if (this.CheckCollectedGarbageContained(path))
        {
            Debug.LogError("error!!!duplicate:" + path);
            return;
        }

        this.addGarbage(path, belongName);
    }

    void addGarbage(string path, string belongName)
    {
        curCityData.GarbageCollected.Add(new GarbageData(path, belongName));
        curCityData.OnGarbageCollected(curCityData.GarbageCollected.Count);
    }

    /// <summary>
    /// Only the first call loads; later calls keep the existing objects. The event handlers use
    /// curCityData, so Init has to run before those events arrive.
    /// </summary>
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            commonData = Singleton<Archive>.Instance.GetCommonData();
            curCityData = Singleton<Archive>.Instance.GetCityData(commonData.CurCityId);
            bufferData = new BufferData();
        }
    }

    public int GetGarbageWorthCoin(int weight)
    {
        int coinBase = Singleton<BeanManager>.Instance.GetEarnLevelBean(Singleton<GameData>.Instance.curCityData.EarningLv).coinBase;
        if (coinBase >= 200)
        {
            // Bases of 200 and above are reduced by 90. For example, base 250 with weight 3 and ad
            // doubling active gives (250 - 90) * 3 * 2 = 960 coins, or 96000 when
            // Launcher.isSpeedUp is set.
            coinBase = coinBase - 100 + 10;
        }
        var ret = (int)(coinBase * weight * BufferData.GetADBufferMultyCoin());
        if (Launcher.isSpeedUp)
            return ret * 100;
        return ret;
    }

    public int GetNormalCleanerCountFromArchive(int cityId)
    {
        return Singleton<Archive>.Instance.GetCityData(cityId).CleanerLv + BufferData.GetBuildBufferAddNormalCleaner();
    }

    public int GetCurrentCityNormalCleanerCount()
    {
        return Singleton<GameData>.Instance.curCityData.CleanerLv + BufferData.GetBuildBufferAddNormalCleaner();
    }

    public int GetMaxCleanerCount(int cityId)
    {
        return Singleton<BeanManager>.Instance.GetCityBean(cityId).CleanerMaxLv + BufferData.GetBuildBufferAddNormalCleaner();
    }

    public bool IsCurCityGarbageAllCollected()
    {
        if (SingletonMonoBehaviour<GameCenter>.Instance.IsGameFinished)
        {
            return true;
        }

        // Once the collected count equals the city's garbage count, every call that sees it
        // dispatches event "500" again, unless the game is already flagged finished.
        if (this.curCityData.GarbageCollected.Count == Singleton<BeanManager>.Instance.GetCityBean(this.curCityData.CityId).garbageCount)
        {
            Debug.LogError("this.curCityData.GarbageCollected.Count:" + this.curCityData.GarbageCollected.Count);
            Singleton<EventDispatcher>.Instance.DispatchEvent("500");
            return true;
        }

        return false;
    }

    public bool IsCurCitySpecificBelongGarbageAllClollected(string belongName)
    {
        var buildingBean = Singleton<BeanManager>.Instance.GetBuildingBean(belongName);
        var curBelongGarbageCount = 0;
        for (int i = 0; i < this.curCityData.GarbageCollected.Count; i++)
        {
            if (curCityData.GarbageCollected[i].belongName == belongName)
                curBelongGarbageCount++;
        }

        // Counts the collected entries for one building and compares that count with the building
        // bean's garbageCount.
        return curBelongGarbageCount == buildingBean.garbageCount;
    }

    public bool CheckCollectedGarbageContained(string path)
    {
        for (int i = 0; i < this.curCityData.GarbageCollected.Count; i++)
        {
            if (curCityData.GarbageCollected[i].path == path)
                return true;
        }

        return false;
    }
}
