/*
 * Creates, ticks, counts and destroys the city's cleaners, and keeps every one of them in one
 * shared list. Normal cleaners arrive in a timed batch sized by the city's cleaner level plus a
 * building bonus. Temp cleaners (id 200) arrive three per batch, and an id 300 cleaner arrives
 * singly. Once RegisterCleanerLvChangedEvent has subscribed, one more normal cleaner is added on
 * each cleaner-level change and on each won building whose bean has buffer type 3. Update drives
 * each cleaner's own Update every frame, the query methods read each cleaner's state machine, and
 * Clear destroys every cleaner and cancels both batch timers.
 */
using UnityEngine;
using System.Collections.Generic;
using Data.Beans;
using FennoDor.TimerTween;

/// <summary>
/// 清洁工管理类
/// </summary>
public class CleanerManager : SingletonMonoBehaviour<CleanerManager>
{
    /// <summary>
    /// Kept so Clear can cancel a normal-cleaner batch that is still spawning.
    /// </summary>
    private FennoDor.TimerTween.Timer produceNormalCleanerTimer;

    private FennoDor.TimerTween.Timer produceTempCleanerTimer;

    private bool triggerNoCleanerInCity;   // 是否触发过小城所有清洁工都在忙碌中

    // 自动生产一个普通清洁工
    public void ProduceNormalCleaner()
    {
        // The batch size is the level plus the bonus: for example, level 4 with a bonus of 1 asks
        // the timer for 5 repeats of the spawn callback.
        int count = Singleton<GameData>.Instance.curCityData.CleanerLv + BufferData.GetBuildBufferAddNormalCleaner();

        produceNormalCleanerTimer = TimerTween.RepeatCount(0.3f, count, () =>
        {
            genCleaner(Singleton<GameData>.Instance.commonData.NormalCleanerId);
            return true;
        });
        produceNormalCleanerTimer.Start();
    }

    /// <summary>
    /// 在造车弹窗中点击生产临时清洁工
    /// </summary>
    public void ProduceTempCleaner()
    {
        // The timer repeats the id 200 spawn 3 times, with 1 as its interval argument.
        produceTempCleanerTimer = TimerTween.RepeatCount(1f, 3, () =>
        {
            genCleaner(200);
            return true;
        });
        produceTempCleanerTimer.Start();
    }

    /// <summary>
    /// 生产传奇清洁工
    /// </summary>
    public void ProducePowerCleaner()
    {
        genCleaner(300);
    }

    /// <summary>
    /// Looks up the cleaner bean by id, loads that bean's model, and wraps the model with the
    /// bean's power and the id. It then appends "&amp;index=…,power=…,id=…" to the object name,
    /// keeping id as the last comma-separated part, which ChangeCloth depends on.
    /// </summary>
    private void genCleaner(int id)
    {
        t_cleanerBean cleanerBean = Singleton<BeanManager>.Instance.GetCleanerBean(id);

        Cleaner cleaner = new Cleaner(
            Singleton<ResHelper>.Instance.LoadModel(cleanerBean.modelPath), cleanerBean.power, id);

        // The index is the list size before the add, so for example the third cleaner, with power
        // 5 and id 200, gets "&index=2,power=5,id=200".
        cleaner.obj.name += "&index=" + allCleaner.Count + ",power=" + cleanerBean.power + ",id=" + id;
        allCleaner.Add(cleaner);
    }

    /// <summary>
    /// Every query here scans this list, and GetAllCleaners hands out this same instance.
    /// </summary>
    private List<Cleaner> allCleaner = new List<Cleaner>();

    /// <summary>
    /// 清洁工换衣服
    /// </summary>
    /// <param name="cleaner"></param>
    /// <param name="newClothId"></param>
    public void ChangeCloth(Cleaner cleaner, int newClothId)
    {
        // The cloth id is used as a cleaner bean id to pick the model, but the cleaner's power and
        // id fields are left unchanged.
        t_cleanerBean bean = Singleton<BeanManager>.Instance.GetCleanerBean(newClothId);
        GameObject newObj = Singleton<ResHelper>.Instance.LoadModel(bean.modelPath);

        Object oldObj = cleaner.obj;
        string oldName = oldObj.name;
        // Cuts at the last comma and writes the new id, so "…,power=5,id=200" with cloth 300
        // becomes "…,power=5,id=300". The name must contain a comma, which genCleaner always adds.
        string newName = oldName.Remove(oldName.LastIndexOf(',')) + ",id=" + newClothId;
        newObj.name = newName;

        // The cleaner is pointed at the new model before the old one is destroyed.
        cleaner.obj = newObj;
        cleaner.SetCleanerBase(newObj);
        Object.Destroy(oldObj);
    }

    /// <summary>
    /// 生产普通清洁工的注册处理
    /// </summary>
    public void RegisterCleanerLvChangedEvent()
    {
        // Removed first, so a second load does not spawn two cleaners per level-up or building.
        Singleton<GameData>.Instance.curCityData.onCleanerLvChanged -= onCleanerLvChanged;
        Singleton<GameData>.Instance.commonData.OnWonBuildingsChanged -= OnBuildIngEnded;
        Singleton<GameData>.Instance.curCityData.onCleanerLvChanged += onCleanerLvChanged;
        Singleton<GameData>.Instance.commonData.OnWonBuildingsChanged += OnBuildIngEnded;
    }

    /// <summary>
    /// 清洁工等级升级的响应处理
    /// </summary>
    private void onCleanerLvChanged(int newLv)
    {
        // newLv is ignored, so each change event adds exactly one normal cleaner, however many
        // levels it jumped.
        genCleaner(Singleton<GameData>.Instance.commonData.NormalCleanerId);
    }


    /// <summary>
    ///增加天赋建筑的响应处理
    /// </summary>
    /// <param name="buildingName"></param>
    private void OnBuildIngEnded(string buildingName)
    {
        t_buildingBean bean = Singleton<BeanManager>.Instance.GetBuildingBean(buildingName);
        // Building names with no bean are ignored.
        if (bean == null)
        {
            return;
        }
        //天赋道具增加清洁工
        if (bean.bufferType == 3)
        {
            genCleaner(Singleton<GameData>.Instance.commonData.NormalCleanerId);
        }
    }

    private void Update()
    {
        // Once the game is finished, cleaners are no longer ticked, so their state machines stop
        // advancing.
        if (SingletonMonoBehaviour<GameCenter>.Instance.IsGameFinished)
        {
            return;
        }

        for (int i = 0; i < allCleaner.Count; i++)
        {
            allCleaner[i].Update(Time.deltaTime);
        }
    }

    public int GetIdleCleanerCount()
    {
        int count = 0;
        for (int i = 0; i < allCleaner.Count; i++)
        {
            // Only cleaners in the CleanerInit state are counted.
            if (allCleaner[i].fsm.CurStateType == StateType.CleanerInit)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// 计算休闲的清洁工的能力值总和，休闲的清洁工处于闲置状态时能力值才计算在内
    /// </summary>
    /// <returns>总能力值</returns>
    public int GetIdleCleanersPower()
    {
        int presentPower = 0;
        for (int i = 0; i < allCleaner.Count; i++)
        {
            Cleaner cleaner = allCleaner[i];
            // Id 300 cleaners never add to this total.
            if (cleaner.id == 300)
            {
                continue;
            }
            //排除临时工，且广告时效已过
            if (cleaner.id == 200 && Singleton<GameData>.Instance.curCityData.ADTempCleanerLeftTime <= 0)
            {
                continue;
            }
            // Cleaners in CleanerInit and in CleanerDropTarget both count: for example, cleaners
            // of power 2 (Init), 3 (DropTarget) and 4 (moving) give 5.
            if (cleaner.fsm.CurStateType == StateType.CleanerInit
                || cleaner.fsm.CurStateType == StateType.CleanerDropTarget)
            {
                presentPower += cleaner.power;
            }
        }
        return presentPower;
    }

    public List<Cleaner> GetAllCleaners()
    {
        return allCleaner;
    }

    /// <summary>
    /// 清空环境
    /// </summary>
    public void Clear()
    {
        // Walks backwards so removing an entry does not shift entries that are still to be
        // visited.
        for (int i = allCleaner.Count - 1; i >= 0; i--)
        {
            Cleaner cleaner = allCleaner[i];
            allCleaner.Remove(cleaner);
            cleaner.Destroy();
            cleaner = null;
        }
        // The timers stay null until a produce method has run, hence the null checks.
        produceNormalCleanerTimer?.Cancel();
        produceTempCleanerTimer?.Cancel();
    }

    /// <summary>
    /// 外界出发的清洁工工作中
    /// </summary>
    /// <returns></returns>
    public bool ExistWorkingCleaner()
    {
        // Returns true at the first cleaner outside CleanerInit; an empty list gives false.
        for (int i = 0; i < allCleaner.Count; i++)
        {
            if (allCleaner[i].fsm.CurStateType != StateType.CleanerInit)
            {
                return true;
            }
        }
        return false;
    }
}
