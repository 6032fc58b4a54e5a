/*
 * State for garbage that is shown and can be picked. Entering shows the visible part and tells
 * GarbageManager the index moved from hidden to candidate. Reason watches for the box leaving the
 * active trigger layer, and Act performs the move back to hidden.
 */
using UnityEngine;
using FennoDor;

public class GarbageCandidateState : FennoDor.FSM.FSMState
{
    private Garbage garbage;

    private bool triggerTarget = false;
    private bool triggerHidden = false;

    private float checkDuration = 0.5f;

    public GarbageCandidateState(Garbage garbage)
    {
        this.garbage = garbage;
        this.StateType = StateType.GarbageCandidate;
    }

    public override void InitTransitions()
    {
        this.AddTransition(TransitionType.GarbageToHidden, StateType.GarbageHidden);
        this.AddTransition(TransitionType.GarbageToTarget, StateType.GarbageTarget);
    }

    public override void Act(float dt, params object[] paras)
    {
        if (this.triggerTarget)
        {
            this.garbage.fsm.PerformTransition(TransitionType.GarbageToTarget);
        }
        else if (this.triggerHidden)
        {
            // Passing true makes the hidden state report the move back to GarbageManager.
            this.garbage.fsm.PerformTransition(TransitionType.GarbageToHidden, true);
        }
    }

    public override void Reason(float dt, params object[] paras)
    {
        // While the player is heading to the building that owns this garbage, no check runs, so
        // the piece stays a candidate.
        if(SingletonMonoBehaviour<GameCenter>.Instance.player.targetBuidingName != ""
            && SingletonMonoBehaviour<GameCenter>.Instance.player.targetBuidingName == garbage.belongBuildingName)
        {
            return;
        }

        // The 0.5 second countdown is not restored when leaving, so it delays checks only during
        // this instance's first half second as a candidate.
        this.checkDuration -= dt;

        if(checkDuration < 0)
        {
            if (!this.triggerHidden)
            {
                if (!PhysicsExt.CheckBoxCollider(this.garbage.boxCollider, 1 << LayerConfig.garbageActiveTriggerLayer))
                {
                    this.triggerHidden = true;
                    return;
                }
            }
        }
    }

    public override void DoBeforeLeaving()
    {
        this.triggerTarget = false;
        this.triggerHidden = false;
    }

    public override void DoAfterEntering(params object[] paras)
    {
        this.garbage.ShowConcrete();
        SingletonMonoBehaviour<GarbageManager>.Instance.HiddenToCandidate(garbage.index);
    }
}
