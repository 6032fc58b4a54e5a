/*
 * Looks up rows in the config tables held by GameDataManager, logging an error when a row is
 * missing and in most cases returning null. Several lookups filter tables against player state in
 * GameData: the winnable slot rewards, the locked cleaners and the smallest fragment cost all
 * depend on CharacterUnlockInfo, which is keyed by icon name. Level-based lookups use the current
 * city's cleaner, speed and earning levels summed, minus two. GetStringByLanguage picks the EN or
 * CN column according to AppManager's language setting.
 */
using System;
using System.Collections.Generic;
using Data.Beans;
using Data.Containers;
using UnityEngine;
using FennoDor;

public class BeanManager : Singleton<BeanManager>
{
    /// <summary>
    /// Scans linearly for the first row that matches both cityId and level. With no match it logs
    /// and returns null.
    /// </summary>
    public t_cityLevelBean GetCityLevelBean(int cityId, int lv)
    {
        t_cityLevelBean bean = null;
        List<t_cityLevelBean> t_cityLevelBeans = GameDataManager.Instance.t_cityLevelContainer.getList();
        for (int i = 0; i < t_cityLevelBeans.Count; i++)
        {
            if (t_cityLevelBeans[i].cityId == cityId && t_cityLevelBeans[i].level == lv)
            {
                bean = t_cityLevelBeans[i];
                return bean;
            }
        }
        
        Debug.LogError(string.Format("error, can not find cityLevelBean with cityId:{0},lv:{1}",cityId,lv));
        return bean;
    }
    public t_cityBean GetCityBean(int cityId)
    {
        // This is a keyed lookup. A missing row is logged but null is still returned, so callers
        // must check for it, as CurrentCityIsNight does.
        t_cityBean bean = GameDataManager.Instance.t_cityContainer.GetBean(cityId);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find cityBean with cityId:{0} ", cityId));
        }
        return bean;
    }

    public List<t_cityBean> GetAllCityBean()
    {
        // A null list is replaced with an empty one after logging, so this method never returns
        // null.
        List<t_cityBean> beans = GameDataManager.Instance.t_cityContainer.getList();
        if (beans==null)
        {
            beans = new List<t_cityBean>();
            Debug.LogError("Error, can not find All CityBean");
        }
        
        return beans;
    }
    public t_cleanerBean GetCleanerBean(int id)
    {
        t_cleanerBean bean  = GameDataManager.Instance.t_cleanerContainer.GetBean(id);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find cleanerBean with id:{0} ",id));
        }
        return bean;
    }

    public t_garbageBean GetGarbageBean(string name)
    {
        t_garbageBean bean = null;
        List<t_garbageBean> t_garbageBeans = GameDataManager.Instance.t_garbageContainer.getList();
        // The match uses string equality and is case-sensitive; the first matching row wins.
        for (int i = 0; i < t_garbageBeans.Count; i++)
        {
            if (t_garbageBeans[i].name == name)
            {
                bean = t_garbageBeans[i];
                return bean;
            }
        }
        Debug.LogError("error, can not find garbageBean with name:"+name+" ");
        return bean;
    }

    public t_earnLevelBean GetEarnLevelBean(int lv)
    {
        // Keyed by level. A missing level is logged and null is returned; GetSpeedBean below
        // behaves the same way.
        t_earnLevelBean bean = GameDataManager.Instance.t_earnLevelContainer.GetBean(lv);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find earnLevelBean with lv:{0} ",lv));
        }

        return bean;
    }

    public t_speedBean GetSpeedBean(int lv)
    {
        t_speedBean bean = GameDataManager.Instance.t_speedContainer.GetBean(lv);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find speedBean with lv:{0} ",lv));
        }

        return bean;
    }

    public t_carBean GetCarBean(int id)
    {
        t_carBean bean = GameDataManager.Instance.t_carContainer.GetBean(id);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find carBean with id:{0} ",id));
        }
        return bean;
    }

    /// <summary>
    /// Builds the list of slot rewards the player can still win.
    /// </summary>
    public List<t_slotsBean> GetSlotsBeans()
    {
        List<t_slotsBean> beanList = GameDataManager.Instance.t_slotsContainer.getList();
        List<t_slotsBean> winnableBeans = new List<t_slotsBean>();
        // If nothing is unlocked yet, the whole table is returned unfiltered, including car and
        // skin rows.
        if (Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.Count==0)
        {
            return beanList;
        }

        foreach (var bean in beanList)
        {
            // Car and car-skin rows are skipped when the car named by the row's value already has
            // its icon in CharacterUnlockInfo.
            if (bean.type==(int) RewardItemType.Car || bean.type==(int) RewardItemType.CarSkin)
            {
                // value must be the id of an existing car row, because GetCarBean returns null for
                // an unknown id.
                string carIcon = GetCarBean((int)bean.value).icon;
                if (Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(carIcon))
                {
                    continue;
                }
            }
            // Man-skin rows are skipped once no normal cleaner is still locked.
            // GetLockedCleanerBeans is evaluated again for every row that reaches this check.
            if (GetLockedCleanerBeans().Count==0 && bean.type==(int) RewardItemType.ManSkin)
            {
                continue;
            }
            winnableBeans.Add(bean);
        }

        return winnableBeans;
    }

    public List<t_cleanerBean> GetNormalCleanerBeans()
    {
        List<t_cleanerBean> beanList = GameDataManager.Instance.t_cleanerContainer.getList();
        List<t_cleanerBean> normalBeans = new List<t_cleanerBean>();
        foreach (var bean in beanList)
        {
            // Normal cleaners are the rows with t_id below 200, kept in container order.
            if (bean.t_id < 200)
            {
                normalBeans.Add(bean);
            }
        }
        return normalBeans;
    }

    public List<t_cleanerBean> GetLockedCleanerBeans()
    {
        var leftItemList = GetNormalCleanerBeans();
        var lockedBeans = new List<t_cleanerBean>();
        // The first normal cleaner is removed before any check, so it is never reported as locked.
        // If there are no normal cleaners at all, RemoveAt throws.
        leftItemList.RemoveAt(0);
        // With no unlock records at all, every remaining normal cleaner counts as locked.
        if (Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.Count==0)
        {
            return leftItemList;
        }
        
        foreach (var bean in leftItemList)
        {
            if (!Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(bean.icon))
            {
                lockedBeans.Add(bean);
            }
        }

        return lockedBeans;
    }

    /// <summary>
    /// Returns the first ManSkin slot row. If there is none, it falls back to the first row of the
    /// table, and only an empty table gives null with an error.
    /// </summary>
    public t_slotsBean GetSlotsSkinItem()
    {
        List<t_slotsBean> beanList = GameDataManager.Instance.t_slotsContainer.getList();
        foreach (var bean in beanList)
        {
            if (bean.type==(int)RewardItemType.ManSkin)
            {
                return bean;
            }
            
        }

        if (beanList.Count == 0)
        {
            UtilsLog.LogError($"Error can not Get Slots Type {RewardItemType.ManSkin}");
            return null;
        }
        
        return beanList[0];
    }

    public t_levelupBean GetLevelupBean(int id)
    {
        t_levelupBean bean = GameDataManager.Instance.t_levelupContainer.GetBean(id);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find LevelUpBean with id:{0} ",id));
        }
        return bean;
    }

    public t_levelupBean GetCurrentLimitRewardBean()
    {
        // The levels are summed minus two. Example: cleaner 3, speed 2 and earning 4 give id 7,
        // and all three at 1 give id 1.
        return GetLevelupBean(Singleton<GameData>.Instance.curCityData.CleanerLv +
                              Singleton<GameData>.Instance.curCityData.SpeedLv +
                              Singleton<GameData>.Instance.curCityData.EarningLv-2);
    }

    public t_buildingBufferBean GetBuildingBufferBean(int bufferId)
    {
        t_buildingBufferBean bean = GameDataManager.Instance.t_buildingBufferContainer.GetBean(bufferId);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find t_buildingBufferBean with id:{0} ",bufferId));
        }
        return bean;
    }

    public t_adBufferBean GetAdBufferBean(int id)
    {
        t_adBufferBean bean = GameDataManager.Instance.t_adBufferContainer.GetBean(id);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find t_adBufferBean with id:{0} ",id));
        }
        return bean;
    }

    public t_buildingBean GetBuildingBean(string buildName)
    {
        t_buildingBean bean = null;
        List<t_buildingBean> t_buildingBeans = GameDataManager.Instance.t_buildingContainer.getList();
        // Unlike GetGarbageBean, this breaks out of the scan and logs after the loop; the result
        // is still the first match or null.
        for (int i = 0; i < t_buildingBeans.Count; i++)
        {
            if (t_buildingBeans[i].name == buildName)
            {
                bean = t_buildingBeans[i];
                break;
            }
        }

        if (bean==null)
        {
            Debug.LogError("error, can not find t_buildingBean with name:"+buildName+" ");
        }
        return bean;
    }

    public t_roleLevelBean GetNextLevelBean(int next_id)
    {
        t_roleLevelBean bean = GameDataManager.Instance.t_roleLevelContainer.GetBean(next_id);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find t_roleLevelBean with id:{0} ",next_id));
        }
        return bean;
    }
    
    public t_roleLevelBean GetCurrentNextLevelBean()
    {
        // Fetches the row for the next level. For example, CurrentLevel 4 reads row 5; past the
        // last row it logs and returns null.
        return GetNextLevelBean(Singleton<GameData>.Instance.curCityData.CurrentLevel + 1);
    }

    /// <summary>
    /// Returns the smallest fragment cost among locked cars that need fragments and locked normal
    /// cleaners, or 0 when nothing is locked. Example: a locked car at 30 and a locked cleaner at
    /// 20 give 20.
    /// </summary>
    public int GetUnlockCarAndCharactorMinPieces()
    {
        // Starting at Int32.MaxValue means the first candidate always replaces the seed.
        int pieces = Int32.MaxValue;
        List<t_carBean> beans = GameDataManager.Instance.t_carContainer.getList();
        List<t_carBean> lockedCarBeans = new List<t_carBean>();
        foreach (var bean in beans)
        {
            if (!Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(bean.icon) && bean.fragments>0)
            {
                lockedCarBeans.Add(bean);
            }
        }
        List<t_cleanerBean> noUnLockBeans = GetLockedCleanerBeans();
        if (lockedCarBeans.Count==0 && noUnLockBeans.Count==0)
        {
            return 0;
        }
        foreach (var carBean in lockedCarBeans)
        {
            if (carBean.fragments < pieces)
            {
                pieces = carBean.fragments;
            }
        }

        // Cleaner costs are not filtered by fragments > 0, so a locked cleaner costing 0 makes the
        // result 0.
        foreach (var noUnLockBean in noUnLockBeans)
        {
            if (noUnLockBean.fragments<pieces)
            {
                pieces = noUnLockBean.fragments;
            }
        }
        
        return pieces;
    }

    /// <summary>
    /// Returns the text column that matches AppManager.Instance.LanguageType, either EN or CN.
    /// </summary>
    public string GetStringByLanguage(int id)
    {
        t_languageBean bean = GameDataManager.Instance.t_languageContainer.GetBean(id);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find t_languageBean with id:{0} ",id));
        }
        else
        {
            if (AppManager.Instance.LanguageType == "EN")
            {
                return bean.EN;
            }
            else if (AppManager.Instance.LanguageType == "CN")
            {
                return bean.CN;
            }
            else
            {
                Debug.LogError("error languageType:"+AppManager.Instance.LanguageType);
            }
        }

        // An unknown id logs and gives an empty string. An unrecognised language logs and falls
        // back to the EN text.
        return bean != null ? bean.EN : string.Empty;
    }

    public t_idleBean GetOffLineCoinReward()
    {
        // Uses the same key as GetCurrentLimitRewardBean, the three levels summed minus two, so
        // with all three at 1 it reads row 1.
        int lv= Singleton<GameData>.Instance.curCityData.CleanerLv +
                Singleton<GameData>.Instance.curCityData.SpeedLv +
                Singleton<GameData>.Instance.curCityData.EarningLv-2;
        t_idleBean bean = GameDataManager.Instance.t_idleContainer.GetBean(lv);
        if (bean==null)
        {
            Debug.LogError(string.Format("error, can not find t_idleBean with id:{0} ",lv));
        }
        return bean;
    }

    public bool CurrentCityIsNight()
    {
        t_cityBean cityBean = GetCityBean(Singleton<GameData>.Instance.commonData.CurCityId);
        if (cityBean == null)
        {
            return false;
        }

        // A missing city counts as day; only IsNight equal to 1 means night.
        return cityBean.IsNight == 1;
    }

    public List<t_shopBean> GetBuyOnceShopItemBeans()
    {
        List<t_shopBean> beans = GameDataManager.Instance.t_shopContainer.getList();
        if (beans==null)
        {
            return new List<t_shopBean>();
        }

        List<t_shopBean> beanList = new List<t_shopBean>();
        foreach (var bean in beans)
        {
            // Shop rows are split by type: below 3 are buy-once items and 3 or above are diamond
            // items, so the two lists together cover every row. A null table gives an empty list
            // without logging.
            if (bean.type<3)
            {
                beanList.Add(bean);
            }
        }

        return beanList;
    }
    public List<t_shopBean> GetDiamondShopBeans()
    {
        List<t_shopBean> beans = GameDataManager.Instance.t_shopContainer.getList();
        if (beans==null)
        {
            return new List<t_shopBean>();
        }

        List<t_shopBean> beanList = new List<t_shopBean>();
        foreach (var bean in beans)
        {
            if (bean.type>=3)
            {
                beanList.Add(bean);
            }
        }

        return beanList;
    }

    public List<t_shopBean> GetShopBeans()
    {
        // Returns every shop row unfiltered. A null table is logged and replaced with an empty
        // list.
        List<t_shopBean> beans = GameDataManager.Instance.t_shopContainer.getList();
        if (beans==null)
        {
            UtilsLog.LogError("No Shop Items");
            beans = new List<t_shopBean>();
        }

        return beans;
    }
}
