/*
 * On entry the cleaner turns over 0.3 seconds toward the player's garbageDropTran, then plays the
 * throw animation and moves every carried garbage into its drop state. The state has no Act or
 * Reason logic. It is left through a transition performed elsewhere, such as
 * Cleaner.onGarbageDropped, whose two targets match the first two transitions declared here.
 */
using UnityEngine;
using FennoDor.FSM;
using FennoDor.TimerTween;

public class CleanerDropTargetState: FSMState
{
    private Cleaner cleaner;

    private Timer dropTimer;
    
    public CleanerDropTargetState(Cleaner cleaner)
    {
        this.cleaner = cleaner;
        this.StateType = StateType.CleanerDropTarget;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.CleanerToMoveBackToCar, StateType.CleanerMoveBackToCar);
        AddTransition(TransitionType.CleanerToMoveForthToTarget, StateType.CleanerMoveForthToTarget);
        AddTransition(TransitionType.CleanerToPatrolFollowCar, StateType.CleanerPatrolFollowCar);
    }

    public override void Act(float dt, params object[] paras)
    {
    }

    public override void Reason(float dt, params object[] paras)
    {
    }

    public override void DoBeforeLeaving()
    {
    }

    public override void DoAfterEntering(params object[] paras)
    {
        dropGarbage();
    }

    public override void Destroy()
    {
        // Cancels a turn that is still in progress.
        dropTimer?.Cancel();
    }


    private void dropGarbage()
    {
        Quaternion startRotation = cleaner.obj.transform.rotation;
        // The direction is taken once on entry, so the turn aims at where the drop point was at
        // that moment.
        Vector3 dir = GameCenter.Instance.player.garbageDropTran.position - cleaner.obj.transform.position;
        dropTimer =  TimerTween.Value(0, 1, 0.3f, (v) =>
        {
            cleaner.obj.transform.rotation = Quaternion.Slerp(startRotation, Quaternion.LookRotation(dir),v);
        }, () =>
        {
            cleaner.PlayThrow();
            if(cleaner.targetGarbageList!=null&&cleaner.targetGarbageList.Count>0)
            {
                for (int i = 0; i < cleaner.targetGarbageList.Count; i++)
                {
                    cleaner.targetGarbageList[i].fsm.PerformTransition(TransitionType.GarbageToDrop);
                }
            }
        });
        dropTimer.Start();
    }
}
