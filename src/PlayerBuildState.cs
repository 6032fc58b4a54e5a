/*
 * Runs the car's stop at a building: entering adds TemporaryStop so Player.Update drops speed to
 * zero, fires "Clear_Enter" and turns the camera to the side. After a delay, Act polls until all
 * garbage belonging to the target building is collected, then pauses game time and plays a finish
 * show of preview, camera move and tip window. Both tip callbacks end by setting triggerMove,
 * which Reason turns into the PlayerToMove transition. Shared state includes the player's target
 * fields, GameCenter.duringBuidFinishShow and Time.timeScale.
 */
using FennoDor.FSM;
using FennoDor.Window;
using UnityEngine;
using FennoDor.TimerTween;

/// <summary>
/// 玩家 建筑状态
/// </summary>
public class PlayerBuildState : FSMState
{
    Player player;
    bool triggerMove = false;
    bool buildFinish = false;

    /// <summary>
    /// Counts down in Act; DoAfterEntering replaces this value on every entry, so the first check
    /// runs 3.5 units of dt after entering.
    /// </summary>
    float delayCheckDuration = CheckInterval; // 等待垃圾出现延迟检测
    const float CheckInterval = 2f;
    public PlayerBuildState(Player player)
    {
        this.player = player;
        StateType = StateType.PlayerBuild;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.PlayerToMove, StateType.PlayerMove);
    }

    /// <summary>
    /// Clearing both flags lets the next visit run the whole sequence again.
    /// </summary>
    public override void DoBeforeLeaving()
    {
        triggerMove = false;
        buildFinish = false;
    }

    public override void DoAfterEntering(params object[] paras)
    {
        buildFinish = false;

        delayCheckDuration = CheckInterval + 1.5f;

        player.AddBuffer(BufferID.TemporaryStop);

        Singleton<EventDispatcher>.Instance.DispatchEvent("Clear_Enter");

        //相机切换状态
        SingletonMonoBehaviour<GameCenter>.Instance.SwitchCameraToSide();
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
        delayCheckDuration -= dt;

        // buildFinish makes the finish show start at most once per visit, even though the
        // collected condition stays true on later frames.
        if (delayCheckDuration < 0 && !buildFinish &&
               Singleton<GameData>.Instance.IsCurCitySpecificBelongGarbageAllClollected
               (SingletonMonoBehaviour<GameCenter>.Instance.player.targetBuidingName))
        {
            buildFinish = true;

            Debug.Log("!!!!!!!! 建筑搬完了：" + SingletonMonoBehaviour<GameCenter>.Instance.player.targetBuidingName);

            Singleton<EventDispatcher>.Instance.DispatchEvent("Clear_Finish");

            // MainWindow gets message 100 at the start of the show and 101 when driving resumes.
            SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.MainWindow, 100);

            //添加建筑预览
            GameObject yulanObj = SingletonMonoBehaviour<GameCenter>.Instance.ShowBuildingYuLan();

            //相机切换状态
            SingletonMonoBehaviour<GameCenter>.Instance.SwitchCameraToBuildingFinish();

            SingletonMonoBehaviour<GameCenter>.Instance.duringBuidFinishShow = true;
            // With time frozen, the 1.5 delay below is set to real time so it still expires.
            Time.timeScale = 0.0f; // 暂停时间
            TimerTween.Delay(1.5f, () => {
                SingletonMonoBehaviour<GameCenter>.Instance.ShowBuildingWindowTip(
                                                        player.targetBuidingName
                                                        , () => {

                                                            // First tip callback: TriggerBuildFinished receives
                                                            // the resume steps, so triggerMove is set only when
                                                            // it calls back, while duringBuidFinishShow is
                                                            // cleared right after the call rather than in that
                                                            // callback.
                                                            yulanObj.SetActive(false);

                                                            SingletonMonoBehaviour<GameCenter>.Instance.TriggerBuildFinished(
                                                                SingletonMonoBehaviour<GameCenter>.Instance.player.targetBuidingName,
                                                                () =>
                                                                {
                                                                    SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.MainWindow, 101);
                                                                    triggerMove = true;
                                                                    //相机切换状态
                                                                    SingletonMonoBehaviour<GameCenter>.Instance.SwitchCameraToNormal();
                                                                });
                                                            SingletonMonoBehaviour<GameCenter>.Instance.duringBuidFinishShow = false;
                                                        }
                                                        , () => {
                                                            yulanObj.SetActive(false); // 隐藏建筑预览

                                                            // Second tip callback: the trigger object is
                                                            // captured before the player's fields are cleared,
                                                            // then turned off so the head collider cannot detect
                                                            // the same building and re-enter this state at once.
                                                            GameObject buildingColliderObj = player.targetBuildingCollider.gameObject;
                                                            player.targetBuildingCollider.gameObject.SetActive(false); // 关闭建筑的碰撞器
                                                            player.targetBuidingName = ""; // 清除被关闭碰撞器的 建筑名
                                                            player.targetBuildingCollider = null;

                                                            // After 10 it is turned back on; Unity's null check
                                                            // skips this if the object was destroyed meanwhile.
                                                            TimerTween.Delay(10f, () => {
                                                                if (buildingColliderObj != null)
                                                                {
                                                                    buildingColliderObj.SetActive(true); // 延迟10秒后打开建筑碰撞器
                                                                }
                                                            }).Start();

                                                            // This path restores the time scale itself before
                                                            // flagging the move.
                                                            Time.timeScale = 1.0f; // 恢复时间
                                                            SingletonMonoBehaviour<WindowManager>.Instance.SendWindowMessage(WindowNames.MainWindow, 101);
                                                            triggerMove = true;
                                                            //相机切换状态
                                                            SingletonMonoBehaviour<GameCenter>.Instance.SwitchCameraToNormal();
                                                            SingletonMonoBehaviour<GameCenter>.Instance.duringBuidFinishShow = false;
                                                        }
                                                        );
            }).SetUseRealTime(true).Start();
        }
    }
}
