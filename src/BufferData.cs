/*
 * Adds up bonuses granted by the buildings the player owns. Each building method walks
 * commonData.OwnBuildings and looks up each building's bean. It keeps the beans whose bufferType
 * matches the method's kind: 2 for speed, 3 for extra cleaners, 4 for diamond output, 5 for
 * offline reward. For each one it adds the value of the buffer bean fetched by that same
 * bufferType, and the two city variants also filter on the building's city. Multipliers start at 1
 * so owning nothing leaves the base unchanged, while counts start at 0.
 */
using UnityEngine;

public class BufferData
{
    /// <summary>
    /// Returns 2 while any ad coin-doubling time remains and 1 otherwise;
    /// GameData.GetGarbageWorthCoin multiplies each garbage's coin value by it.
    /// </summary>
    public static float GetADBufferMultyCoin()
    {
        if (Singleton<GameData>.Instance.commonData.ADCoinMultyLeftTime > 0)
            return 2;
        return 1;
    }

    public static float GetBuildBufferMultySpeed()
    {
        var ret = 1f;

        var list = Singleton<GameData>.Instance.commonData.OwnBuildings;
        for (var i = 0; i < list.Count; i++)
        {
            var item = list[i];
            var bean = Singleton<BeanManager>.Instance.GetBuildingBean(item);
            if (bean.bufferType == 2)
            {
                // The buffer bean is looked up by bufferType rather than by building, so every
                // owned type-2 building adds the same value: two of them with value 0.25 give 1 +
                // 0.25 + 0.25 = 1.5.
                var bufferBean = Singleton<BeanManager>.Instance.GetBuildingBufferBean(bean.bufferType);
                ret += bufferBean.value;
            }
        }

        return ret;
    }

    public static int GetBuildBufferAddNormalCleaner()
    {
        var ret = 0;

        var list = Singleton<GameData>.Instance.commonData.OwnBuildings;
        for (var i = 0; i < list.Count; i++)
        {
            var item = list[i];
            var bean = Singleton<BeanManager>.Instance.GetBuildingBean(item);
            if (bean.bufferType == 3)
            {
                var bufferBean = Singleton<BeanManager>.Instance.GetBuildingBufferBean(bean.bufferType);
                // Each building's value is truncated to int before it is added, so 1.9 contributes
                // 1. GameData adds this total to cleaner levels and to the city's maximum cleaner
                // count.
                ret += (int)bufferBean.value;
            }
        }

        return ret;
    }

    public int GetBuildBufferDiamondOutput()
    {
        var ret = 0;

        var list = Singleton<GameData>.Instance.commonData.OwnBuildings;
        for (var i = 0; i < list.Count; i++)
        {
            var item = list[i];
            var bean = Singleton<BeanManager>.Instance.GetBuildingBean(item);
            if (bean.bufferType == 4)
            {
                var bufferBean = Singleton<BeanManager>.Instance.GetBuildingBufferBean(bean.bufferType);
                ret += (int)bufferBean.value;
            }
        }

        return ret;
    }

    public float GetBuildBufferOfflineReward()
    {
        var ret = 1f;

        var list = Singleton<GameData>.Instance.commonData.OwnBuildings;
        for (var i = 0; i < list.Count; i++)
        {
            var item = list[i];
            var bean = Singleton<BeanManager>.Instance.GetBuildingBean(item);
            if (bean.bufferType == 5)
            {
                var bufferBean = Singleton<BeanManager>.Instance.GetBuildingBufferBean(bean.bufferType);
                ret += bufferBean.value;
            }
        }

        return ret;
    }

    public int GetCityBuildBufferDiamondOutput(int id)
    {
        var ret = 0;

        var list = Singleton<GameData>.Instance.commonData.OwnBuildings;
        for (var i = 0; i < list.Count; i++)
        {
            var item = list[i];
            var bean = Singleton<BeanManager>.Instance.GetBuildingBean(item);
            // Same sum as GetBuildBufferDiamondOutput, but only over buildings whose belongCityId
            // equals id.
            if (bean.bufferType == 4 && bean.belongCityId == id)
            {
                var bufferBean = Singleton<BeanManager>.Instance.GetBuildingBufferBean(bean.bufferType);
                ret += (int)bufferBean.value;
            }
        }

        return ret;
    }

    public int GetBuildBufferAddNormalCleanerWithCityId(int id)
    {
        var ret = 0;

        var list = Singleton<GameData>.Instance.commonData.OwnBuildings;
        for (var i = 0; i < list.Count; i++)
        {
            var item = list[i];
            var bean = Singleton<BeanManager>.Instance.GetBuildingBean(item);
            if (bean.bufferType == 3 && bean.belongCityId == id)
            {
                var bufferBean = Singleton<BeanManager>.Instance.GetBuildingBufferBean(bean.bufferType);
                ret += (int)bufferBean.value;
            }
        }

        return ret;
    }
}
