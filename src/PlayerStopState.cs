/*
 * Halts the car while its head collider overlaps garbage or a cleaner: entering adds
 * TemporaryStop, which zeroes speed in Player.Update, and once the overlap clears Act sets
 * triggerMove so Reason returns to the move state, whose entry removes the buffer.
 */
using FennoDor.FSM;

/// <summary>
/// 玩家 停车状态
/// </summary>
public class PlayerStopState : FSMState
{
    Player player;

    bool triggerMove = false;

    public PlayerStopState(Player player)
    {
        this.player = player;
        StateType = StateType.PlayerStop;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.PlayerToMove, StateType.PlayerMove);
    }

    public override void DoBeforeLeaving()
    {
        triggerMove = false;
    }

    public override void DoAfterEntering(params object[] paras)
    {
        player.AddBuffer(BufferID.TemporaryStop);
    }

    public override void Reason(float dt, params object[] paras)
    {
        if (triggerMove)
        {
            player.fsm.PerformTransition(TransitionType.PlayerToMove);
        }
    }

    public override void Act(float dt, params object[] paras)
    {
        if (!player.CheckCarHeadColliderGarbage())
        {
            triggerMove = true;
        }
    }
}
