/*
 * Driving state: each Act probes the head collider, and Reason leaves for the build state on a
 * building trigger or for the stop state on garbage or a cleaner.
 */
using FennoDor.FSM;
using FennoDor.Window;
using Data.Beans;

/// <summary>
/// 玩家 移动状态
/// </summary>
public class PlayerMoveState : FSMState
{
    Player player;
    bool triggerStop = false;
    bool triggerBuild = false;

    public PlayerMoveState(Player player)
    {
        this.player = player;
        StateType = StateType.PlayerMove;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.PlayerToStop, StateType.PlayerStop);
        AddTransition(TransitionType.PlayerToBuild, StateType.PlayerBuild);
    }

    public override void Reason(float dt, params object[] paras)
    {
        //触碰垃圾 变成 停车状态
        if (triggerStop)
        {
            player.fsm.PerformTransition(TransitionType.PlayerToStop);
        }
        //触碰建筑 变成 建筑状态
        else if (triggerBuild)
        {
            player.fsm.PerformTransition(TransitionType.PlayerToBuild);
        }
    }

    public override void Act(float dt, params object[] paras)
    {
        bool bIsPointerOverGameObject = false;
        if (UnityEngine.Input.touchCount > 0)
        {
            bIsPointerOverGameObject = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.GetTouch(0).fingerId);

        }

        if (UnityEngine.Input.GetMouseButtonDown(0) && !bIsPointerOverGameObject)
        {
            t_carBean carBean = Singleton<BeanManager>.Instance.GetCarBean(Singleton<GameData>.Instance.commonData.CarId);
            //点减速在车速中实行  而不是每次点击立即生效
        }

        //检测是否碰到建筑
        if (player.GetColliderBuildingName() != "")
        {
            triggerBuild = true;
            return;
        }

        //检测是否碰到垃圾
        if (player.CheckCarHeadColliderGarbage())
        {
            triggerStop = true;
            return;
        }
    }

    public override void DoBeforeLeaving()
    {
        // Resetting here keeps a stale flag from sending the car straight back out on the next
        // entry.
        triggerStop = false;
        triggerBuild = false;
    }

    public override void DoAfterEntering(params object[] paras)
    {
        // The stop and build states add this buffer on entry; removing it lets Player.Update give
        // a non-zero speed again.
        player.RemoveBuffer(BufferID.TemporaryStop);
    }

    public override void Destroy()
    {
    }
}
