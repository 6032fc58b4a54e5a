/*
 * Wraps the player's car GameObject as an FSM-driven Entity. Lazy getters find and cache child
 * objects, and Update recomputes speed each frame from the city speed level, the car's data bean,
 * active buffers and the FSM state, then hands it to FollowPath. The four states registered in
 * InitFSMSystem call back here to test the head collider against garbage and building triggers.
 * Buffers act as shared flags: the stop and build states add TemporaryStop, the move state removes
 * it, and events add or remove the speed-up buffers. The constructor subscribes to three sources
 * and Destroy unsubscribes from each.
 */
using System;
using UnityEngine;
using FennoDor;
using FennoDor.TimerTween;
using FennoDor.SkillSystem.Buffer;
using FennoDor.FSM;
using FennoDor.Window;
using Data.Beans;

public class Player : Entity
{
    // 加速线特效
    GameObject _speedLineEff;
    /// <summary>
    /// Found on first use and cached; Unity's null check also re-runs Find if the cached object was
    /// destroyed. If no child has this name, Find returns null and the .gameObject access throws.
    /// </summary>
    GameObject speedLineEff
    {
        get
        {
            if (_speedLineEff == null)
            {
                _speedLineEff = obj.transform.Find("effect_speedline").gameObject;
            }
            return _speedLineEff;
        }
    }

    // 加速特效
    GameObject _speedUpEff;
    /// <summary>
    /// Same lazy lookup as speedLineEff; the child name "efect_carspeed_up" must match the prefab
    /// exactly as written.
    /// </summary>
    GameObject speedUpEff
    {
        get
        {
            if (_speedUpEff == null)
            {
                _speedUpEff = obj.transform.Find("efect_carspeed_up").gameObject;
            }
            return _speedUpEff;
        }
    }

    // 汽车头部碰撞器
    BoxCollider _obstacleCollider;
    /// <summary>
    /// The head trigger box that every collision test below uses; looked up once from the
    /// "ObsTrigger" child.
    /// </summary>
    public BoxCollider obstacleCollider
    {
        get
        {
            if (_obstacleCollider == null)
            {
                _obstacleCollider = obj.transform.Find("ObsTrigger").GetComponent<BoxCollider>();
            }
            return _obstacleCollider;
        }
    }

    // 垃圾掉落点1
    Transform _dropPosLeftTran1;
    /// <summary>
    /// Unlike the GameObject getters, a missing child here does not throw: the field stays null,
    /// Find is retried on every access and callers get null.
    /// </summary>
    public Transform dropPosLeftTran1
    { get { if (_dropPosLeftTran1 == null) { _dropPosLeftTran1 = obj.transform.Find("rolePosLeft1"); } return _dropPosLeftTran1; } }

    // 垃圾掉落点2
    Transform _dropPosLeftTran2;
    public Transform dropPosLeftTran2
    { get { if (_dropPosLeftTran2 == null) { _dropPosLeftTran2 = obj.transform.Find("rolePosLeft2"); } return _dropPosLeftTran2; } }

    // 垃圾掉落点3
    Transform _dropPosLeftTran3;
    public Transform dropPosLeftTran3
    { get { if (_dropPosLeftTran3 == null) { _dropPosLeftTran3 = obj.transform.Find("rolePosLeft3"); } return _dropPosLeftTran3; } }

    // 垃圾掉落点1
    Transform _dropPosRightTran1;
    public Transform dropPosRightTran1
    { get { if (_dropPosRightTran1 == null) { _dropPosRightTran1 = obj.transform.Find("rolePosRight1"); } return _dropPosRightTran1; } }

    // 垃圾掉落点2
    Transform _dropPosRightTran2;
    public Transform dropPosRightTran2
    { get { if (_dropPosRightTran2 == null) { _dropPosRightTran2 = obj.transform.Find("rolePosRight2"); } return _dropPosRightTran2; } }

    // 垃圾掉落点3
    Transform _dropPosRightTran3;
    public Transform dropPosRightTran3
    { get { if (_dropPosRightTran3 == null) { _dropPosRightTran3 = obj.transform.Find("rolePosRight3"); } return _dropPosRightTran3; } }

    // 随机一个左侧掉落点
    public Transform AssignDropPosLeft()
    {
        // Values up to 3 pick point 1, 4 to 6 pick point 2, and anything higher picks point 3; how
        // often each is chosen depends on the range RandomExt returns for (1, 10).
        int r = RandomExt.GenerateValue(1, 10);
        if (r <= 3)
        {
            return dropPosLeftTran1;
        }
        else if (r > 3 && r <= 6)
        {
            return dropPosLeftTran2;
        }
        else
        {
            return dropPosLeftTran3; ;
        }
    }

    // 随机一个右侧掉落点
    public Transform AssignDropPosRight()
    {
        // Same split as AssignDropPosLeft, over the right-hand points.
        int r = RandomExt.GenerateValue(1, 10);
        if (r <= 3)
        {
            return dropPosRightTran1;
        }
        else if (r > 3 && r <= 6)
        {
            return dropPosRightTran2;
        }
        else
        {
            return dropPosRightTran3; ;
        }
    }

    // 路线管理者
    FollowPath _followPath;
    FollowPath followPath
    {
        get
        {
            if (_followPath == null)
            {
                _followPath = obj.GetComponent<FollowPath>();
            }
            return _followPath;
        }
    }

    // 获取清洁货车解散碰撞器
    BoxCollider _cleanerDismissCollider;
    public BoxCollider cleanerDismissCollider
    {
        get
        {
            if (_cleanerDismissCollider == null)
            {
                _cleanerDismissCollider = obj.transform.Find("cleanerDismissTrigger").GetComponent<BoxCollider>();
            }
            return _cleanerDismissCollider;
        }
    }

    // 垃圾掉落点
    Transform _garbageDropTran;
    public Transform garbageDropTran
    {
        get
        {
            if (_garbageDropTran == null)
            {
                _garbageDropTran = obj.transform.Find("garbageDropPos");
            }
            return _garbageDropTran;
        }
    }

    /// <summary>
    /// Set by GetColliderBuildingName; PlayerBuildState reads the name to poll collection progress
    /// and may disable this collider's object and clear both fields.
    /// </summary>
    public Collider targetBuildingCollider;
    public string targetBuidingName;

    /// <summary>
    /// Read once in the constructor; Update and LogCarSpeedMsg use this cached bean, so speeds
    /// follow the car selected when this Player was built.
    /// </summary>
    int carId;
    t_carBean carBean;

    public Player(GameObject obj) : base(obj)
    {
        carId = Singleton<GameData>.Instance.commonData.CarId;
        carBean = Singleton<BeanManager>.Instance.GetCarBean(carId);

        // Each subscription here has a matching removal in Destroy, so the singletons stop calling
        // into a destroyed player.
        Singleton<GameData>.Instance.curCityData.onSpeedLvChanged += CurCityData_onSpeedLvChanged;

        Singleton<EventDispatcher>.Instance.AddListener(EvtID.OnTriggerADSpeedingUp, onADSpeedingUpTrigger);
        Singleton<EventDispatcher>.Instance.AddListener(EvtID.OnADSpeedingUpEnd, onADSpeedingUpEnd);
    }

    private void CurCityData_onSpeedLvChanged(int newLv)
    {
        // The buffer is added only when absent, so further level changes while it is active don't
        // restart its 1.5 duration. The cast assumes AddBuffer returns a Buffer; while it exists
        // Update doubles speed in the move state.
        if (GetBuffer(BufferID.SpeedLevelChange) == null)
        {
            (AddBuffer(BufferID.SpeedLevelChange) as FennoDor.SkillSystem.Buffer.Buffer).totalTime = 1.5f;
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        Singleton<GameData>.Instance.curCityData.onSpeedLvChanged -= CurCityData_onSpeedLvChanged;
        Singleton<EventDispatcher>.Instance.RemoveListener(EvtID.OnTriggerADSpeedingUp, onADSpeedingUpTrigger);
        Singleton<EventDispatcher>.Instance.RemoveListener(EvtID.OnADSpeedingUpEnd, onADSpeedingUpEnd);
    }

    private void onADSpeedingUpTrigger(string evtId, object[] paras)
    {
        // Paired with onADSpeedingUpEnd; the buffer doubles speed in any FSM state until that
        // event removes it.
        AddBuffer(BufferID.ADSpeedUp);
    }

    private void onADSpeedingUpEnd(string evtId, object[] paras)
    {
        RemoveBuffer(BufferID.ADSpeedUp);
    }

    public override void InitFSMSystem()
    {
        fsm.AddState(new PlayerInitState(this));
        fsm.AddState(new PlayerMoveState(this));
        fsm.AddState(new PlayerBuildState(this));
        fsm.AddState(new PlayerStopState(this));
    }

    // 显示加速线特效
    public void ShowSpeedLineEffect()
    {
        speedLineEff.SetActive(true);
    }

    // 隐藏加速线特效
    public void HideSpeedLineEffect()
    {
        speedLineEff.SetActive(false);
    }

    // 显示停车加速特效
    public void ShowSpeedUpEffect()
    {
        speedUpEff.SetActive(true);
    }

    // 隐藏停车加速特效
    public void HideSpeedUpEffect()
    {
        speedUpEff.SetActive(false);
    }

    // 检查汽车头部碰撞器 是否有碰撞到 垃圾
    public bool CheckCarHeadColliderGarbage()
    {
        // The mask sets one bit per layer, so a hit on either a cleaner or garbage counts; for
        // example, if those layers were 8 and 9 the mask would be 256 | 512 = 768.
        return PhysicsExt.CheckBoxCollider(obstacleCollider, ((1 << LayerConfig.cleanerLayer) | (1 << LayerConfig.garbageLayer)));
    }

    // 检查汽车头部碰撞器 是否有碰撞到 建筑
    public bool CheckCarHeadColliderBuildingTrigger()
    {
        return PhysicsExt.CheckBoxCollider(obstacleCollider, (1 << LayerConfig.buildingTrigger));
    }

    // ①用汽车碰撞器范围获取位于buildingTrigger层的碰撞盒，将其名字返回
    // ②获取与ui建筑匹对的垃圾清理建筑名 trigger名去掉"_trigger"即为建筑名称
    public string GetColliderBuildingName()
    {
        if (CheckCarHeadColliderBuildingTrigger())
        {
            // The box test only says a trigger is near; this sphere query of radius 3 around the
            // head collider supplies the collider itself, and its first result is taken.
            targetBuildingCollider = Physics.OverlapSphere(obstacleCollider.transform.position, 3.0f, (1 << LayerConfig.buildingTrigger))[0];
            string name = targetBuildingCollider.name;

            Debug.Log("trigger building collider, name:" + name);

            // Example: a trigger named "Tower_trigger" returns that full name while
            // targetBuidingName becomes "Tower", the name PlayerBuildState passes on for
            // collection checks and the tip window.
            targetBuidingName = name.Replace("_trigger", "");
            return name;
        }
        // Callers treat the empty string as no building; the target fields keep their previous
        // values in that case.
        return "";
    }

    public override void Update(float dt)
    {
        base.Update(dt);


        // A dash needs no working cleaner, no assigned garbage and the move state; when any of
        // these fails, the else branch ends a running dash.
        if (!SingletonMonoBehaviour<CleanerManager>.Instance.ExistWorkingCleaner()
            && !SingletonMonoBehaviour<GarbageManager>.Instance.ExistAssignerGarbage()
            && fsm.CurStateType == StateType.PlayerMove)
        {
            // 清洁车解散了，并且不存在已分配的垃圾，则是冲刺速度
            if (GetBuffer(BufferID.CarDash) == null)
            {
                var cityBean = Singleton<BeanManager>.Instance.GetCityBean(Singleton<GameData>.Instance.commonData.CurCityId);
                // Float division, so 30 of 120 collected gives 0.25 and the payload reads like
                // "3:0.25" for city 3, with :F using the culture's default decimal count.
                var collectedRatio = Singleton<GameData>.Instance.curCityData.GarbageCollected.Count * 1.0f / cityBean.garbageCount;
                // Sent before the buffer is added, and only on the frame the dash starts, since
                // the buffer check guards it; the exit branch mirrors this.
                Singleton<EventDispatcher>.Instance.DispatchEvent("Dash_Enter", $"{Singleton<GameData>.Instance.commonData.CurCityId}:{collectedRatio:F}");
                AddBuffer(BufferID.CarDash);
            }
        }
        else
        {
            if (GetBuffer(BufferID.CarDash) != null)
            {
                var cityBean = Singleton<BeanManager>.Instance.GetCityBean(Singleton<GameData>.Instance.commonData.CurCityId);
                var collectedRatio = Singleton<GameData>.Instance.curCityData.GarbageCollected.Count * 1.0f / cityBean.garbageCount;
                Singleton<EventDispatcher>.Instance.DispatchEvent("Dash_Exit", $"{Singleton<GameData>.Instance.commonData.CurCityId}:{collectedRatio:F}");
                RemoveBuffer(BufferID.CarDash);
            }
        }

        int speedLv = Singleton<GameData>.Instance.curCityData.SpeedLv;
        t_speedBean speedBean = Singleton<BeanManager>.Instance.GetSpeedBean(speedLv);
        float speed = speedBean.carSpeed * carBean.baseMultySpeed * BufferData.GetBuildBufferMultySpeed();

        // Both effect flags are cleared every frame, so an effect stays visible only while some
        // buffer below turns it on this frame.
        whetherShowSpeedlineEff = false;

        whetherShowSpeedupEff = false;

        // Each active boost doubles the running value, so level change plus ad boost gives four
        // times the base; only the ad boost applies outside the move state.
        if (GetBuffer(BufferID.SpeedLevelChange) != null && fsm.CurStateType == StateType.PlayerMove)
        {
            speed *= 2;
            whetherShowSpeedlineEff = true;
            whetherShowSpeedupEff = true;
        }

        if (GetBuffer(BufferID.ADSpeedUp) != null)
        {
            speed *= 2;
            if (fsm.CurStateType == StateType.PlayerMove)
            {
                whetherShowSpeedlineEff = true;
            }
        }

        if (GetBuffer(BufferID.CarDash) != null && fsm.CurStateType == StateType.PlayerMove)
        {
            speed *= 2;
            whetherShowSpeedlineEff = true;
        }

        // A temporary stop zeroes speed, overriding the doublings above; the stop and build states
        // add this buffer on entry.
        if (GetBuffer(BufferID.TemporaryStop) != null)
        {
            speed = 0f;
            whetherShowSpeedlineEff = false;
        }


        // 冲刺时直接用车辆固定的冲刺速度
        if (GetBuffer(BufferID.CarDash) != null && fsm.CurStateType == StateType.PlayerMove)
        {
            // This fixed dash speed replaces everything computed above, including a zero from
            // TemporaryStop, and is not capped by maxSpeed.
            speed = carBean.carDashSpeed;
        }
        else
        {
            // Example: carSpeed 10 with multipliers 1.2 and 1 gives 12; level change and ad boost
            // make it 48, and a maxSpeed of 30 cuts it to 30.
            speed = Math.Min(speed, carBean.maxSpeed);
        }

        if (whetherShowSpeedupEff)
        {
            ShowSpeedUpEffect();
        }
        else
        {
            HideSpeedUpEffect();
        }

        if (whetherShowSpeedlineEff)
        {
            ShowSpeedLineEffect();
        }
        else
        {
            HideSpeedLineEffect();
        }

        // The launcher speed-up triples the value after the cap, so the path speed can exceed
        // maxSpeed or the dash speed.
        if (Launcher.isSpeedUp)
            followPath.SetSpeed(speed * 3f);
        else
            followPath.SetSpeed(speed);
    }

    /// <summary>
    /// Fields rather than locals because LogCarSpeedMsg also sets them; Update resets both before
    /// use.
    /// </summary>
    bool whetherShowSpeedlineEff;
    bool whetherShowSpeedupEff;

    /// <summary>
    /// Repeats Update's speed steps with error-level logs but sets no speed and shows no effects;
    /// unlike Update it always applies the maxSpeed cap and never the dash speed, so its last
    /// figure can differ while dashing.
    /// </summary>
    public void LogCarSpeedMsg()
    {
        Debug.LogError("-------------------------------->Log Car SpeedMsg");
        int speedLv = Singleton<GameData>.Instance.curCityData.SpeedLv;
        t_speedBean speedBean = Singleton<BeanManager>.Instance.GetSpeedBean(speedLv);
        float speed = speedBean.carSpeed * carBean.baseMultySpeed * BufferData.GetBuildBufferMultySpeed();
        Debug.LogError($"-----step1---->speedLv:{speedLv}, speedBean.carSpeed:{speedBean.carSpeed}, carBean.baseMultySpeed:{carBean.baseMultySpeed}, buildingBufferMulty:{BufferData.GetBuildBufferMultySpeed()}");
        Debug.LogError($"----step1 result--->speed:{speed}");

        if (GetBuffer(BufferID.SpeedLevelChange) != null && fsm.CurStateType == StateType.PlayerMove)
        {
            speed *= 2;
            Debug.LogError($"----step2  SpeedLevelChange buffer result--->speed:{speed}");
            whetherShowSpeedlineEff = true;
            whetherShowSpeedupEff = true;
        }

        if (GetBuffer(BufferID.ADSpeedUp) != null)
        {
            speed *= 2;
            if (fsm.CurStateType == StateType.PlayerMove)
            {
                whetherShowSpeedlineEff = true;
            }

            Debug.LogError($"----step3  ADSpeedUp buffer result--->speed:{speed}");
        }

        if (GetBuffer(BufferID.CarDash) != null && fsm.CurStateType == StateType.PlayerMove)
        {
            speed *= 2;
            whetherShowSpeedlineEff = true;
            Debug.LogError($"----step4  CarDash buffer result--->speed:{speed}");
        }

        if (GetBuffer(BufferID.TemporaryStop) != null)
        {
            speed = 0f;
            whetherShowSpeedlineEff = false;
            Debug.LogError($"----step5  stop buffer result--->speed:{speed}");
        }
        speed = Math.Min(speed, carBean.maxSpeed);
        Debug.LogError($"----step6 final less than maxSpeed:{carBean.maxSpeed}--->speed:{speed}");
    }
}
