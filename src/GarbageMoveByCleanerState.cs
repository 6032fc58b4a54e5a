/*
 * State of a garbage being moved by a cleaner; its only exit is GarbageToDrop.
 */
using UnityEngine;
using FennoDor.FSM;

public class GarbageMoveByCleanerState : FSMState
{
    private Garbage garbage;
    public GarbageMoveByCleanerState(Garbage garbage)
    {
        this.garbage = garbage;
        StateType = StateType.GarbageMoveByCleaner;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.GarbageToDrop, StateType.GarbageDrop);
    }
}
