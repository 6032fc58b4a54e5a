/*
 * Animates one man with DOTween. It first makes a single-point linear move whose length is
 * distance units × 0.3 s. A plain move then cheers ("huanhu") at double scale and turns to 90°,
 * and a carrying move then throws its garbage and walks to an end point. The stored callback fires
 * one second after the cheer turn, or when the thrown garbage lands. With isLast set, every tween
 * update posts the elapsed fraction as progress.
 */
using DG.Tweening;
using AlbeRex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SLBuriedManItem : MonoBehaviour
{
    public Animator mAnimator;
    Tweener _moveAnimation;
    /// <summary>
    /// Seconds per distance unit.
    /// </summary>
    float perDistanceTime = 0.3f;
    /// <summary>
    /// Kept so ManWalk reuses the same duration as the carry.
    /// </summary>
    float distanceCount = 0f;

    /// <summary>
    /// A single slot, so starting a new animation replaces any pending callback.
    /// </summary>
    System.Action _callBack = null;
    public Transform HeadPos;
    public void StartAnimation(Vector3 destion,Vector3 EndLookAt,float _distanceCount=3f, System.Action callBack = null,bool isLast =false)
    {
        distanceCount = _distanceCount;
        _callBack = callBack;
        // Only x and z change; the man keeps his height.
        Vector3 end = new Vector3(destion.x, transform.localPosition.y, destion.z);
        // Undoes the double scale the cheer applies, so a reused pooled man starts at normal size.
        mAnimator.transform.localScale = Vector3.one;
        // SetLookAt keeps the man facing EndLookAt rather than his direction of travel.
        _moveAnimation = transform.DOLocalPath(new Vector3[] {end }, distanceCount * perDistanceTime, PathType.Linear, PathMode.Full3D, 10).SetLookAt(EndLookAt).OnComplete(()=> {
            OnMoveAnimationEnded(EndLookAt);
        }).OnUpdate(()=> {
            if(isLast)
            {
                AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageDealStepKey, _moveAnimation.ElapsedDirectionalPercentage());
            }
           
        });
        mAnimator.Play("run", 0, 0);
    }

    public void StartAnimationOnBuried(Vector3 destion,Vector3 garbageDes,Vector3 EndPos,float _distanceCount = 3f, SLGarbageBuriedItem garbage=null, System.Action callBack = null, bool isLast=false)
    {
        distanceCount = _distanceCount;
        _callBack = callBack;
        Vector3 end = new Vector3(destion.x, transform.localPosition.y, destion.z);
        // Garbage is shown four times larger while carried.
        garbage.transform.localScale = Vector3.one * 4f;
        mAnimator.transform.localScale = Vector3.one;
        _moveAnimation = transform.DOLocalPath(new Vector3[] { end }, distanceCount * perDistanceTime, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).SetLookAt(garbageDes).OnComplete(()=> {
            // Detaching the piece from the head before the throw stops it following the man's
            // walk.
            garbage.transform.SetParent(SLBuriedManControl.instance.mGarbageControl.transform);
            OnBuriedAnimationEnded(garbage, garbageDes,EndPos,isLast);
        }).OnUpdate(()=> {
            if (isLast)
            {
                AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageDealStepKey, _moveAnimation.ElapsedDirectionalPercentage());
            }
        });
        mAnimator.Play("run");
    }


    void OnBuriedAnimationEnded(SLGarbageBuriedItem garbage,Vector3 des,Vector3 manEnd,bool isLast)
     {
        // Random spread of ±0.5 on x and z and 0 to 0.5 upward, so thrown pieces don't stack on
        // one point.
        des += new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0f, 0.5f), Random.Range(-0.5f, 0.5f));
        mAnimator.Play("throw", 0, 0);
        // The throw plays at half speed; ManWalk restores speed 1 after 0.2 s.
        mAnimator.speed = 0.5f;
        garbage.transform.DOMove(des, 0.5f).OnComplete(()=> {
            Ended();
            if(isLast)
            {
                AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageDealStepEndKey);
            }
        });

        // The walk runs in parallel with the garbage flight, which alone triggers the callback.
        StartCoroutine(ManWalk(manEnd));
     }

    IEnumerator ManWalk(Vector3 end)
    {
        yield return new WaitForSeconds(0.2f);
        transform.LookAt(end);
        mAnimator.speed = 1f;
        mAnimator.Play("walk", 0, 0);
        // Uses the same distance units as the carry, so the walk takes as long.
        transform.DOLocalMove(end, distanceCount * perDistanceTime, false).OnComplete(()=> {

        });
    }

    private void OnMoveAnimationEnded(Vector3 look)
    {
        mAnimator.Play("huanhu", 0, 0);
        mAnimator.transform.localScale = Vector3.one * 2f;
        transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 1f).OnComplete(()=> {
            // The callback fires one second after the turn finishes.
            Invoke("Ended", 1f);
        });
    }

    private void Ended()
    {
        _callBack?.Invoke();
    }
    private void FixedUpdate()
    {
        AnimatorStateInfo state = mAnimator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime above 1 means the cheer clip has completed a pass; restarting it keeps
        // the cheer looping.
        if(state.normalizedTime > 1.0f && state.IsName("huanhu"))
        {
            mAnimator.Play("huanhu", 0, 0);
        }
    }
}
