/*
 * Represents one garbage piece in the scene and runs its pickup by cleaners. The constructor
 * builds a six-state machine: hidden, candidate, target, moved by cleaner, moved and drop.
 * Cleaners register through AssignCleaner and report through OnCleanerArrive. Once their combined
 * power reaches the weight, a single cleaner stacks the piece on its head with a short tween.
 * Several cleaners instead first turn the piece toward the player and lift its visible part, then
 * follow fixed worker points. Timer callbacks fire the state transitions for both the garbage and
 * its cleaners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FennoDor;
using FennoDor.FSM;
using FennoDor.TimerTween;

public class Garbage : Entity
{
    public int weight;
    public int index;
    public string path;
    private GameObject _concreteObj;
    /// <summary>
    /// Lazily finds the child named "wiggle", the visible part that is shown, hidden, lifted and
    /// wiggled. If the child is missing, the object name is logged and the exception is rethrown.
    /// </summary>
    private GameObject concreteObj
    {
        get
        {
            if (_concreteObj == null)
            {
                try
                {
                    this._concreteObj = this.obj.transform.Find("wiggle").gameObject;
                }
                catch (Exception e)
                {
                    Debug.LogError("no wiggle error:" + this.obj.transform.name + e);
                    throw;
                }
            }
            return _concreteObj;
        }
    }

    private BoxCollider _boxCollider;
    /// <summary>
    /// Cached on first use; the hidden and candidate states test this box against the active
    /// trigger layer.
    /// </summary>
    public BoxCollider boxCollider
    {
        get
        {
            if (_boxCollider == null)
            {
                _boxCollider = this.obj.GetComponent<BoxCollider>();
            }
            return _boxCollider;
        }
    }

    public GameObject GetWiggleObj()
    {
        return concreteObj; 
    }

    public List<Cleaner> cleanerList;

    public string belongBuildingName = "Normal";

    public Garbage(GameObject obj, int weight, string belongName, int index) : base(obj)
    {
        this.weight = weight;
        this.index = index;
        // Joins grandparent, parent and own name, as in "A/B/C". GameData rejects a repeated path,
        // so two objects with the same path would count as one collected garbage.
        this.path = this.obj.transform.parent.parent.name + "/" + this.obj.transform.parent.name + "/" + this.obj.name;
        this.belongBuildingName = belongName;

        // Clears whatever states the base constructor set up before this entity's own six are
        // registered.
        fsm.DeleteAllState();
        InitFSMSystem();
    }

    public override void InitFSMSystem()
    {
        this.fsm.AddState(new GarbageHiddenState(this));
        this.fsm.AddState(new GarbageCandidateState(this));
        this.fsm.AddState(new GarbageTargetState(this));
        this.fsm.AddState(new GarbageMoveByCleanerState(this));
        this.fsm.AddState(new GarbageMoveState(this));
        this.fsm.AddState(new GarbageDropState(this));
    }

    private FennoDor.TimerTween.Timer fetchTimer;

    public void ShowConcrete()
    {
        this.concreteObj.SetActive(true);
    }

    public void HideConcrete()
    {
        this.concreteObj.SetActive(false);
    }

    public void AssignCleaner(Cleaner cleaner)
    {
        // A repeated cleaner is ignored, so its power counts only once toward the weight.
        if (null == cleanerList)
            cleanerList = new List<Cleaner>();
        if(!cleanerList.Contains(cleaner))
            this.cleanerList.Add(cleaner);
    }

    public void OnCleanerArrive(Cleaner cleaner)
    {
        // Power is summed over all assigned cleaners, not only those that have arrived. For
        // example, weight 5 with two assigned cleaners of power 2 gives 4, so this arrival only
        // logs and waits.
        if (this.GetCleanersPower() < this.weight)
        {
            Debug.LogError("有清洁工到达垃圾处，但是搬不动，继续等待");
            return;
        }

        //如果之前有清洁工了，那么就开始检查搬运条件

        if(cleanerList.Count == 1)
        {
            //只有一个垃圾吸尘器，开始搬运
            fetchByCleaner(cleanerList[0]);
        }
        else
        {
            //有多个垃圾吸尘器
            //但是需要等待全部垃圾吸尘器到达之后，才能开始搬运
            if (this.IsCleanersAllArrived())
            {
                // With several cleaners, nothing moves until every assigned one has flagged
                // arriveAtGarbage.
                upByCleaners();
            }
        }

    }

    void upByCleaners()
    {
        var curRot = this.obj.transform.rotation;
        var targetPos = SingletonMonoBehaviour<GameCenter>.Instance.player.obj.transform.position;
        Vector3 dir = targetPos - this.obj.transform.position;

        // The turn time is the angle to the player divided by 150, so a 90 degree turn takes 0.6
        // seconds. The lift tween below uses the same duration, so both finish together.
        var duration = Vector3.Angle(this.obj.transform.forward, dir) / 150;

        TimerTween.Value(0, 1, duration,
            (float v) =>
                {
                    this.obj.transform.rotation = Quaternion.Slerp(curRot, Quaternion.LookRotation(dir, Vector3.up), v); 

                    for (int i = 0; i < cleanerList.Count; i++)
                    {
                        var cleaner = cleanerList[i];
                        cleaner.obj.transform.forward = this.obj.transform.forward;
                        // Cleaner i is placed at child workerPos/pos{i}, so the object needs one
                        // such point per assigned cleaner.
                        string name = "workerPos/pos" + i;
                        var toTran = this.obj.transform.Find(name);
                        cleaner.obj.transform.position = toTran.position;
                    }

                },
            ()=>
            {
                }
            ).Start();


        #region 更改垃圾混凝土高度

        var concreteOriPos = this.concreteObj.transform.localPosition;
        // Lifts the visible part by the first cleaner's left shoulder height so it rests on the
        // carriers.
        float cleanerHeight = cleanerList[0].leftShoulder.localPosition.y;
        Vector3 concreteTargetPos = new Vector3(concreteOriPos.x, concreteOriPos.y + cleanerHeight,
            concreteOriPos.z);

        var offset = concreteTargetPos - concreteOriPos;

        TimerTween.Value(0, 1, duration,
            (float v) =>
            {
                this.concreteObj.transform.localPosition = concreteOriPos + v * offset;
            },
            ()=>
            {
                this.fsm.PerformTransition(TransitionType.GarbageToMove);
                for (int i = 0; i < cleanerList.Count; i++)
                {
                    var cleaner = cleanerList[i];
                    // The navigation agent is switched off because the cleaner now follows its
                    // worker point instead of pathing.
                    cleaner.agent.enabled = false;
                    string name = "workerPos/pos" + i;
                    var toTran = this.obj.transform.Find(name);
                    cleaner.fsm.PerformTransition(TransitionType.CleanerToMoveFollowTarget, toTran);
                }
            }).Start();

        #endregion
    }


    public override void Destroy()
    {
        base.Destroy();

        // Stops a pending fetch tween so its callback does not run against a destroyed object.
        if (this.fetchTimer != null)
            this.fetchTimer.Cancel();

        GameObject.DestroyImmediate(this.obj);
    }


    void fetchByCleaner(Cleaner cleaner)
    {
        // Reparents the piece to the cleaner's head so it travels with the cleaner; the positions
        // below are local to headTop.
        obj.transform.parent = cleaner.headTop;

        var curLocalPos = this.obj.transform.localPosition;
        //这里的position是相对于cleaner.headTop
        var targetLocalPos = Vector3.zero;

        // Stacks the piece on the cleaner's earlier targets by summing scaled collider heights of
        // all list entries except the last. For example, two earlier pieces with size.y 1 and 2 at
        // scale.y 0.5 put this one at y = 0.5 + 1.0 = 1.5.
        if (null != cleaner.targetGarbageList && cleaner.targetGarbageList.Count - 1 > 0)
        {
            for (int i = 0; i < (cleaner.targetGarbageList.Count - 1); i++)
            {
                var item = cleaner.targetGarbageList[i];

                targetLocalPos.y += item.obj.GetComponent<BoxCollider>().size.y * item.obj.transform.localScale.y;
            }
        }

        var offset = targetLocalPos - curLocalPos;

        fetchTimer = TimerTween.Value(0, 1, 0.2f,
            (float v) =>
            {
                this.obj.transform.localPosition = curLocalPos + offset * v;
            },
            ()=>
            {
                this.obj.transform.localPosition = targetLocalPos;
                if (this.GetWiggleObj().GetComponent<WiggleEffect>() == null)
                {
                    this.GetWiggleObj().AddComponent<WiggleEffect>();
                }

                //для清洁工，选择去下一个标，或者回家
                //garbage arrive target and cleaner confirmed and fetched,transite cleaner
                var cleanerCarriedWeight = cleaner.GetCurCarriedWeight();

                // A full load sends the cleaner back. Spare capacity asks GarbageManager for
                // another piece and heads to it, or goes back when none is assigned.
                if(cleanerCarriedWeight == cleaner.power)
                {
                    cleaner.fsm.PerformTransition(TransitionType.CleanerToMoveBackWithTarget);
                }
                else if(cleanerCarriedWeight < cleaner.power)
                {
                    var garbageHaveAssign = SingletonMonoBehaviour<GarbageManager>.Instance.AssiginGarbageToCleaner(cleaner);
                    if (garbageHaveAssign != null)
                        cleaner.fsm.PerformTransition(TransitionType.CleanerToMoveForthToTarget);
                    else
                        cleaner.fsm.PerformTransition(TransitionType.CleanerToMoveBackWithTarget);
                }
                else
                {
                    Debug.LogError("error, over weight!!! please check!");
                }

                //对于垃圾
                this.fsm.PerformTransition(TransitionType.GarbageToMoveByCleaner);
            });

        this.fetchTimer.Start();
    }

    /// <summary>
    /// Returns the summed power of the assigned cleaners as a float, or 0 when none are assigned.
    /// </summary>
    public float GetCleanersPower()
    {
        int totalPower = 0;
        if(null != this.cleanerList && cleanerList.Count > 0)
        {
            for (int i = 0; i < cleanerList.Count; i++)
            {
                totalPower += cleanerList[i].power;
            }
        }

        return totalPower;
    }
    public int GetCleanerIndex(Cleaner cleaner)
    {
        if(this.cleanerList.Contains(cleaner))
        {
            return this.cleanerList.IndexOf(cleaner);
        }
        Debug.LogError("garbage not have this cleaner");
        return -1;
    }

    /// <summary>
    /// Returns false when no cleaners are assigned, so an empty list never counts as all arrived.
    /// </summary>
    public bool IsCleanersAllArrived()
    {
        if (null != this.cleanerList && cleanerList.Count > 0)
        {
            for (int i = 0; i < cleanerList.Count; i++)
            {
                if (!cleanerList[i].arriveAtGarbage)
                    return false;
            }
            return true;
        }
        return false;
    }
}
