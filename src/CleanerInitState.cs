/*
 * Parks an idle cleaner out of sight and polls for garbage. Entry applies any pending outfit
 * change, hides the model and the speed effect, moves the cleaner to (10000, 10000, 10000),
 * disables the agent and makes the body kinematic. Reason asks GarbageManager every 1 to 1.2
 * seconds after a start delay drawn at entry, and Act performs the transition to Fly once a piece
 * has been given.
 */
using Data.Beans;
using FennoDor.FSM;
using AlbeRex;
using UnityEngine;


public class CleanerInitState : FSMState
{
    //cleaner
    private Cleaner cleaner;

    private float checkDuration;
    private bool triggerTarget;
    //构造
    public CleanerInitState(Cleaner cleaner)
    {
        this.cleaner = cleaner;
        this.StateType = StateType.CleanerInit;
    }
    
    //添加状态转换
    public override void InitTransitions()
    {
       AddTransition(TransitionType.CleanerToFly, StateType.CleanerFly);
    }
    
    //计算
    public override void Act(float dt, params object[] paras)
    {
        //状态转换
        if (triggerTarget)
        {
            this.cleaner.fsm.PerformTransition(TransitionType.CleanerToFly);
        }
    }

    //决策
    public override void Reason(float dt, params object[] paras)
    {
        checkDuration -= dt;
        // Once triggerTarget is set no further polls run, so at most one assignment is requested
        // before the state is left.
        if (checkDuration < 0 && !this.triggerTarget)
        {
            checkDuration = RandomExt.GenerateValue(1.0f, 1.2f);
            if (SingletonMonoBehaviour<GarbageManager>.Instance.AssiginGarbageToCleaner(this.cleaner)!=null)
            {
                this.triggerTarget = true;
            }
        }
    }

    //进入之前
    //清空相对关系
    //隐藏混泥土
    public override void DoAfterEntering(params object[] paras)
    {
        if (this.cleaner.onCleanerIdChange)
        {
            // A queued outfit change is applied first, so the new model is the one parked below.
            SingletonMonoBehaviour<CleanerManager>.Instance.ChangeCloth(this.cleaner, GameData.Instance.commonData.NormalCleanerId);
            cleaner.onCleanerIdChange = false;
        }
        checkDuration = RandomExt.GenerateValue(0.5f, 2.5f);
        this.cleaner.HideConcrete();
        this.cleaner.HideSpeedUpEff();
        this.cleaner.obj.transform.position = new Vector3(10000,10000,10000);
        cleaner.agent.enabled = false;
        cleaner.obj.transform.rotation = Quaternion.identity;
        cleaner.rigidbody.isKinematic = true;
        // This later draw replaces the one made above, so the first poll waits 0.5 to 2 seconds.
        checkDuration = RandomExt.GenerateValue(0.5f, 2f);
    }
    
    public override void DoBeforeLeaving()
    {
        // Clearing the flag makes the next entry poll again instead of flying at once.
        triggerTarget = false;
    }
}
