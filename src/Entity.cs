using System.Collections.Generic;
using UnityEngine;
using FennoDor.FSM;
using FennoDor.SkillSystem.Buffer;

/// <summary>
/// A game object driven by a state machine and buffers. Subclasses add their states in
/// InitFSMSystem, which the base constructor calls; the first state added is the current one.
/// </summary>
public class Entity
{
    public GameObject obj;
    public FSMSystem fsm;

    private Dictionary<BufferID, IBuffer> buffers = new Dictionary<BufferID, IBuffer>();

    public Entity(GameObject obj)
    {
        this.obj = obj;
        fsm = new FSMSystem();
        InitFSMSystem();
    }

    public virtual void InitFSMSystem()
    {
    }

    /// <summary>
    /// Ticks the buffers (a buffer may remove itself), then the current state: Reason, then Act.
    /// </summary>
    public virtual void Update(float dt)
    {
        foreach (var buffer in new List<IBuffer>(buffers.Values))
        {
            buffer.Update(dt);
        }
        fsm.CurState.Reason(dt);
        fsm.CurState.Act(dt);
    }

    public virtual void Destroy()
    {
        foreach (var buffer in buffers.Values)
        {
            buffer.OnStop();
        }
        buffers.Clear();
        fsm.DeleteAllState();
    }

    /// <summary>
    /// Adds the buffer of this id, or returns the one already on the entity.
    /// </summary>
    public IBuffer AddBuffer(BufferID id)
    {
        if (!buffers.TryGetValue(id, out var buffer))
        {
            buffer = Singleton<BufferMachine>.Instance.Spwan(id);
            buffers[id] = buffer;
            buffer.OnRelease(this);
        }
        return buffer;
    }

    public IBuffer GetBuffer(BufferID id)
    {
        buffers.TryGetValue(id, out var buffer);
        return buffer;
    }

    public void RemoveBuffer(BufferID id)
    {
        if (buffers.TryGetValue(id, out var buffer))
        {
            buffers.Remove(id);
            buffer.OnStop();
        }
    }
}

namespace FennoDor.SkillSystem.Buffer
{
    public interface IBuffer
    {
        /// <summary>
        /// The buffer takes effect on the entity.
        /// </summary>
        void OnRelease(Entity entity);
        void OnStop();
        void Update(float dt);
    }
}

public enum BufferID
{
    TemporaryStop = 1,
    ADSpeedUp,
    MouseClickSpeedUp,
    SpeedLevelChange,
    CarDash,
}

public enum CleanerType
{
    Normal,
    Temp,
    Power,
}

/// <summary>
/// State ids. A struct, not an enum: states assign both the constants and plain ints to
/// FSMState.StateType, and compare it with ints.
/// </summary>
public struct StateType
{
    public const int PlayerInit = 1;
    public const int PlayerMove = 2;
    public const int PlayerBuild = 3;
    public const int PlayerStop = 4;
    public const int CleanerInit = 101;
    public const int CleanerFly = 102;
    public const int CleanerMoveForthToTarget = 103;
    public const int CleanerMoveBackWithTarget = 104;
    public const int CleanerMoveFollowTarget = 105;
    public const int CleanerPlayDropAnim = 106;
    public const int CleanerDropTarget = 107;
    public const int CleanerMoveBackToCar = 108;
    public const int CleanerPatrolFollowCar = 109;
    public const int GarbageHidden = 201;
    public const int GarbageCandidate = 202;
    public const int GarbageTarget = 203;
    public const int GarbageMoveByCleaner = 204;
    public const int GarbageMove = 205;
    public const int GarbageDrop = 206;

    private int value;

    public static implicit operator int(StateType s) => s.value;
    public static implicit operator StateType(int v) => new StateType { value = v };
}

/// <summary>
/// Transition ids; each one leads to the state of the same number.
/// </summary>
public static class TransitionType
{
    public const int PlayerToMove = 2;
    public const int PlayerToBuild = 3;
    public const int PlayerToStop = 4;
    public const int CleanerToInit = 101;
    public const int CleanerToFly = 102;
    public const int CleanerToMoveForthToTarget = 103;
    public const int CleanerToMoveBackWithTarget = 104;
    public const int CleanerToMoveFollowTarget = 105;
    public const int CleanerToPlayDropAnim = 106;
    public const int CleanerToDropTarget = 107;
    public const int CleanerToMoveBackToCar = 108;
    public const int CleanerToPatrolFollowCar = 109;
    public const int GarbageToHidden = 201;
    public const int GarbageToCandidate = 202;
    public const int GarbageToTarget = 203;
    public const int GarbageToMoveByCleaner = 204;
    public const int GarbageToMove = 205;
    public const int GarbageToDrop = 206;
}
