/*
 * State for garbage not yet in play. Entering hides the visible part of "Normal" garbage and shows
 * building-owned garbage. When entered with true as the first parameter, it reports the move back
 * from candidate to GarbageManager. Reason flags promotion to candidate, and Act performs it on
 * the following step.
 */
using UnityEngine;
using FennoDor;

public class GarbageHiddenState : FennoDor.FSM.FSMState
{
    private Garbage garbage;

    private bool triggerCandidate = false;

    public GarbageHiddenState(Garbage garbage)
    {
        this.garbage = garbage;

        this.StateType = StateType.GarbageHidden;
    }

    public override void InitTransitions()
    {
        this.AddTransition(TransitionType.GarbageToCandidate, StateType.GarbageCandidate);
    }

    public override void DoAfterEntering(params object[] paras)
    {
        if (garbage.belongBuildingName != "Normal")
        {
            this.garbage.ShowConcrete();
        }
        else
        {
            this.garbage.HideConcrete();
        }

        // Entry without parameters, or with false, skips the GarbageManager report.
        if (paras != null && paras.Length > 0)
        {
            if ((bool)paras[0])
                SingletonMonoBehaviour<GarbageManager>.Instance.CandidateToHidden(garbage.index);
        }
    }

    public override void DoBeforeLeaving()
    {
        this.triggerCandidate = false;
    }

    public override void Act(float dt, params object[] paras)
    {
        if (this.triggerCandidate)
        {
            this.garbage.fsm.PerformTransition(TransitionType.GarbageToCandidate);
        }
    }

    public override void Reason(float dt, params object[] paras)
    {
        if (!this.triggerCandidate)
        {
            // Normal garbage becomes a candidate once its box overlaps the active trigger layer.
            if (PhysicsExt.CheckBoxCollider(this.garbage.boxCollider, 1 << LayerConfig.garbageActiveTriggerLayer)
                && garbage.belongBuildingName == "Normal")
            {
                this.triggerCandidate = true;
                return;
            }
        }

        // Garbage of the building the player is heading to becomes a candidate without any overlap
        // test.
        if (SingletonMonoBehaviour<GameCenter>.Instance.player.targetBuidingName != ""
            && garbage.belongBuildingName == SingletonMonoBehaviour<GameCenter>.Instance.player.targetBuidingName)
        {
            this.triggerCandidate = true;
        }
    }
}
