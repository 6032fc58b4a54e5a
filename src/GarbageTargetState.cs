/*
 * State of garbage assigned to cleaners, which leaves either to GarbageMoveByCleaner or to
 * GarbageMove, where it walks to the player.
 */
using UnityEngine;
using FennoDor.FSM;

public class GarbageTargetState : FSMState
{
    private Garbage garbage;
    public GarbageTargetState(Garbage garbage)
    {
        this.garbage = garbage;
        StateType = StateType.GarbageTarget;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.GarbageToMoveByCleaner, StateType.GarbageMoveByCleaner);
        AddTransition(TransitionType.GarbageToMove, StateType.GarbageMove);
    }

}
