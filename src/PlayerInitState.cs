/*
 * Starting state: each Act adds elapsed time and probes the head collider for a building trigger,
 * and Reason moves to the build state as soon as one is found, otherwise to the move state once
 * more than 1 of accumulated time has passed.
 */
using FennoDor.FSM;

/// <summary>
///  玩家 初始状态
/// </summary>
public class PlayerInitState : FSMState
{
    Player player;

    float accumulatedTime = 0f; // 累积时间

    bool triggerBuilding; // 是否触发建筑

    public PlayerInitState(Player player)
    {
        this.player = player;
        StateType = StateType.PlayerInit;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.PlayerToMove, StateType.PlayerMove);
        AddTransition(TransitionType.PlayerToBuild, StateType.PlayerBuild);
    }

    public override void Reason(float dt, params object[] paras)
    {
        // The !triggerBuilding test gives the building priority, so a car placed inside a trigger
        // goes straight to building.
        if (accumulatedTime > 1f && !triggerBuilding)
        {
            player.fsm.PerformTransition(TransitionType.PlayerToMove);
        }
        else if (triggerBuilding)
        {
            player.fsm.PerformTransition(TransitionType.PlayerToBuild);
        }
    }

    public override void Act(float dt, params object[] paras)
    {
        accumulatedTime += dt;
        // The probe also stores the target building name that PlayerBuildState reads later.
        if (player.GetColliderBuildingName() != "")
        {
            triggerBuilding = true;
        }
        else
        {
            triggerBuilding = false;
        }
    }

    public override void DoAfterEntering(params object[] paras)
    {
    }

    public override void DoBeforeLeaving()
    {
        accumulatedTime = 0f;
        triggerBuilding = false;
    }
}
