/*
 * A cleaner carries its load to the player, taking the left or right drop slot depending on which
 * side of the player it approaches from. It switches to CleanerDropTarget once it is within 0.5 of
 * its navigation destination.
 */
using UnityEngine;

public class CleanerMoveBackWithTargetState : FennoDor.FSM.FSMState
{
    private Cleaner cleaner;

    /// <summary>
    /// Target pos of playe
    /// </summary>
    private Transform targetDropTran;

    private bool triggerDrop;

    public CleanerMoveBackWithTargetState(Cleaner cleaner)
    {
        this.cleaner = cleaner;
        StateType = StateType.CleanerMoveBackWithTarget;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.CleanerToDropTarget, StateType.CleanerDropTarget);
    }

    public override void Act(float dt, params object[] paras)
    {
        if (triggerDrop)
        {
            cleaner.fsm.PerformTransition(TransitionType.CleanerToDropTarget);
            return;
        }
    }

    public override void Reason(float dt, params object[] paras)
    {
        if (!triggerDrop)
        {
            // Measures against agent.destination, which is the slot position set on the previous
            // tick or on entry.
            if (Vector3.Distance(cleaner.obj.transform.position, cleaner.agent.destination) < 0.5f)
            {
                triggerDrop = true;
                return;
            }
        }
        // Re-aims each tick so the cleaner follows the slot as the player moves.
        cleaner.agent.SetDestination(targetDropTran.position);
    }

    public override void DoBeforeLeaving()
    {
        // Reset so the next entry does not drop at once.
        triggerDrop = false;
    }

    public override void DoAfterEntering(params object[] paras)
    {
        cleaner.PlayMove();

        Vector3 relativeVec = (cleaner.obj.transform.position - SingletonMonoBehaviour<GameCenter>.Instance.player.obj.transform.position).normalized;
        Vector3 faceVec = SingletonMonoBehaviour<GameCenter>.Instance.player.obj.transform.forward;

        // If the cross product's y is positive, the left slot is used. For example, with the
        // player facing +z and the cleaner at +x, (1,0,0)×(0,0,1) has y = -1, so the right slot is
        // used.
        if (Vector3.Cross(relativeVec, faceVec).y > 0)
        {
            targetDropTran = SingletonMonoBehaviour<GameCenter>.Instance.player.AssignDropPosLeft();
        }
        else
        {
            targetDropTran = SingletonMonoBehaviour<GameCenter>.Instance.player.AssignDropPosRight();
        }

        cleaner.agent.SetDestination(targetDropTran.position);
    }
}
