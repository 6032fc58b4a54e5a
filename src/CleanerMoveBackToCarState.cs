/*
 * A cleaner walks back to the player's dismiss collider, re-aiming at it every tick. When that box
 * detects the cleaner layer, Reason sets a flag, and Act then moves the cleaner to CleanerInit.
 * Every 2 seconds on the way, it asks GarbageManager for new garbage, and on success it heads out
 * again.
 */
using UnityEngine;

public class CleanerMoveBackToCarState : FennoDor.FSM.FSMState
{
    private Cleaner cleaner;

    /// <summary>
    /// Collider on the car
    /// </summary>
    private BoxCollider dismissCollider;

    /// <summary>
    /// 进入触发加入车轮区域
    /// </summary>
    private bool triggerDismiss;

    /// <summary>
    /// This countdown restarts at 2 after each check and is not reset on leaving, so the time left
    /// carries into the next entry.
    /// </summary>
    private float garbageCheckDuration = 2f;

    public CleanerMoveBackToCarState(Cleaner cleaner)
    {
        this.cleaner = cleaner;
        StateType = StateType.CleanerMoveBackToCar;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.CleanerToInit, StateType.CleanerInit);
        AddTransition(TransitionType.CleanerToMoveForthToTarget, StateType.CleanerMoveForthToTarget);
    }

    public override void Act(float dt, params object[] paras)
    {
        if (triggerDismiss)
        {
            cleaner.fsm.PerformTransition(TransitionType.CleanerToInit);
            return;
        }
    }

    public override void Reason(float dt, params object[] paras)
    {
        if (!triggerDismiss)
        {
            // Any collider on the cleaner layer inside the box sets the flag.
            if (PhysicsExt.CheckBoxCollider(dismissCollider, 1 << LayerConfig.cleanerLayer))
            {
                triggerDismiss = true;
                return;
            }
        }

        garbageCheckDuration -= dt;
        if (garbageCheckDuration < 0f)
        {
            garbageCheckDuration = 2f;
            if (SingletonMonoBehaviour<GarbageManager>.Instance.AssiginGarbageToCleaner(cleaner) != null)
            {
                cleaner.fsm.PerformTransition(TransitionType.CleanerToMoveForthToTarget);
                return;
            }
        }
        // The destination is reissued each tick so the cleaner tracks the collider's current
        // position.
        cleaner.agent.SetDestination(dismissCollider.transform.position);
    }

    public override void DoBeforeLeaving()
    {
        // Cleared so the next entry starts walking instead of dismissing at once.
        triggerDismiss = false;
        // 关闭加速特效
        cleaner.HideSpeedUpEff();
    }

    public override void DoAfterEntering(params object[] paras)
    {
        cleaner.PlayMove();

        dismissCollider = SingletonMonoBehaviour<GameCenter>.Instance.player.cleanerDismissCollider;
        cleaner.agent.SetDestination(dismissCollider.transform.position);
    }
}
