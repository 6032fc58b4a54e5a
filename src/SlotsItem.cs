/*
 * One reel column of the slot machine. OnOpen records each image's starting position and fills the
 * images with the panel's sprites. StartCircleWithCircles sets how many sprite steps to spin;
 * chained DOTween moves then keep recycling the front image to the top with the next sprite until
 * the target lands, and the Animator plays "SlotsItemAni". IsRound stays true from Begin until an
 * OnAnimationEndedKey notification reading "SlotsSlefAni" arrives, and SlotsPanl polls it to know
 * whether the reel is busy.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using AlbeRex;

public class SlotsItem : MonoBehaviour
{

    public SlotsPanl mParent;                //上层
    public List<Image> mItems;                //自己属性
    public Transform mDestination;               //目的地
    public Vector3 mTopPosition;                        //顶部位置
    private float DefatulTime = .05f;
    private List<Vector3> defaultPos = new List<Vector3>();
    private int _currentIndex = 1;
    private Animator _ani;
    private int _totalIndex ;
    int index = 0;

    public bool IsRound;


    void Start()
    {
        _ani = transform.GetComponent<Animator>();
        _ani.enabled = false;
        EventManager.instance.AddObserver(NotificationKey.OnAnimationEndedKey, this, OnSelfAnimationEnded);
    }

    private void OnDestroy()
    {
        EventManager.instance.RemoveAllObserver(this);
    }

    public void OnOpen()
    {
        for (int i = 0; i < mItems.Count; i++)
        {
            defaultPos.Add(mItems[i].transform.position);
            mItems[i].sprite = mParent.Sprites[i];
        }
        mTopPosition = mItems[mItems.Count - 1].transform.position;
    }

    public void StartCircleWithCircles(int circle, int stopIndex, float delay)
    {
        // Example: 3 circles, 9 sprites and stopIndex 4 give 31 steps; 31 % 9 = 4, so the image
        // dropped at step 31 shows Sprites[4].
        _totalIndex = circle * mParent.Sprites.Count + stopIndex;
        _currentIndex = stopIndex;
        index = 0;

        if (delay > 0)
        {
            // An empty tween with SetUpdate(true) acts as a timer that ignores Time.timeScale, so
            // later reels start after their stagger.
            DOTween.To((value) => { }, 0, 01, delay).SetUpdate(true).OnComplete(() =>
            {
                Begin();
            });
        }
        else
        {
            Begin();
        }


    }

    private void Begin()
    {
        IsRound = true;
        Animation();
    }

    private void Animation()
    {

        for (int i = 0; i < mItems.Count; i++)
        {
            mItems[i].transform.DOMoveY(mDestination.position.y, (i + 1) * DefatulTime).SetEase(Ease.Linear).SetUpdate(true)
            .onComplete = OnAnimationComplete;

        }

    }


    bool isSelfAni;
    private void OnAnimationComplete()
    {
        // Past step total+5 the spin is over: the list is rotated once more and the Animator takes
        // over. IsRound clears only when the end notification arrives.
        if (index > _totalIndex + 5)
        {
            Image item = mItems[0];
            mItems.Remove(item);
            mItems.Add(item);

            isSelfAni = true;
            _ani.enabled = true;
            _ani.Play("SlotsItemAni", 0, 0f);

            return;
        }
        // Completions after total+2 only advance the counter, so the remaining tween chains stop
        // without being restarted.
        if (index > _totalIndex+2)
        {
            index++;
            return;
        }

        Image image = mItems[0];
        mItems.Remove(image);
        mItems.Add(image);
        image.sprite = mParent.Sprites[index % mParent.Sprites.Count];
        image.transform.position = new Vector3(image.transform.position.x, mTopPosition.y, image.transform.position.z);
        float endValue = mDestination.position.y;

        // The last four drops land on the recorded starting positions, not the destination. Their
        // durations shrink to 0.15, 0.1, 0.05 and 0 seconds for total-1 through total+2, against
        // 0.2 for a normal drop.
        if (index == _totalIndex - 1)
        {
            endValue = defaultPos[0].y;
        }
        if (index == _totalIndex)
        {
            endValue = defaultPos[1].y;
        }
        if (index == _totalIndex + 1)
        {
            endValue = defaultPos[2].y;
        }
        if (index == _totalIndex + 2)
        {
            endValue = defaultPos[3].y;
        }

        float time = DefatulTime * 4;
        var ease = Ease.Linear;
        if (index >= _totalIndex - 1)
        {
            time = DefatulTime * (2 - (index - _totalIndex)) ;


        }

        image.transform.DOMoveY(endValue, time).SetEase(ease).SetUpdate(true)
            .onComplete = OnAnimationComplete;
        index++;

    }

    private void OnSelfAnimationEnded(object obj)
    {
        if (obj.ToString().Equals("SlotsSlefAni") && isSelfAni)
        {
            _ani.enabled = false;
            IsRound = false;
            isSelfAni = false;
        }
    }
}
