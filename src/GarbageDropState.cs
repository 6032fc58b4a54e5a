/*
 * Final state: the garbage arcs from its carriers to the player's drop point. It is then removed
 * from each cleaner and handed to GarbageManager by index for destruction.
 */
using UnityEngine;
using FennoDor;
using FennoDor.FSM;
using FennoDor.TimerTween;

public class GarbageDropState : FennoDor.FSM.FSMState
{
    private Garbage garbage;
    private FennoDor.TimerTween.Timer dropTimer;

    public GarbageDropState(Garbage garbage)
    {
        this.garbage = garbage;

        this.StateType = StateType.GarbageDrop;
    }

    public override void DoAfterEntering(params object[] paras)
    {
        // Detaches the piece from the cleaner so the world-space tween is not shifted by the
        // cleaner's movement.
        this.garbage.obj.transform.parent = null;

        var wiggle = this.garbage.GetWiggleObj().GetComponent<WiggleEffect>();
        if (wiggle != null)
            wiggle.StopWiggle(true);

        //curve drop
        var startPos = this.garbage.obj.transform.position;
        var toPos = SingletonMonoBehaviour<GameCenter>.Instance.player.garbageDropTran.position;
        // The control point sits 30% of the way along and 2 units higher, giving a quadratic
        // Bezier arc traced over 0.3 seconds.
        var controlPoint = startPos + (toPos - startPos) * 0.3f;
        controlPoint.y += 2;

        dropTimer = TimerTween.Value(0, 1, 0.3f,
            (float v) =>
            {
                this.garbage.obj.transform.position = BezierExt.InterpVector3(startPos, toPos, controlPoint, v);
                // Scale follows 1 - v clamped to 0.7..1: v = 0.2 gives 0.8, and from v = 0.3 on it
                // stays at 0.7.
                this.garbage.obj.transform.localScale = Vector3.one * Mathf.Clamp((1f - v), 0.7f, 1f);
            },
            () =>
            {
                for (int i = 0; i < this.garbage.cleanerList.Count; i++)
                {
                    var cleaner = this.garbage.cleanerList[i];
                    cleaner.RemoveGarbage(this.garbage);
                }
                SingletonMonoBehaviour<GarbageManager>.Instance.TargetToDestroy(garbage.index);
            });

        dropTimer.Start();
    }

    public override void Destroy()
    {
        // Cancels an unfinished drop tween so its completion callback cannot run after the state
        // is torn down.
        if (this.dropTimer != null)
            this.dropTimer.Cancel();
    }
}
