/*
 * Starts the throw animation on entry and defines no per-tick logic of its own; it can leave
 * toward CleanerMoveBackToCar or CleanerMoveForthToTarget.
 */
using UnityEngine;

public class CleanerPlayDropAnimState : FennoDor.FSM.FSMState
{
    private Cleaner cleaner;

    public CleanerPlayDropAnimState(Cleaner cleaner)
    {
        this.cleaner = cleaner;

        StateType = StateType.CleanerPlayDropAnim;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.CleanerToMoveBackToCar, StateType.CleanerMoveBackToCar);
        AddTransition(TransitionType.CleanerToMoveForthToTarget, StateType.CleanerMoveForthToTarget);
    }

    public override void DoAfterEntering(params object[] paras)
    {
        cleaner.PlayThrow();
    }
}
