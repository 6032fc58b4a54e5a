/*
 * Defines the shared data of a buff: its id, the entity it acts on, a one-time initialization flag
 * and a total time. It also defines a singleton factory that turns a `BufferID` into a new
 * `IBuffer` of the matching concrete type.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace FennoDor.SkillSystem.Buffer
{
    public class Buffer
    {
        public BufferID id;
        /// <summary>
        /// 生效对象
        /// </summary>
        public Entity entity;
        /// <summary>
        /// 该Buffer是否已经初始化,
        /// 用来做无参数的初始化，
        /// 比如有些Buffer是常驻或者周期性的
        /// 初始化时只要执行一次即可
        /// </summary>
        public bool isInited;

        public float totalTime;

        public Buffer(BufferID id)
        {
            this.id = id;
        }
    }

    public class BufferMachine : Singleton<BufferMachine>
    {
        /// <summary>
        /// 创建BUFF
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IBuffer Spwan(BufferID id)
        {
            // Each call builds a fresh instance, so buffs are never shared. Any id without a case
            // falls through to null, which callers must check.
            switch (id)
            {
                case BufferID.TemporaryStop:
                    {
                        return new TemporaryStop(id);
                    }

                case BufferID.ADSpeedUp:
                    {
                        return new ADSpeedUp(id);
                    }

                case BufferID.MouseClickSpeedUp:
                    {
                        return new MouseClickSpeedUp(id);
                    }
                case BufferID.SpeedLevelChange:
                    {
                        return new SpeedLevelChange(id);
                    }
                case BufferID.CarDash:
                    {
                        return new CarDash(id);
                    }


            }
            return null;
        }
    }
}
