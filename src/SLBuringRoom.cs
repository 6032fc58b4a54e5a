/*
 * Runs the burning-room stage. Begin resets the room and starts the man's push animation. When the
 * garbage-reaches-fire notification arrives, the door animation plays; once it finishes, the man
 * is cleared and a door-closed notification is posted. OnFire then runs a coroutine that dissolves
 * the in-use garbage over 50 ticks of 0.1 seconds each, posting progress on every tick. On the
 * final tick it posts fire-ended and step-end notifications, hides the garbage and shows the
 * little lights.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using AlbeRex;
using UnityEngine;

public class SLBuringRoom : SLGarbageBuriedBase
{

    public GameObject mDoor;
    public Animator mAnimator;
    public SLBuriedManControl mManControl;
    public GameObject mFireEffect;

    /// <summary>
    /// Door pitch written by RestInfo while the animator is off, so each run starts from the same
    /// door pose.
    /// </summary>
    private float xAngle = -160.4f;

    private void Awake()
    {
        EventManager.instance.AddObserver(NotificationKey.OnGarbageBurningGarBageSuccessKey, this, OnGarbageEnded);
    }

    private void OnDestroy()
    {
        EventManager.instance.RemoveAllObserver(this);
    }


    /// <summary>
    /// 当当前垃圾到达火源旁
    /// </summary>
    /// <param name="obj"></param>
    private void OnGarbageEnded(object obj) {
        //垃圾到达之后，开始动画并关闭燃烧房
        BeginCloseDoor();
    }

    /// <summary>
    /// 当人物动画执行结束
    /// </summary>
    /// <param name="obj"></param>
    private void OnManEnded(object obj) {
        mManControl.Clear();
    }

    /// <summary>
    /// 开始
    /// </summary>
    public override void Begin()
    {
        base.Begin();
        // Resetting before the push puts fire progress, door pose, effect and lights back at their
        // start state.
        RestInfo();
        StartPushGarbage();
    }


    /// <summary>
    /// Number of ticks in a full burn; at 0.1 seconds per tick, a burn needs about five seconds of
    /// held fire.
    /// </summary>
    private int TotalCount = 50;
    /// <summary>
    /// 重置信息
    /// </summary>
    public override void RestInfo()
    {
        base.RestInfo();
        mFireEffect.SetActive(false);

        // The animator is disabled so the manual door angle below is not overwritten by the clip.
        mAnimator.enabled = false;
        mDoor.transform.localEulerAngles = new Vector3(xAngle, 0, 0);

        _current = 0;
        _isFire = false;

        SLGarbageDealControl.instance.mLightsControl.mBurnLights.HiddenAllLittleLights();
    }

    private bool _isFire = false;
    private int _current = 0;

    /// <summary>
    /// Passing false stops the burn but keeps _current, so the next press resumes at the same
    /// dissolve amount.
    /// </summary>
    public void OnFire(bool isFire) {
        if (!isFire)
        {
            mFireEffect.SetActive(false);
            _isFire = false;
            StopCoroutine("Fire");
            return;
        }
        // Repeated true calls are ignored while burning. Fire sets _isFire on its first step,
        // which runs synchronously inside StartCoroutine.
        if (!_isFire)
        {
            mFireEffect.SetActive(true);
            // Stopping by name first keeps a single Fire coroutine running; a stop by name only
            // affects coroutines that were started by name.
            StopCoroutine("Fire");
            StartCoroutine("Fire");
        }
    }

    IEnumerator Fire() {
        _isFire = true;
        // The in-use list is fetched once per start, so items added during the burn are not
        // dissolved.
        var gars = mManControl.mGarbageControl.FetchOnUseItems();
        while (true)
        {
            _current++;
            // With TotalCount 50, ticks 1 to 50 dissolve from 0.02 to 1.0, and tick 51 runs this
            // ending branch.
            if (_current > TotalCount) {
                EventManager.instance.PostNotification(NotificationKey.OnGarbageBurningFireEndedKey, null);
                mManControl.mGarbageControl.HiddenAll();
                SLGarbageDealControl.instance.mLightsControl.ShowLittleLights();
                EventManager.instance.PostNotification(NotificationKey.OnGarbageDealStepEndKey, null);
                mFireEffect.SetActive(false);
                _isFire = false;
                _current = 0;
                yield break;
            }

            foreach (var g in gars)
            {
                foreach (var m in g.mMaterials)
                {
                    // Each tick tweens _DissolveAmount to current/total over 0.1 s, matching the
                    // wait; for example, tick 25 targets 0.5.
                    m.DOFloat((_current * 1f) / TotalCount, "_DissolveAmount", 0.1f);
                }
            }


            // Progress uses the same fraction, so observers see 0.02 up to 1.0.
            EventManager.instance.PostNotification(NotificationKey.OnGarbageDealStepKey, (_current * 1f) / TotalCount);
            yield return new WaitForSeconds(0.1f);
        }
  
    }

    IEnumerator StartUpdate() {
        bool isEnd = false;
        while (!isEnd)
        {
            AnimatorStateInfo stateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
            // Waits until the door clip reaches normalizedTime 1 on layer 0; the name check keeps
            // the end of a different state from ending the wait.
            if (stateInfo.normalizedTime >= 1.0f && stateInfo.IsName("DoorAnimation"))
            {
                isEnd = true;
            }

            // Polled once per frame.
            yield return null;
        }
        mManControl.Clear();
        EventManager.instance.PostNotification(NotificationKey.OnGarbageBurningCloseDoorKey, null);
    }


    private void BeginCloseDoor() {
        mAnimator.enabled = true;
        mAnimator.Play("DoorAnimation", 0, 0f);
        StartCoroutine("StartUpdate");
    }


    private void StartPushGarbage()
    {
        mManControl.StartBurnAnimation();
    }
}
