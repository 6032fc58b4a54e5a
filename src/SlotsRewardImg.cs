/*
 * Picks a prize from the cleaners that are still locked, weighted by each one's weight, and keeps
 * it for an hour of real time before drawing again. Closing saves the close time and the prize id
 * into the shared common data. Opening reads them back: if less than an hour has passed, it
 * resumes the countdown with the same prize; otherwise it draws a new one. When the countdown
 * coroutine reaches zero it calls RefreshReward, which starts the next hour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotsRewardImg : MonoBehaviour
{
    /// <summary>
    /// Countdown length in seconds: 3600, one hour, shown as 60:00 at the start.
    /// </summary>
    readonly int TotalTime = 60 * 60;
    readonly string mTimeKey = "Time";
    readonly string mInfoKey = "Info";
    public Image mRewardImg;
    public Text TimeText;
    public Text mBestRewardText;
    [NonSerialized]
    public Data.Beans.t_cleanerBean mBestReward;
    /// <summary>
    /// Seconds left on the countdown; set before each coroutine start and decremented by it once
    /// per real second.
    /// </summary>
    int currentTime;
    /// <summary>
    /// Stores the close moment as a string and the prize id (-1 when no prize is set) so
    /// OnSlotsOpen can resume, and halts the countdown while the window is shut.
    /// </summary>
    public void OnSlotsClose()
    {
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add(mTimeKey, DateTime.Now.ToString());
        if (mBestReward != null)
        {
            info.Add(mInfoKey, mBestReward.t_id);
        }
        else
        {
            info.Add(mInfoKey, -1);
        }
        Singleton<GameData>.Instance.commonData.SlotsCloseInfo = info;
        StopCoroutine("StartCountDown");
    }

    public void OnSlotsOpen()
    {
        mBestRewardText.text = LanguageType.BEST_REWARDS.ToLanguageValue();
        if (Singleton<GameData>.Instance.commonData.SlotsCloseInfo == null)
        {
            RefreshReward();
            return;
        }
        DateTime now = DateTime.Now;
        DateTime closeTime = DateTime.Parse(Singleton<GameData>.Instance.commonData.SlotsCloseInfo[mTimeKey].ToString());
        TimeSpan elapsed = now - closeTime;
        // A span of zero or less, as when the clock moved back, or a span of an hour or more draws
        // a new prize. Example: closing 600 s ago gives currentTime 3600 - 600 = 3000, shown as
        // 50:00.
        if (elapsed.TotalSeconds > 0 && elapsed.TotalSeconds < TotalTime)
        {
            currentTime = TotalTime - (int)elapsed.TotalSeconds;
            // If the saved prize is no longer among the locked cleaners, this calls RefreshReward,
            // which resets currentTime to 3600; the restart below then counts from that.
            FetchLastCloseInfo();
            StopCoroutine("StartCountDown");
            StartCoroutine("StartCountDown");
        }
        else
        {
            RefreshReward();
        }
    }

    public void RefreshReward()
    {
        FetchCharatorReward();
        currentTime = TotalTime;
        // Stopping by name before starting keeps a single countdown running; starting by name
        // again without the stop would run a second one alongside.
        StopCoroutine("StartCountDown");
        StartCoroutine("StartCountDown");
    }

    public void PauseCoountDown()
    {
        StopCoroutine("StartCountDown");
    }
    /// <summary>
    /// Ticks with WaitForSecondsRealtime because the slots window sets Time.timeScale to 0 while
    /// shown, and scaled waits would not advance. Example: 125 seconds shows as 02:05.
    /// </summary>
    IEnumerator StartCountDown()
    {
        TimeText.text = string.Format("{0} {1:00}:{2:00}", LanguageType.REGRESH_IN.ToLanguageValue(), currentTime / 60, currentTime % 60);
        while (currentTime > 0)
        {
            yield return new WaitForSecondsRealtime(1f);
            currentTime--;
            TimeText.text = string.Format("{0} {1:00}:{2:00}", LanguageType.REGRESH_IN.ToLanguageValue(), currentTime / 60, currentTime % 60);
        }
        // Reaching zero draws a new prize and starts a new hour.
        RefreshReward();
    }

    /// <summary>
    /// Weighted draw: each nonzero weight is added to a running total stored under that cleaner's
    /// id, and a roll below the total picks an entry whose running total exceeds it. Example:
    /// weights 5, 0, 3 store A→5 and C→8; a roll of 6 fails A (5 is not above 6) and picks C.
    /// </summary>
    private void FetchCharatorReward()
    {
        List<Data.Beans.t_cleanerBean> beanList = Singleton<BeanManager>.Instance.GetLockedCleanerBeans();
        // With no locked cleaners left, the prize falls back to the coin icon and mBestReward
        // stays null, which OnSlotsClose saves as -1.
        if (beanList.Count == 0)
        {
            mBestReward = null;
            mRewardImg.sprite = Resources.Load<Sprite>("UI/Slots/coin10");
            return;
        }
        Dictionary<int, int> cumulativeWeights = new Dictionary<int, int>();
        int total = 0;
        for (int i = 0; i < beanList.Count; i++)
        {
            int weightValue = beanList[i].weight;
            // Zero-weight cleaners get no entry, so they can never be drawn.
            if (weightValue == 0)
            {
                continue;
            }
            total += weightValue;
            cumulativeWeights.Add(beanList[i].t_id, total);
        }
        // The upper bound is exclusive, so randValue ranges from 0 to total-1. If every weight is 0 the
        // map is empty and the code falls through to the coin icon.
        int randValue = UnityEngine.Random.Range(0, total);
        // Compare with Probability criterion in ps map
        foreach (KeyValuePair<int, int> item in cumulativeWeights)
        {
            if (item.Value > randValue)
            {
                foreach (Data.Beans.t_cleanerBean bean in beanList)
                {
                    if (item.Key == bean.t_id)
                    {
                        mBestReward = bean;
                        mRewardImg.sprite = Resources.Load<Sprite>(string.Format("UI/Slots/{0}", bean.slotsIcon));
                        return;
                    }
                }
            }
        }
        mBestReward = null;
        mRewardImg.sprite = Resources.Load<Sprite>("UI/Slots/coin10");
    }
    /// <summary>
    /// Restores the prize saved at close by matching its id against the cleaners that are still
    /// locked.
    /// </summary>
    private void FetchLastCloseInfo()
    {
        List<Data.Beans.t_cleanerBean> beanList = Singleton<BeanManager>.Instance.GetLockedCleanerBeans();
        int last_id;
        if (!Singleton<GameData>.Instance.commonData.SlotsCloseInfo.ContainsKey(mInfoKey))
        {
            last_id = -1;
        }
        else
        {
            // The key holds the prize id (a long once read back from the save), -1 when none was saved.
            last_id = Convert.ToInt32(Singleton<GameData>.Instance.commonData.SlotsCloseInfo[mInfoKey]);
        }
        mBestReward = null;
        foreach (Data.Beans.t_cleanerBean bean in beanList)
        {
            if (bean.t_id == last_id)
            {
                mBestReward = bean;
                mRewardImg.sprite = Resources.Load<Sprite>(string.Format("UI/Slots/{0}", bean.slotsIcon));
            }
        }
        // A missing key, a saved -1, or a cleaner unlocked since closing leaves no match, so a new
        // prize is drawn and the hour restarts.
        if (mBestReward == null)
        {
            RefreshReward();
        }
    }
}
