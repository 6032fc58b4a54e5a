/*
 * Plays the collection car's move clip on Begin. When an animation-ended notification named
 * OnRecircleCarMoveEnd arrives, it stops the animator and posts compress car-move-ended. RestInfo
 * moves the car back to mStart.
 */
using AlbeRex;
using UnityEngine;

public class SLGarbageCompressCarRecircle : SLGarbageBuriedBase
{
    public GameObject mCar;
    public Transform mStart;
    public Animator ani;

    private void Start()
    {
        EventManager.instance.AddObserver(NotificationKey.OnAnimationEndedKey, this, OnAnimationEnded);
    }

    public override void Begin()
    {
        base.Begin();
        ani.enabled = true;
        ani.Play("GarbageCarMoveAni", 0, 0f);
    }

    public override void RestInfo()
    {
        base.RestInfo();
        mCar.transform.localPosition = mStart.localPosition;
    }

    private void OnAnimationEnded(object obj)
    {
        // Every listener shares the animation-ended key, so other clip names are ignored here.
        if ((obj as string).Equals("OnRecircleCarMoveEnd"))
        {
            ani.enabled = false;
            EventManager.instance.PostNotification(NotificationKey.OnGarbageCompressCarMoveEndKey, null);
        }
    }
}
