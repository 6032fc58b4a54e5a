/*
 * While in this state, the cleaner's position is copied from a transform passed in on entry every
 * tick. Its NavMesh agent is disabled meanwhile, so pathing does not fight the copying, and it is
 * re-enabled on leaving.
 */
using UnityEngine;

public class CleanerMoveFollowTargetState : FennoDor.FSM.FSMState
{
    private Cleaner cleaner;

    private Transform followTarget;

    public CleanerMoveFollowTargetState(Cleaner cleaner)
    {
        this.cleaner = cleaner;
        StateType = StateType.CleanerMoveFollowTarget;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.CleanerToPlayDropAnim, StateType.CleanerPlayDropAnim);
    }

    public override void DoAfterEntering(params object[] paras)
    {
        // paras[0] must be a Transform; otherwise followTarget is null and Reason throws.
        followTarget = (paras[0] as Transform);
        cleaner.agent.enabled = false;
        cleaner.PlayMove();
    }

    public override void DoBeforeLeaving()
    {
        cleaner.agent.enabled = true;
    }

    public override void Reason(float dt, params object[] paras)
    {
        cleaner.obj.transform.position = followTarget.transform.position;
    }
}
