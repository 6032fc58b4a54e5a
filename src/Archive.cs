/*
 * Saves game progress as JSON text files under the app's persistent data folder and reads it back.
 * Shared progress goes to Archive/CommonData.txt. Each city's progress goes to a file named after
 * that city's bean name. Both are built as string-keyed dictionaries and serialized with MiniJSON.
 * Save writes the shared file first and then the current city's file. The two loaders start from
 * new objects and overwrite fields only when the matching file exists and parses to a JSON object,
 * so save and load must agree on every key string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using MiniJSON;
using Data;
public class Archive : Singleton<Archive> {

	//保存数据到本地
	public void Save() {
        // If the shared write throws, the city file is not written in this call.
        saveCommonData();
        var curCityData = GameData.Instance.curCityData;
        saveCityData(curCityData);
    }

    /// <summary>
    /// commonData 持久化
    /// </summary>
    private void saveCommonData() {
        var commonData = GameData.Instance.commonData;
        var dict = new Dictionary<string, object>();
        dict.Add("CurCityId", commonData.CurCityId);
        dict.Add("DiamondCount", commonData.DiamondCount);
        dict.Add("UnlockedMaxCityId", commonData.UnlockedMaxCityId);
        // These keys differ from the property they hold. SkinUnlockInfo, SlotsCloseTime,
        // Fragements and CleanerId must match the strings GetCommonData reads.
        dict.Add("SkinUnlockInfo", commonData.CharacterUnlockInfo);
        dict.Add("SlotsCloseTime", commonData.SlotsCloseInfo);
        dict.Add("Fragements", commonData.SlotsPiecesCount);
        dict.Add("CarId", commonData.CarId);
        dict.Add("CleanerId", commonData.NormalCleanerId);
        dict.Add("PromptSteps", commonData.PromptSteps);
        dict.Add("ADCoinMultyLeftTime", commonData.ADCoinMultyLeftTime);
        dict.Add("OwnBuildings", commonData.OwnBuildings);
        dict.Add("ADCoinMultyClickTime", commonData.ADCoinMultyClickTime);
        dict.Add("wihtOutGetCityWindowDiammondCount", commonData.wihtOutGetCityWindowDiammondCount);
        dict.Add("withOutGetCityWindowDiamondRefreshTime", commonData.withOutGetCityWindowDiamondRefreshTime);
        dict.Add("isUnlockMainWindowSlots", commonData.isUnlockMainWindowSlots);
        // The save moment is stored here, not the commonData field, so after the next load
        // LastGamesOnDisFocusTime holds the time this save ran.
        dict.Add("LastGamesOnDisFocusTime", DateTime.Now.ToString());
        dict.Add("isNoAds", commonData.isNoAds);
        dict.Add("isBuyOnceDiamond", commonData.isBuyOnceDiamond);
        // This key is left out when the value is null. GetCommonData checks ContainsKey, so an
        // absent key keeps the CommonData default.
        if (commonData.LastGetFreeDiamondTime != null)
        {
            dict.Add("LastGetFreeDiamondTime", commonData.LastGetFreeDiamondTime);
        }
        string result = Json.Serialize(dict);
        IOTools.WriteString(Application.persistentDataPath + "/Archive/CommonData.txt", result);
    }

    /// <summary>
    /// cityData 持久化
    /// </summary>
    private void saveCityData(CityData cd) {
        var dict = new Dictionary<string, object>();
        dict.Add("CityId", cd.CityId);
        dict.Add("CoinCount", cd.CoinCount);
        dict.Add("DistanceTravelled", cd.DistanceTravelled);
        dict.Add("EarningLv", cd.EarningLv);
        dict.Add("SpeedLv", cd.SpeedLv);
        dict.Add("CleanerLv", cd.CleanerLv);
        dict.Add("SuperCoin", cd.SuperCoin);
        dict.Add("SpeedCoin", cd.SpeedCoin);
        dict.Add("TempCoin", cd.TempCoin);
        dict.Add("DoubleCoin", cd.DoubleCoin);
        dict.Add("CointPM", cd.CointPM);
        dict.Add("ADTempCleanerLeftTime", cd.ADTempCleanerLeftTime);
        dict.Add("ADPowerCleanerLeftTime", cd.ADPowerCleanerLeftTime);
        dict.Add("ADSpeedingLeftTime", cd.ADSpeedingLeftTime);
        dict.Add("CoinRewardedAfterFinish", cd.CoinRewardedAfterFinish);
        dict.Add("GarbageDealedAfterFinish", cd.GarbageDealedAfterFinish);
      
        // Each GarbageData becomes a two-entry string dictionary with path and belongName. The
        // JSON therefore holds an array of objects, which GetCityData turns back into GarbageData
        // in the same order.
        List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
        for(int i = 0; i < cd.GarbageCollected.Count; i++)
        {
            var garbage = cd.GarbageCollected[i];
            var garbageEntry = new Dictionary<string, string>();
            garbageEntry["path"] = garbage.path;
            garbageEntry["belongName"] = garbage.belongName;
            list.Add(garbageEntry);
        }
        dict.Add("GarbageCollected", list);
        dict.Add("CurrentLevel", cd.CurrentLevel);
        dict.Add("CurrentLevelLeftTime", cd.CurrentLevelLeftTime);

        // The file name comes from the city's bean, not its id. GetCityData looks up the same
        // bean, so both sides reach the same file only while cityName stays the same.
        var cityBean = BeanManager.Instance.GetCityBean(cd.CityId);
        string result = Json.Serialize(dict);
        IOTools.WriteString(Application.persistentDataPath + "/Archive/" + cityBean.cityName + ".txt", result);
    }
    /// <summary>
    /// 保存公共数据
    /// </summary>
    public void SaveCommonData()
    {
        saveCommonData();
    }
    /// <summary>
    /// 保存cityData
    /// </summary>
    /// <param name="cd"></param>
    public void SaveCityData(CityData cd)
    {
        saveCityData(cd);
    }
    /// <summary>
    /// 从本地加载公共数据
    /// </summary>
    /// <returns></returns>
    public CommonData GetCommonData()
    {
        // This object is returned with its constructor defaults when the file is missing or its
        // content is not a JSON object.
        CommonData cd = new CommonData();
        string filePath = Application.persistentDataPath + "/Archive/CommonData.txt";
        if (System.IO.File.Exists(filePath))
        {
            // MiniJSON returns whole numbers as long, decimals as double and true/false as bool.
            // That is why integers are unboxed as (int)(long): a direct (int) cast of a boxed long
            // would throw InvalidCastException.
            var dict = Json.Deserialize(System.IO.File.ReadAllText(filePath)) as Dictionary<string, object>;

            if (dict != null)
            {
                // Keys read by indexer without a ContainsKey check must be present. A missing one
                // throws KeyNotFoundException out of this method.
                cd.CurCityId = (int)(long)dict["CurCityId"];
                cd.DiamondCount = (int)(long)dict["DiamondCount"];
                cd.UnlockedMaxCityId = (int)(long)dict["UnlockedMaxCityId"];
                cd.CharacterUnlockInfo = dict["SkinUnlockInfo"] as Dictionary<string, object>;
                cd.SlotsCloseInfo = dict["SlotsCloseTime"] as Dictionary<string, object>;
                cd.SlotsPiecesCount = (int)(long)dict["Fragements"];
                cd.CarId = (int)(long)dict["CarId"];
                cd.NormalCleanerId = (int)(long)dict["CleanerId"];
                // Only PromptSteps falls back to 30 on any failure here, whether the key is
                // missing or the value has the wrong type.
                try
                {
                    cd.PromptSteps = (int)(long)dict["PromptSteps"];
                }
                catch (Exception)
                {
                    cd.PromptSteps = 30;

                }
                // Going through ToString and Parse accepts both long and double, so a stored 5 or
                // 5.5 both load as a float.
                cd.ADCoinMultyLeftTime= float.Parse(dict["ADCoinMultyLeftTime"].ToString());
                cd.OwnBuildings = (dict["OwnBuildings"] as List<object>).ToListString();
                cd.ADCoinMultyClickTime = Int32.Parse(dict["ADCoinMultyClickTime"].ToString());
                
                cd.wihtOutGetCityWindowDiammondCount = Int32.Parse(dict["wihtOutGetCityWindowDiammondCount"].ToString());
                cd.withOutGetCityWindowDiamondRefreshTime = (dict["withOutGetCityWindowDiamondRefreshTime"].ToString());
                cd.isUnlockMainWindowSlots = Int32.Parse(dict["isUnlockMainWindowSlots"].ToString());
                cd.LastGamesOnDisFocusTime = dict["LastGamesOnDisFocusTime"].ToString();
                // These last three keys are optional. A file without them loads with the
                // CommonData defaults for those fields.
                if (dict.ContainsKey("isNoAds"))
                {
                    cd.isNoAds= Int32.Parse(dict["isNoAds"].ToString());
                }
                if (dict.ContainsKey("isBuyOnceDiamond"))
                {
                    cd.isBuyOnceDiamond = Int32.Parse(dict["isBuyOnceDiamond"].ToString());
                }
                if (dict.ContainsKey("LastGetFreeDiamondTime"))
                {
                    cd.LastGetFreeDiamondTime = (dict["LastGetFreeDiamondTime"].ToString());
                }
            }
        }
        return cd;
    }
    /// <summary>
    /// 从本地加载城市数据
    /// </summary>
    /// <param name="cityId"></param>
    /// <returns></returns>
    public CityData GetCityData(int cityId)
    {
        // This object is built for cityId and returned unchanged when the city file is missing or
        // does not parse to an object.
        CityData cd = new CityData(cityId);
        var cityBean = BeanManager.Instance.GetCityBean(cityId);

        // This uses the same bean-name path as saveCityData. CityId is then overwritten by the
        // value stored in the file.
        string filePath = Application.persistentDataPath + "/Archive/" + cityBean.cityName + ".txt";
        if (System.IO.File.Exists(filePath))
        {
            var dict = Json.Deserialize(System.IO.File.ReadAllText(filePath)) as Dictionary<string, object>;

            if (dict != null)
            {
                cd.CityId = (int)(long)dict["CityId"];
                cd.CoinCount = (int)(long)dict["CoinCount"];
                cd.DistanceTravelled = float.Parse(dict["DistanceTravelled"].ToString());
                cd.EarningLv = (int)(long)dict["EarningLv"];
                cd.SpeedLv = (int)(long)dict["SpeedLv"];
                cd.CleanerLv = (int)(long)dict["CleanerLv"];
                // Each of the five coin counters defaults to 0 if its key is missing or is not a
                // whole number. The fields read after them get no such fallback.
                try
                {
                    cd.SuperCoin = (int)(long)dict["SuperCoin"];
                }
                catch 
                {
                    cd.SuperCoin = 0;
                }
                try
                {
                    cd.SpeedCoin = (int)(long)dict["SpeedCoin"];
                }
                catch
                {
                    cd.SpeedCoin = 0;
                }
                try
                {
                    cd.TempCoin = (int)(long)dict["TempCoin"];
                }
                catch
                {
                    cd.TempCoin = 0;
                }
                try
                {
                    cd.DoubleCoin = (int)(long)dict["DoubleCoin"];
                }
                catch
                {
                    cd.DoubleCoin = 0;
                }
                try
                {
                    cd.CointPM = (int)(long)dict["CointPM"];
                }
                catch
                {
                    cd.CointPM = 0;
                }
                cd.DistanceTravelled = float.Parse(dict["DistanceTravelled"].ToString());
                cd.ADTempCleanerLeftTime = float.Parse(dict["ADTempCleanerLeftTime"].ToString());
                cd.ADPowerCleanerLeftTime = float.Parse(dict["ADPowerCleanerLeftTime"].ToString());
                cd.ADSpeedingLeftTime = float.Parse(dict["ADSpeedingLeftTime"].ToString());
                // These are unboxed directly because MiniJSON returns JSON booleans as bool.
                cd.CoinRewardedAfterFinish = (bool) dict["CoinRewardedAfterFinish"];
                cd.GarbageDealedAfterFinish = (bool) dict["GarbageDealedAfterFinish"];
                // Each entry is read with the path and belongName keys that saveCityData writes.
                // Entries are appended to the GarbageCollected list already on the new CityData.
                if (dict.ContainsKey("GarbageCollected"))
                {
                    var list = dict["GarbageCollected"] as List<object>;
                    for (var i = 0; i < list.Count; i++)
                    {
                        var garbageEntry = list[i] as Dictionary<string, object>;
                        cd.GarbageCollected.Add(new GarbageData( (string)garbageEntry["path"], (string) garbageEntry["belongName"]));
                    }
                }
                if (dict.ContainsKey("CurrentLevel"))
                {
                    cd.CurrentLevel = (int)(long)dict["CurrentLevel"];
                }
                if (dict.ContainsKey("CurrentLevelLeftTime"))
                {
                    // This is unboxed through long, so the stored value must be a whole number. A
                    // decimal comes back as double, and the cast would throw.
                    cd.CurrentLevelLeftTime = (int)(long)dict["CurrentLevelLeftTime"];
                }
            }
        }
        return cd;
    }
}
