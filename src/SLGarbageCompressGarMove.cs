/*
 * Animates the compressed garbage block. Awake stores its start position, and Begin plays the move
 * clip. The MoveEnd event tells the compress parent, which then calls FollowTheCar. The
 * FollowEnded event posts all-steps-ended. RestInfo restores the stored position and disables the
 * animator.
 */
using AlbeRex;
using UnityEngine;

public class SLGarbageCompressGarMove : SLGarbageBuriedBase
{
    public GameObject mGarbage;
    private Vector3 garbageDefatePos;
    public Animator Ani;

    private void Awake()
    {
        // Captured in Awake before any clip runs, so it holds the scene's initial position.
        garbageDefatePos = mGarbage.transform.localPosition;
    }

    private void Start()
    {
        EventManager.instance.AddObserver(NotificationKey.OnAnimationEndedKey, this, OnAnimationEnded);
    }

    public override void Begin()
    {
        base.Begin();
        Ani.enabled = true;
        Ani.Play("GarbageMove", 0, 0f);
    }

    public void FollowTheCar()
    {
        Ani.enabled = true;
        Ani.Play("GarBageFllowCarAni", 0, 0f);
    }

    public override void RestInfo()
    {
        base.RestInfo();
        mGarbage.transform.localPosition = garbageDefatePos;
        Ani.enabled = false;
    }

    private void OnAnimationEnded(object obj)
    {
        var eventName = obj as string;
        if (eventName.Equals("MoveEnd"))
        {
            //  转运垃圾到车上
            Ani.enabled = false;
            mCopPressParent.OnGarbageMoveEnd();
        }
        if (eventName.Equals("FollowEnded"))
        {
            Ani.enabled = false;
            EventManager.instance.PostNotification(NotificationKey.OnGarbageDealAllStepEndedKey, null);
        }
    }
}
