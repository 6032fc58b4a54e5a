/*
 * Represents a cleaner character built around a scene object. It caches its components lazily,
 * keeps the list of garbage it carries, and owns an FSM whose states are registered in
 * InitFSMSystem. Garbage is added through AssignGarbage and removed through RemoveGarbage; when
 * the list empties, onGarbageDropped picks the next state, and a pending outfit change sends the
 * cleaner back to the car first. Each Update recomputes the NavMeshAgent speed from the city speed
 * level, the building multiplier and the active buffers, capped by the cleaner bean's maxSpeed.
 * The constructor subscribes to ad-speed, speed-level and outfit events, and Destroy must run to
 * unsubscribe them.
 */
using System;
using System.Collections.Generic;
using Data.Beans;
using DG.Tweening;
using FennoDor.FSM;
using FennoDor.SkillSystem.Buffer;
using FennoDor.TimerTween;
using AlbeRex;
using UnityEngine.AI;

public class Cleaner : Entity
{
    public UnityEngine.Transform headTop;
    public UnityEngine.Transform leftHand;
    public UnityEngine.Transform rightHand;
    public UnityEngine.Transform leftShoulder;
    public UnityEngine.Transform rightShoulder;
    /// <summary>
    /// These three points are taken from the player object in the constructor, not from the
    /// cleaner's own model. CleanerFlyState launches the cleaner from birthCenter toward
    /// flyLeftTran or flyRightTran.
    /// </summary>
    public UnityEngine.Transform birthCenter;
    public UnityEngine.Transform flyLeftTran;
    public UnityEngine.Transform flyRightTran;
    
    //加速特效
    public UnityEngine.GameObject speedUpEff;

    //cleaner类型
    public CleanerType cleanerType;

    //内置属性
    private UnityEngine.GameObject _concreteObj;
    /// <summary>
    /// The child named "Wiggle", looked up once and cached. ShowConcrete and HideConcrete toggle
    /// it, and the animator is read from its first child.
    /// </summary>
    private UnityEngine.GameObject concreteObj
    {
        get
        {
            if (_concreteObj == null)
            {
                _concreteObj = obj.transform.Find("Wiggle").gameObject;
            }

            return _concreteObj;
        }
    }

    private UnityEngine.Rigidbody _rigidbody;
    /// <summary>
    /// Cached on first read from obj. SetCleanerBase clears the cache so that the next read picks
    /// up the current model's component.
    /// </summary>
    public UnityEngine.Rigidbody rigidbody
    {
        get
        {
            if (_rigidbody == null)
            {
                _rigidbody = obj.GetComponent<UnityEngine.Rigidbody>();
            }

            return _rigidbody;
        }
    }

    private NavMeshAgent _agent;
    /// <summary>
    /// Cached the same way as rigidbody and cleared by SetCleanerBase; the speed computed in Update
    /// is written to it.
    /// </summary>
    public NavMeshAgent agent
    {
        get
        {
            if (_agent == null)
            {
                _agent = obj.GetComponent<NavMeshAgent>();
            }

            return _agent;
        }
    }

    private UnityEngine.Animator _animator;
    public UnityEngine.Animator animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = concreteObj.transform.GetChild(0).GetComponent<UnityEngine.Animator>();
            }

            return _animator;
        }
    }

    //数据
    //garbagelist
    public List<Garbage> targetGarbageList;
    public bool arriveAtGarbage;
    /// <summary>
    /// Carrying capacity, compared with the summed garbage weight in GetLeftPower.
    /// </summary>
    public int power = 1;
    public int id = 1;

    //功能数据
    private t_cleanerBean cleanerBean;
    //换装标志
    public bool onCleanerIdChange;
    //点击加速标志
    public bool triggerClickMultySpeed;
    /// <summary>
    /// Seconds left of the click boost, taken from the bean's speedTime. Update clears
    /// triggerClickMultySpeed once this drops below zero, which allows the next click boost.
    /// </summary>
    public float clickMultyTime;
    //加速特效标志
    private bool whetherShowSpeedupEff;

    //构造
    public Cleaner(UnityEngine.GameObject obj, int power, int id):base(obj)
    {
        this.power = power;
        this.id = id;
        // Ids 1 to 99 are normal cleaners, 200 is a temporary one and 300 a power one. Any other
        // id is only logged, which leaves cleanerType at the enum's default.
        if (id < 100 && id > 0)
        {
            cleanerType = CleanerType.Normal;
        }
        else if (id == 200)
        {
            cleanerType = CleanerType.Temp;
        }
        else if (id == 300)
        {
            cleanerType = CleanerType.Power;
        }
        else
        {
            UnityEngine.Debug.LogError("error cleaner id:"+id);
        }

        // Fetched once for the constructor's id; the speed calculation in Update reads its
        // maxSpeed and clickMultySpeed from here.
        cleanerBean = BeanManager.Instance.GetCleanerBean(this.id);

        birthCenter = GameCenter.Instance.player.obj.transform.Find("birthCenter");
        flyLeftTran = GameCenter.Instance.player.obj.transform.Find("flyPosLeft");
        flyRightTran = GameCenter.Instance.player.obj.transform.Find("flyPosRight");

        //设置cleaner基础属性
        SetCleanerBase(obj);
        
        //加速Cleaner
        if (GameData.Instance.curCityData.ADSpeedingLeftTime > 0)
        {
            // An ad speed-up already running when the cleaner is created is applied here at once,
            // for any cleaner type; later ad triggers reach only normal cleaners.
            AddBuffer(BufferID.ADSpeedUp);
        }
        
        //监听
        EventDispatcher.Instance.AddListener(EvtID.OnTriggerADSpeedingUp, this.onADSpeedingUpTrigger);
        EventDispatcher.Instance.AddListener(EvtID.OnADSpeedingUpEnd, this.onADSpeedingUpEnd);
        GameData.Instance.curCityData.onSpeedLvChanged += CurCityData_onSpeedLvChanged;
        GameData.Instance.commonData.onNormalCleanerIdChanged += CommonData_onNormalCleanerIdChanged;
    }

   
    
    //设置CleanerBase
    public void SetCleanerBase(UnityEngine.GameObject obj)
    {
        // Reads the anchor points and the speed-up effect from the given model. "effect_speedup"
        // must exist, since its gameObject is read directly.
        this.headTop = obj.transform.Find("posHeadTop");
        this.leftHand = obj.transform.Find("posLeftHand");
        this.rightHand = obj.transform.Find("posRightHand");
        this.leftShoulder = obj.transform.Find("posLeftShoulder");
        this.rightShoulder = obj.transform.Find("posRightShoulder");
        this.speedUpEff = obj.transform.Find("effect_speedup").gameObject;
        // The agent and body are read again from this model, not the one it replaces.
        _agent = null; _rigidbody = null;
    }

    /// <summary>
    /// Only normal cleaners react. The flag makes onGarbageDropped return to the car, and
    /// CleanerInitState then applies ChangeCloth and clears it.
    /// </summary>
    private void CommonData_onNormalCleanerIdChanged(int newId)
    {
        if (this.cleanerType == CleanerType.Normal)
        {
            this.onCleanerIdChange = true;
        }
    }

    /// <summary>
    /// Adds a 1.5-second speed-level buffer, which doubles the speed in Update. A change that
    /// arrives while one is active does not restart it.
    /// </summary>
    private void CurCityData_onSpeedLvChanged(int newLv)
    {
        if (GetBuffer(BufferID.SpeedLevelChange) == null)
        {
            (AddBuffer(BufferID.SpeedLevelChange) as FennoDor.SkillSystem.Buffer.Buffer).totalTime = 1.5f;
        }
    }
    //销毁
    public override void Destroy()
    {
        // Runs the base teardown, unsubscribes everything the constructor registered, then
        // destroys the scene object immediately.
        base.Destroy();
        EventDispatcher.Instance.RemoveListener(EvtID.OnTriggerADSpeedingUp, this.onADSpeedingUpTrigger);
        EventDispatcher.Instance.RemoveListener(EvtID.OnADSpeedingUpEnd, this.onADSpeedingUpEnd);
        GameData.Instance.curCityData.onSpeedLvChanged -= this.CurCityData_onSpeedLvChanged;
        GameData.Instance.commonData.onNormalCleanerIdChanged -= this.CommonData_onNormalCleanerIdChanged;
        UnityEngine.Object.DestroyImmediate(this.obj);
    }
    
    
    
    private void onADSpeedingUpTrigger(string evtId, object[] paras)
    {
        // Ad speed-up start and end affect only normal cleaners; temporary and power cleaners
        // ignore buffers in Update anyway.
        if (this.cleanerType == CleanerType.Normal)
        {
            AddBuffer(BufferID.ADSpeedUp);
        }
    }
    
    private void onADSpeedingUpEnd(string evtId, object[] paras)
    {
        if (this.cleanerType == CleanerType.Normal)
        {
            RemoveBuffer(BufferID.ADSpeedUp);
        }
    }
    //子类按情形实现
    //初始化状态机
    public override void InitFSMSystem()
    {
       // Registers eight states. Init leads to Fly and Fly to MoveForthToTarget; the remaining
       // transitions are declared inside each state.
       fsm.AddState(new CleanerInitState(this));
       fsm.AddState(new CleanerFlyState(this));
       fsm.AddState(new CleanerMoveForthToTargetState(this));
       fsm.AddState(new CleanerMoveBackWithTargetState(this));
       fsm.AddState(new CleanerMoveFollowTargetState(this));
       fsm.AddState(new CleanerPlayDropAnimState(this));
       fsm.AddState(new CleanerDropTargetState(this));
       fsm.AddState(new CleanerMoveBackToCarState(this));
    }

    //垃圾
    public void AssignGarbage(Garbage g)
    {
        // Creates the list on first use and ignores a garbage already present, so the same piece
        // never counts twice in the weight.
        if (this.targetGarbageList == null)
        {
            this.targetGarbageList = new List<Garbage>();
        }

        if (!this.targetGarbageList.Contains(g))
        {
            this.targetGarbageList.Add(g);
        }
    }

    public void RemoveGarbage(Garbage g)
    {
        // Removing a piece that is not in the list does nothing. Only the removal that empties the
        // list calls onGarbageDropped: with two pieces, the first removal just shrinks the list
        // and the second ends the trip.
        if (this.targetGarbageList != null && this.targetGarbageList.Contains(g))
        {
            this.targetGarbageList.Remove(g);
            if (this.targetGarbageList.Count == 0)
            {
                this.onGarbageDropped();
            }
        }
    }

    //显示混泥土
    public void ShowConcrete()
    {
        concreteObj.SetActive(true);
    }

    //隐藏混泥土
    public void HideConcrete()
    {
        concreteObj.SetActive(false);
    }

    //计算携带重量
    public  int GetCurCarriedWeight()
    {
        // Sums the weights of the carried garbage; a null or empty list gives 0.
        int value = 0;

        if (this.targetGarbageList != null && this.targetGarbageList.Count > 0)
        {
            for (int i = 0; i < this.targetGarbageList.Count; i++)
            {
                value += this.targetGarbageList[i].weight;
            }
        }

        return value;
    }
    
    public int GetLeftPower()
    {
        // For example, power 5 with carried weights 2 and 1 leaves 2.
        return this.power - this.GetCurCarriedWeight();
    }

    //垃圾被放下
    private void onGarbageDropped()
    {
        // Resets the carry state and re-enables the agent before choosing a transition. A pending
        // outfit change always goes back to the car. Otherwise the cleaner asks GarbageManager for
        // another piece and heads for it, or returns to the car when none is given.
        this.arriveAtGarbage = false;
        this.targetGarbageList = null;
        this.agent.enabled = true;

        //如果cleaner发生了换装
        if (this.onCleanerIdChange)
        {
            this.fsm.PerformTransition(TransitionType.CleanerToMoveBackToCar);
            return;
        }
        var nextGarbage = SingletonMonoBehaviour<GarbageManager>.Instance.AssiginGarbageToCleaner(this);
        if (nextGarbage != null)
        {
            this.fsm.PerformTransition(TransitionType.CleanerToMoveForthToTarget);
        }
        else
        {
            this.fsm.PerformTransition(TransitionType.CleanerToMoveBackToCar);
        }
    }
    
    //显示加速特效
    public void ShowSpeedUpEff()
    {
        speedUpEff.SetActive(true);
    }
    //隐藏加速特效
    public void HideSpeedUpEff()
    {
        if (this.speedUpEff != null)
        {
            this.speedUpEff.SetActive(false);
        }
        
    }

    public void PlayMove()
    {
        // Temporary and power cleaners always run. A normal one runs only while a click boost or
        // ad speed-up time remains, and walks otherwise.
        if (this.cleanerType == CleanerType.Temp || this.cleanerType == CleanerType.Power)
        {
            this.PlayRun();
        }
        else
        {
            if (this.triggerClickMultySpeed || GameData.Instance.curCityData.ADSpeedingLeftTime > 0)
            {
                this.PlayRun();
            }
            else
            {
                this.PlayWalk();
            }
        }
    }
    
    
    
    public override void Update(float dt)
    {
        base.Update(dt);
        
        // In the Init state the cleaner keeps its current agent speed and effect; base.Update has
        // already run by this point.
        if (fsm.CurState.StateType == StateType.CleanerInit)
        {
            return;
        }
        
        if (fsm.CurState.StateType == StateType.CleanerMoveForthToTarget
            || fsm.CurState.StateType == StateType.CleanerMoveBackWithTarget
            || fsm.CurState.StateType == StateType.CleanerMoveFollowTarget
            || fsm.CurState.StateType == StateType.CleanerMoveBackToCar)
        {
            
            //检测鼠标按下后CleanerSpeed改变
            bool isTouchUI = false;
            // Only the first touch is tested against UI. With no touches the UI check is skipped,
            // so any mouse press counts.
            if (UnityEngine.Input.touchCount > 0)
            { 
                isTouchUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.GetTouch(0).fingerId);
            }
            // A click boost starts only for a normal cleaner in a moving state, when no boost is
            // active and the bean's clickMultySpeed is above 1. Both the buffer's totalTime and
            // clickMultyTime come from speedTime.
            if (this.cleanerType == CleanerType.Normal && !this.triggerClickMultySpeed
                && UnityEngine.Input.GetMouseButtonDown(0) && !isTouchUI 
                && BeanManager.Instance.GetCleanerBean(this.id).clickMultySpeed > 1)
            {
                IBuffer buffer = AddBuffer(BufferID.MouseClickSpeedUp);
                if (buffer != null)
                {
                    this.triggerClickMultySpeed = true;
                    this.clickMultyTime = BeanManager.Instance.GetCleanerBean(this.id).speedTime;
                    (buffer as FennoDor.SkillSystem.Buffer.Buffer).totalTime = this.clickMultyTime;
                }
            }
        }

        //鼠标按下导致速度上升的buffer持续时间计算
        if (this.triggerClickMultySpeed)
        {
            // This countdown runs in every state after Init, not only while moving.
            this.clickMultyTime -= dt;
            if (this.clickMultyTime < 0)
            {
                this.triggerClickMultySpeed = false;
            }
        }
        
        //重新计算cleaner速度
        float tempSpeed = 0;
        // Recomputed each frame. The effect shows for temporary and power cleaners, and whenever
        // any boost buffer applies, even if the cap later removes the gain.
        whetherShowSpeedupEff = false;
        if (this.cleanerType == CleanerType.Temp || this.cleanerType == CleanerType.Power)
        {
            tempSpeed = this.cleanerBean.maxSpeed;
            whetherShowSpeedupEff = true;
        }
        else
        {
            // Example for a normal cleaner: cleanerSpeed 2 with a building multiplier of 1.5 gives
            // 3. A click boost of 2 raises that to 6, an active ad buffer doubles it to 12, and a
            // maxSpeed of 8 then caps it at 8.
            int speedLv = GameData.Instance.curCityData.SpeedLv;
            t_speedBean speedBean = BeanManager.Instance.GetSpeedBean(speedLv);
            tempSpeed = speedBean.cleanerSpeed * BufferData.GetBuildBufferMultySpeed();

            //点击垃圾桶加速
            if (GetBuffer(BufferID.MouseClickSpeedUp) != null)
            {
                tempSpeed = tempSpeed * this.cleanerBean.clickMultySpeed;
                whetherShowSpeedupEff = true;

            }

            //速度升级加速
            if (GetBuffer(BufferID.SpeedLevelChange) != null)
            {
                tempSpeed *= 2f;
                whetherShowSpeedupEff = true;
            }

            //广告加速
            if (GetBuffer(BufferID.ADSpeedUp) != null)
            {
                tempSpeed *= 2;
                whetherShowSpeedupEff = true;
            }
        }

        //加速特效
        if (whetherShowSpeedupEff)
        {
            this.ShowSpeedUpEff();
        }
        else
        {
            this.HideSpeedUpEff();
        }

        //速度上限
        tempSpeed = Math.Min(tempSpeed, this.cleanerBean.maxSpeed);
        
        //乘2倍速
        if (Launcher.isSpeedUp)
        {
            // The global speed-up multiplies the already capped speed by 10, so the result can
            // exceed maxSpeed.
            agent.speed = tempSpeed * 10;
        }
        else
        {
            agent.speed = tempSpeed;
        }
    }

    public float GetAgentSpeed()
    {
        return this.agent.speed;
    }
    
    //打印cleaner速度消息
    public void LogCleanerSpeedMsg()
    {
        // Logs through LogError the same steps that Update uses for a normal cleaner in a moving
        // state. It leaves agent.speed unchanged and leaves out the global speed-up factor, and
        // the effect flag it sets is overwritten on the next Update.
        if (fsm.CurState.StateType == StateType.CleanerMoveForthToTarget
            || fsm.CurState.StateType == StateType.CleanerMoveBackWithTarget
            || fsm.CurState.StateType == StateType.CleanerMoveFollowTarget
            || fsm.CurState.StateType == StateType.CleanerMoveBackToCar)
        {
            UnityEngine.Debug.LogError("----------------------->Log "+obj.name+" SpeedMsg");
            if(this.cleanerType == CleanerType.Power || this.cleanerType == CleanerType.Temp)
            {
                 UnityEngine.Debug.LogError(string.Format("----->i am {0},so i used maxSpeed:{1}", this.cleanerType.ToString(), this.cleanerBean.maxSpeed));
            }
            else
            {
                //Step1
                int speedLv = GameData.Instance.curCityData.SpeedLv;
                t_speedBean speedBean = BeanManager.Instance.GetSpeedBean(speedLv);

                float tempSpeed = speedBean.cleanerSpeed * BufferData.GetBuildBufferMultySpeed();
                UnityEngine.Debug.LogError("----->step1----->speedLv:"+speedLv
                                            +", speedBean.cleanerSpeed:"+ speedBean.cleanerSpeed
                                            +", buildingBufferMulty:"+ BufferData.GetBuildBufferMultySpeed());
                UnityEngine.Debug.LogError(string.Format("----->step1 result----->speed:{0}", tempSpeed));

                //Step2
                if (GetBuffer(BufferID.MouseClickSpeedUp) != null)
                {
                    tempSpeed *= this.cleanerBean.clickMultySpeed;
                    whetherShowSpeedupEff = true;
                    UnityEngine.Debug.LogError(string.Format("----->step2 multyClickBuffer result----->speed:{0}", tempSpeed));

                }

                //Step3
                if (GetBuffer(BufferID.SpeedLevelChange) != null)
                {
                    tempSpeed *= 2f;
                    whetherShowSpeedupEff = true;
                    UnityEngine.Debug.LogError(string.Format("----->step3 SpeedLevelChange Buffer result----->speed:{0}", tempSpeed));
                }

                //Step4
                if (GetBuffer(BufferID.ADSpeedUp) != null)
                {
                    tempSpeed *= 2;
                    whetherShowSpeedupEff = true;
                    UnityEngine.Debug.LogError(string.Format("----->step4 ADSpeedUp Buffer result----->speed:{0}", tempSpeed));
                }
                
                //Step5
                tempSpeed = System.Math.Min(tempSpeed, this.cleanerBean.maxSpeed);
                UnityEngine.Debug.LogError(string.Format("----step6 final less than maxSpeed:{0}--->speed:{1}", cleanerBean.maxSpeed, tempSpeed));
            }
        }
    }
    
    
    //播放步行动画
    public void PlayWalk()
    {
        // The 0.1 is a normalized transition time, and each named state must exist in the animator
        // controller.
        this.animator.CrossFade("walk", 0.1f);
    }

    //播放跑步动画
        public void PlayRun()
    {
        this.animator.CrossFade("run", 0.1f);
    }

    //播放投掷动画
    public void PlayThrow()
    {
        // Also plays the throw sound each time.
        this.animator.CrossFade("throw", 0.1f);
        SoundsManger.Instance.PlaySound(AudioSourceType.sound_throwgarbage);
    }

    //播放怠速动画
    public void PlayIdle()
    {
        this.animator.CrossFade("stand", 0.1f);
    }
}
