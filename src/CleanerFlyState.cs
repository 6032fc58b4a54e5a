/*
 * Launches a cleaner from the player's birthCenter toward one of two landing points with a single
 * physics impulse, then, after a timed flight, rights it and hands control back to the
 * NavMeshAgent. DoAfterEntering picks the point and calls flyToTargetPos. Reason counts fallTime
 * down, calls standUp once when it drops below zero, and performs the transition to
 * MoveForthToTarget after standUp's tween has finished. On entry the cleaner's garbage list must
 * hold at least one piece.
 */
using System;
using UnityEngine;
using FennoDor.FSM;
using FennoDor.TimerTween;

public class CleanerFlyState : FSMState
{
    //数据
    private Cleaner cleaner;

    private bool isFalldown = false;
    private float fallTime = 999;
    private bool triggerMove;

    private Timer standUpTimer;
    
    public CleanerFlyState(Cleaner cleaner)
    {
        this.cleaner = cleaner;
        this.StateType = StateType.CleanerFly;
    }

    //添加状态转换
    public override void InitTransitions()
    {
        AddTransition(TransitionType.CleanerToMoveForthToTarget, StateType.CleanerMoveForthToTarget);
    }

    public override void Reason(float dt, params object[] paras)
    {
        // fallTime starts at 999 and is set on each entry by flyToTargetPos. standUp runs only on
        // the frame the value crosses below zero; after that the state waits for triggerMove.
        if (fallTime > 0)
        {
            fallTime -= dt;
            if (fallTime < 0)
            {
                standUp();
            }
        }
        else
        {
            if(triggerMove) cleaner.fsm.PerformTransition(TransitionType.CleanerToMoveForthToTarget);
        }
    }

    //进入前
    public override void DoAfterEntering(params object[] paras)
    {
        Vector3 dir = (cleaner.targetGarbageList[0].obj.transform.position -
                             GameCenter.Instance.player.obj.transform.position).normalized;
        Vector3 flyPos;
        // A positive y in the cross product of the player's forward and the direction to the first
        // garbage means the garbage lies to the player's right, so the right landing point is
        // used.
        if (Vector3.Cross(GameCenter.Instance.player.obj.transform.forward, dir).y > 0)
        {
            flyPos = cleaner.flyRightTran.position;
        }
        else
        {
            flyPos = cleaner.flyLeftTran.position;
        }
        Vector3 birthPos = cleaner.birthCenter.position;
        cleaner.obj.transform.position = birthPos;
        cleaner.ShowConcrete();
        this.flyToTargetPos(birthPos, flyPos);
    }

    public override void DoBeforeLeaving()
    {
        // Resets the flags so the next flight starts fresh; fallTime is reset by flyToTargetPos
        // instead.
        triggerMove = false;
        this.isFalldown = false;
    }

    private void flyToTargetPos(Vector3 birthPos, Vector3 targetPos)
    {
        cleaner.rigidbody.isKinematic = false;
        cleaner.rigidbody.useGravity = true;
        cleaner.rigidbody.velocity = Vector3.zero;
        //初速度
        float h = birthPos.y;
        Vector3 dis = targetPos - birthPos;
        dis.y = RandomExt.GenerateValue(1f, 2f);
        
        // Flight time is the time needed to fall the birth height under gravity: a height of 4.905
        // with gravity 9.81 gives 1 second. dis uses a random upward component from RandomExt in
        // place of the real height difference.
        float time = Mathf.Sqrt(2 * h / Mathf.Abs(Physics.gravity.y));
        Vector3 v0 = dis.Divide(time);
        cleaner.rigidbody.AddForce(v0, ForceMode.VelocityChange);
        
        //旋转
        var randomDir = UnityEngine.Random.insideUnitSphere;
        randomDir.y = 0;
        cleaner.rigidbody.rotation =  Quaternion.LookRotation(cleaner.rigidbody.transform.TransformDirection(randomDir), Vector3.up);
        
        cleaner.rigidbody.constraints = RigidbodyConstraints.None;

        // About half the flights tumble. Those leave rotation free, add a random spin, and wait
        // 0.3 s past the flight time instead of 0.2 s.
        if (RandomExt.GenerateValue(0, 100) < 50)
        {
            this.isFalldown = true;
        }
        
        if (!this.isFalldown)
        {
            this.fallTime = time + 0.2f;
            cleaner.rigidbody.freezeRotation = true;
        }
        else
        {
            this.fallTime = time + 0.3f;
            cleaner.rigidbody.freezeRotation = false;

            bool randomSpinY = RandomExt.GenerateValue(0, 100) < 50;
            var torque = UnityEngine.Random.insideUnitSphere* 10;
            if (randomSpinY)
            {
                torque.y = UnityEngine.Random.Range(10, 30);
            }
            else
            {
                torque.y = 10;
            }
            
            cleaner.rigidbody.AddRelativeTorque(torque, ForceMode.VelocityChange);

        }
    }

    public override void Destroy()
    {
        standUpTimer?.Cancel();
    }

    private void standUp()
    {
        Quaternion startRotation = cleaner.obj.transform.rotation;
        Quaternion toRotation = Quaternion.Euler(new Vector3(0,cleaner.obj.transform.rotation.eulerAngles.y,0));
        float angleDistance = Mathf.Abs(Quaternion.Angle(startRotation, toRotation));

        // Turns back to upright at 140 degrees per second, keeping only the yaw; a 70 degree tilt
        // takes 0.5 s.
        float duringTime = angleDistance / 140f;
        standUpTimer =  TimerTween.Value(0, 1, duringTime, (v) =>
        {
            cleaner.obj.transform.rotation = Quaternion.Slerp(startRotation, toRotation,v);
        }, () =>
        {
            // Once upright the body is frozen and kinematic so the agent can move it, and
            // triggerMove then lets Reason leave the state.
            cleaner.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
            cleaner.rigidbody.useGravity = false;
            cleaner.rigidbody.isKinematic = true;
            cleaner.agent.enabled = true;
            triggerMove = true;
        });
        standUpTimer.Start();
    }
}
