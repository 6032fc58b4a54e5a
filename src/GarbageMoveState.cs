/*
 * Walks a garbage on its NavMeshAgent to a drop point on the player's left or right, then turns it
 * toward the player's drop spot and hands it to the drop state. Entering picks the side and sets
 * the destination. Reason re-aims every frame at the first cleaner's agent speed until the garbage
 * is within 1 unit, then sets triggerDrop. Act then starts one half-second rotation. When it ends,
 * every assigned cleaner plays its drop animation and the garbage moves to GarbageDrop.
 */
using UnityEngine;
using UnityEngine.AI;
using FennoDor.FSM;
using FennoDor.TimerTween;

public class GarbageMoveState : FSMState
{
    private Garbage garbage;
    private Transform targetDropTran;
    private NavMeshAgent agent;
    private bool triggerDrop;
    /// <summary>
    /// Keeps rotateAndDrop to a single start per entry. It is reset on entering, while triggerDrop
    /// is reset on leaving.
    /// </summary>
    private bool dropFlag = false;

    private Timer rotateTimer;
    public GarbageMoveState(Garbage garbage)
    {
        this.garbage = garbage;
        StateType = StateType.GarbageMove;
    }

    public override void InitTransitions()
    {
        AddTransition(TransitionType.GarbageToDrop, StateType.GarbageDrop);
    }


    public override void DoAfterEntering(params object[] paras)
    {
        dropFlag = false;
        agent = garbage.obj.GetComponent<NavMeshAgent>();
        agent.enabled = true;        
        Vector3 dir = (garbage.obj.transform.position - GameCenter.Instance.player.obj.transform.position).normalized;
        var forward = GameCenter.Instance.player.obj.transform.forward;

        var cross = Vector3.Cross(dir, forward);
        // The sign of the cross product's y tells the side. With the player facing (0,0,1) and the
        // garbage at dir (1,0,0), the cross is (0,-1,0), so the right drop point is used.
        if (cross.y > 0)
        {
            //left
            targetDropTran = GameCenter.Instance.player.AssignDropPosLeft();

        }
        else
        {
            targetDropTran = GameCenter.Instance.player.AssignDropPosRight();
        }



        agent.SetDestination(targetDropTran.position);
    }

    public override void DoBeforeLeaving()
    {
        triggerDrop = false;
        
    }




    public override void Act(float dt, params object[] paras)
    {
        if (!dropFlag && triggerDrop)
        {
            dropFlag = true;
            rotateAndDrop();
        }
    }

    private void rotateAndDrop()
    {
        var from = garbage.obj.transform.rotation;
        var dir = GameCenter.Instance.player.garbageDropTran.position - garbage.obj.transform.position;
        var to = Quaternion.LookRotation(dir);
        rotateTimer = TimerTween.Value(0, 1, 0.5f, (v) =>
        {
            garbage.obj.transform.rotation = Quaternion.Slerp(from, to, v);
        }, () =>
        {
            for (int i = 0; i < garbage.cleanerList.Count; i++)
            {
                garbage.cleanerList[i].fsm.PerformTransition(TransitionType.CleanerToPlayDropAnim);
            }

            garbage.fsm.PerformTransition(TransitionType.GarbageToDrop);
        });

        rotateTimer.Start();
    }

    public override void Reason(float dt, params object[] paras)
    {
        // Once triggered, the flag stays set and steering stops, even if the garbage later drifts
        // more than 1 unit away.
        if (triggerDrop || Vector3.Distance(garbage.obj.transform.position, targetDropTran.position) < 1)
        {
            triggerDrop = true;
            return;
        }

        // Needs at least one assigned cleaner; the first one's speed sets the pace.
        float playerSpeed = garbage.cleanerList[0].GetAgentSpeed();
        if (agent.speed != playerSpeed)
        {
            agent.speed = playerSpeed;
        }
        agent.SetDestination(targetDropTran.position);
    }

    public override void Destroy()
    {
        // Cancelling stops the completion callback from firing transitions after the state is
        // destroyed.
        rotateTimer?.Cancel();
    }
}
