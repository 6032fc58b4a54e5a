/*
 * Runs the slot machine. TriggerSlots queues a spin, and Update starts one whenever no reel is
 * turning and no result is pending. Each spin picks its reward by weighted random over the slot
 * beans, then turns the three reels to it, or to three different random symbols for type 7. When
 * the reels stop, waitingSlots shows the effect and grants the reward: pieces, diamonds and gold
 * at once, skins through the collect window, whose close callback clears the pending flag. Each
 * finished spin posts OnSlotsEndedKey with its bean.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Data.Beans;
using AlbeRex;
using UnityEngine;
using FennoDor;
using FennoDor.Window;
using Random = UnityEngine.Random;

public class SlotsPanl : MonoBehaviour
{
    public List<SlotsItem> items;

    [NonSerialized]
    public List<Sprite> Sprites = new List<Sprite>();
    public SlotsRewardImg mRewardInfo;
    public SlotsAnimationControl mAnimationControl;

    private SlotsWindow mParent;
    /// <summary>
    /// Count that SlotsToNone picks from; it is set to Sprites.Count after loading and after each
    /// removal.
    /// </summary>
    private int maxRes = 9;

    private Queue<slotData> mSlotsCache = new Queue<slotData>();

    public bool isAvalable => mSlotsCache.Count == 0 && !isRounding() && !isWatingSlotsResult;           //队列中没有数据且转盘不能在转
    private bool isWatingSlotsResult = false;

    public void OnOpen(SlotsWindow par)
    {
        mParent = par;
        // Sprites are built on the first open only. Later opens just rebind mParent, so the items'
        // OnOpen also runs once.
        if (Sprites.Count > 0)
        {
            return;
        }
        Sprites.Clear();
        List<t_slotsBean> slotBeans = Singleton<BeanManager>.Instance.GetSlotsBeans();
        for (int i = 0; i < slotBeans.Count; i++)
        {
            if (!slotBeans[i].icon.Equals("none"))
            {
                // Beans with icon "none" get no symbol. A car skin entry with icon "0" uses the
                // car bean's icon instead, looked up with the slot bean's value as the car id.
                if (slotBeans[i].icon.Equals("0"))
                {
                    if (slotBeans[i].type == (int)RewardItemType.CarSkin1 || slotBeans[i].type == (int)RewardItemType.CarSkin2)
                    {
                        Sprites.Add(Resources.Load<Sprite>("UI/Slots/" + Singleton<BeanManager>.Instance.GetCarBean((int)slotBeans[i].value).icon));
                        continue;
                    }
                }
                Sprites.Add(Resources.Load<Sprite>("UI/Slots/" + slotBeans[i].icon));
            }
        }
        maxRes = Sprites.Count;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].OnOpen();
        }
    }




    /// <summary>
    /// 启动转盘
    /// </summary>
    public void TriggerSlots()
    {
        if (mSlotsCache.Count > 100)
        {
            UtilsLog.LogError("Slots Cahce Data alrealy exzist more than 100!!!");
            return;
        }
        mSlotsCache.Enqueue(new slotData());
    }



    void Update()
    {
        if (mSlotsCache.Count > 0 && !isRounding() && !isWatingSlotsResult)
        {
            Slots(mSlotsCache.Dequeue());
        }


    }

    private bool isRounding()
    {
        foreach (SlotsItem item in items)
        {
            if (item.IsRound)
                return true;
        }
        return false;
    }

    public int LastSlotsCount
    {
        get
        {
            return mSlotsCache.Count;
        }
    }

    private void Slots(slotData dt)
    {
        // Set before the coroutine's first waiting frame, when no reel is turning yet, so Update
        // cannot dequeue another spin in that gap.
        isWatingSlotsResult = true;
        // slotData is a struct, so the filled copy that is returned must be reassigned.
        dt = FetchCurrentReward(dt);
        StartCoroutine(WaitForStartSlots(dt));

    }

    IEnumerator WaitForStartSlots(slotData dt)
    {
        yield return null;
        if (dt._type.type != 7)     //不是谢谢惠顾 没有结果
        {
            // Reels start 0, 0.1 and 0.3 seconds apart, and the third makes an extra circle.
            items[0].StartCircleWithCircles(3, dt.idx, 0);
            items[1].StartCircleWithCircles(3, dt.idx, .1f);
            items[2].StartCircleWithCircles(4, dt.idx, .3f);
        }
        else
        {
            SlotsToNone();
        }
        StartCoroutine(waitingSlots(dt));

        SingleBehaviour<SoundsManger>.Instance.PlaySound(AudioSourceType.sound_slots_rolling, true, 1f);

    }

    private void SlotsToNone()
    {
        List<int> idxs = new List<int>();
        // The three picked indices differ, so a type 7 spin shows three different symbols; maxRes
        // must be at least 3.
        for (int i = 0; i < maxRes; i++)
        {
            idxs.Add(i);
        }

        int firstIndx = idxs[UnityEngine.Random.Range(0, idxs.Count)];
        idxs.Remove(firstIndx);
        int secendIndx = idxs[UnityEngine.Random.Range(0, idxs.Count)];
        idxs.Remove(secendIndx);
        int thirdIndx = idxs[UnityEngine.Random.Range(0, idxs.Count)];

        items[0].StartCircleWithCircles(3, firstIndx, 0);
        items[1].StartCircleWithCircles(3, secendIndx, .2f);
        items[2].StartCircleWithCircles(4, thirdIndx, .5f);

    }

    IEnumerator waitingSlots(slotData dt)
    {
        while (isRounding())
        {
            yield return null;
        }
        mParent.ui_Effects.ShowEffectWithDataSource(dt);

        // Skin rewards return with isWatingSlotsResult still true; it is cleared in
        // OnSkinCollectedWindowClose.
        if (dt._type.type == (int)RewardItemType.CarSkin1 || dt._type.type == (int)RewardItemType.CarSkin2)
        {
            CheckRewardOfCarSkin(dt);
            yield break;
        }
        if (dt._type.type == (int)RewardItemType.ManSkin)
        {
            CheckRewardOfSkin(dt);
            yield break;
        }

        // Other rewards end the wait here, so the next queued spin may start while currency is
        // still flying.
        isWatingSlotsResult = false;

        if (dt._type.type == (int)RewardItemType.SkinPart)
        {
            Singleton<GameData>.Instance.commonData.SlotsPiecesCount += (int)dt._type.value;
        }

        if (dt._type.type == (int)RewardItemType.Diamond)
        {
            WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Diamond, mParent.rootObj.transform.InverseTransformPoint(mAnimationControl.transform.position),
                (Action)OnFlyEnd, (int)dt._type.value, mParent.rootObj.transform.InverseTransformPoint(mParent.ui_DiamondArea.position));

        }

        if (dt._type.type == (int)RewardItemType.Gold)
        {
            // Gold scales by the current limit reward bonus; for example, value 5 with bonus 20
            // pays 100.
            int bonus = Singleton<BeanManager>.Instance.GetCurrentLimitRewardBean().bonus;
            int gold = bonus * (int)dt._type.value;
            WindowManager.Instance.SendWindowMessage(WindowNames.CurrencyFlyWindow, (int)WindowMessageType.CurrencyFlyWindow.FLY_START, (int)CurrencyType.Gold, mParent.rootObj.transform.InverseTransformPoint(mAnimationControl.transform.position),
                (Action)OnFlyEnd, gold, mParent.rootObj.transform.InverseTransformPoint(mParent.ui_CoinArea.position));

        }
        EventManager.instance.PostNotification(NotificationKey.OnSlotsEndedKey, dt._type);

    }


    private void OnFlyEnd()
    {
    }


    slotData FetchCurrentReward(slotData dt)
    {
        var beans = Singleton<BeanManager>.Instance.GetSlotsBeans();
        // Weight-0 beans are left out, and t_id must be unique among the rest or Add throws. For
        // example, weights 5, 0, 3, 2 store running totals 5, 8, 10, and a roll of 6 picks the
        // bean whose total, 8, is the first above it.
        Dictionary<int, int> cumulativeWeights = new Dictionary<int, int>();
        int totalWeight = 0;
        for (int i = 0; i < beans.Count; i++)
        {

            int weight = (int)beans[i].weight;
            if (weight == 0) continue;

            totalWeight += weight;
            cumulativeWeights.Add(beans[i].t_id, totalWeight);
        }
        int randValue = UnityEngine.Random.Range(0, totalWeight);

        foreach (var item in cumulativeWeights)
        {

            if (item.Value > randValue)
            {
                foreach (var bean in beans)
                {
                    if (item.Key == bean.t_id)
                    {
                        dt._type = bean;
                        // idx is the bean's position in the full list and becomes the reels' stop
                        // index.
                        dt.idx = beans.IndexOf(bean);
                        return dt;
                    }

                }
            }
        }

        // Reached when no bean has weight: totalWeight 0 makes Random.Range return 0, the loop
        // finds nothing, and the last bean is chosen.
        dt._type = beans[beans.Count - 1];
        dt.idx = beans.Count - 1;

        return dt;
    }

    void CheckRewardOfSkin(slotData dt)
    {
        if (mRewardInfo.mBestReward == null)
        {

            // With no best reward the spin ends at once through the same close handler.
            OnSkinCollectedWindowClose(dt);
            return;
        }

        Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.Add(mRewardInfo.mBestReward.icon, "1");
        // Once no locked cleaner remains, the slot skin symbol is taken off the reels.
        if (Singleton<BeanManager>.Instance.GetLockedCleanerBeans().Count == 0)
        {
            Sprite skinSprite = null;
            string skinIcon = Singleton<BeanManager>.Instance.GetSlotsSkinItem().icon;
            foreach (var item in Sprites)
            {
                if (item.name.Equals(skinIcon))
                {
                    skinSprite = item;
                    break;
                }
            }
            if (skinSprite != null)
            {
                Sprites.Remove(skinSprite);
                maxRes = Sprites.Count;
            }
        }


        // The animation child is chosen by mBestReward.t_id, and the collect window opens only
        // when the "stand" clip completes.
        mAnimationControl.PlayAnimationWithId(dt, mRewardInfo.mBestReward.t_id, mRewardInfo.mBestReward.icon, ShowCollectedWinodw);
        WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, (int)WindowMessageType.MainWindow.HideModel,
                true);
        mRewardInfo.PauseCoountDown();

    }
    void CheckRewardOfCarSkin(slotData dt)
    {
        // value holds the car id. Its symbol is removed by matching the sprite name to the icon it
        // was loaded under.
        var carItem = Singleton<BeanManager>.Instance.GetCarBean((int)dt._type.value);
        Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.Add(carItem.icon, "1");

        Sprite carSprite = null;
        foreach (var item in Sprites)
        {
            if (item.name.Equals(carItem.icon))
            {
                carSprite = item;
                break;
            }
        }
        if (carSprite != null)
        {
            Sprites.Remove(carSprite);
            maxRes = Sprites.Count;
        }
        WindowManager.Instance.SendWindowMessage(WindowNames.MainWindow, (int)WindowMessageType.MainWindow.HideModel,
              true);
        ShowCollectedWinodw(dt, carItem.icon);

    }
    void ShowCollectedWinodw(slotData dt, string icon)
    {

        // OnSkinCollectedWindowClose is passed as the close callback; it ends this spin's wait.
        WindowManager.Instance.ShowWindow(WindowNames.SkinCollectWindow, showInCenter: false, WindowLayer.Hud, null, (RewardItemType)dt._type.type, icon, dt, (Action<slotData>)OnSkinCollectedWindowClose);


    }
    private void OnSkinCollectedWindowClose(slotData dt)
    {
        isWatingSlotsResult = false;
        // Only ManSkin refreshes mRewardInfo, because CheckRewardOfSkin unlocked its mBestReward.
        if (dt._type.type == (int)RewardItemType.ManSkin)
        {
            mRewardInfo.RefreshReward();
        }
        EventManager.instance.PostNotification(NotificationKey.OnSlotsEndedKey, dt._type);
    }


    public struct slotData
    {
        public t_slotsBean _type;
        public int idx;
    }



}
