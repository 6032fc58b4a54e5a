/*
 * Alternates a gold and a diamond reward on a 60-second countdown. A coroutine counts down once a
 * second, then shows gold on odd rounds and diamond on even rounds. When the shown reward
 * finishes, the timer resets to 60 and the next countdown starts.
 */
using System.Collections;
using UnityEngine;

public class LimitedRewardControl : MonoBehaviour
{
    public LimitedRewardArea mGold;
    public LimitedRewardArea mDiamond;
    int _CurrentShow;//当前正在显示那个金币还是钻石
    int _currentTime = 60;//当前倒计时
    bool isOnCountDown;
    void Start()
    {
        mGold.gameObject.SetActive(false);
        mDiamond.gameObject.SetActive(false);
        // Started by name so SetViewActive can stop it by the same name.
        StartCoroutine("StartCoundDown");
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    private IEnumerator StartCoundDown()
    {
        while (_currentTime > 0)
        {
            yield return new WaitForSeconds(1);
            _currentTime--;
        }
        //倒计时完成
        isOnCountDown = false;
        // The first round makes the counter 1 and shows gold; the second makes it 2 and shows
        // diamond.
        _CurrentShow++;
        if (_CurrentShow % 2 == 1)
            mGold.PlayAnimation(OnAnimationEnd);
        else
            mDiamond.PlayAnimation(OnAnimationEnd);

    }
    public void SetViewActive(bool active)
    {
        transform.gameObject.SetActive(active);
        if (active)
        {
            // At 0, a reward is already showing, so no new countdown starts. Otherwise the
            // countdown restarts from the remaining seconds, because deactivating the object stops
            // its coroutines.
            if (_currentTime == 0)
            {
                return;
            }
            StopCoroutine("StartCoundDown");
            StartCoroutine("StartCoundDown");
        }
    }


    void OnAnimationEnd()
    {
        _currentTime = 60;
        // Restarts only after a reward closes, so the two rewards never overlap.
        StartCoroutine("StartCoundDown");
    }
}
