/*
 * A cleaner walks to the last garbage in its target list: straight to it when its power covers the
 * weight, otherwise to a numbered worker slot on the garbage. On coming within 0.2, it idles,
 * marks its arrival, notifies the garbage, and dispatches event "400" with its position.
 */
using UnityEngine;

public class CleanerMoveForthToTargetState : FennoDor.FSM.FSMState
{
    private Cleaner cleaner;

    private bool isArrive;

    public CleanerMoveForthToTargetState(Cleaner cleaner)
    {
        this.cleaner = cleaner;
        StateType = StateType.CleanerMoveForthToTarget;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.CleanerToMoveBackWithTarget, StateType.CleanerMoveBackWithTarget);
        AddTransition(TransitionType.CleanerToMoveFollowTarget, StateType.CleanerMoveFollowTarget);
        AddTransition(TransitionType.CleanerToMoveForthToTarget, StateType.CleanerMoveForthToTarget);
    }

    public override void DoAfterEntering(params object[] paras)
    {
        cleaner.PlayMove();
        Garbage garbage = cleaner.targetGarbageList[cleaner.targetGarbageList.Count - 1];
        // For example, power 5 goes straight to garbage of weight 3, but for weight 8 with cleaner
        // index 1 it heads to the child "workerPos/pos1".
        if (garbage.weight <= cleaner.power)
        {
            cleaner.agent.SetDestination(garbage.obj.transform.position);
            return;
        }

        int cleanerIdx = garbage.GetCleanerIndex(cleaner);
        string slotPath = "workerPos/pos" + cleanerIdx;
        // The garbage model must have that slot child, or Find returns null and reading position
        // throws.
        cleaner.agent.SetDestination(garbage.obj.transform.Find(slotPath).position);
    }

    public override void DoBeforeLeaving()
    {
        isArrive = false;
    }

    public override void Act(float dt, params object[] paras)
    {

    }

    public override void Reason(float dt, params object[] paras)
    {
        // After arriving, the cleaner waits here until another transition moves it on; isArrive is
        // cleared on leaving.
        if (isArrive)
        {
            return;
        }

        if (Vector3.Distance(cleaner.agent.destination, cleaner.obj.transform.position) < 0.2f)
        {
            cleaner.PlayIdle();
            isArrive = true;
            cleaner.arriveAtGarbage = true;
            cleaner.targetGarbageList[cleaner.targetGarbageList.Count - 1].OnCleanerArrive(cleaner);

            Singleton<EventDispatcher>.Instance.DispatchEvent("400", cleaner.obj.transform.position);
        }
    }
}
