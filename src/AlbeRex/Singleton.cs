/*
 * Gives each subclass T one lazily made instance. The first read of instance builds it with
 * Activator under a lock, checked twice so later reads skip locking, and the constructor calls the
 * overridable Init for setup. Depose clears the instance, so the next read builds a fresh one.
 */
using System;
using UnityEngine;

namespace AlbeRex
{
    /// <summary>
    /// 单例类, 继承自该类的 单例的类代码不会挂载在GameObject中
    /// 使用 class 类名继承自该类 Singleton<玩家脚本>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Singleton<T> where T : new()
    {
        /// <summary>
        /// 单例对象
        /// </summary>
        protected static T _instance = default(T);
        private static object _objLock = new object();

        protected Singleton()
        {
            this.Init();
        }
        
        public static void Depose()
        {
            _instance = default(T);
        }

        protected virtual void Init() { }

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_objLock)
                    {
                        if (_instance == null)
                        {
                            _instance = System.Activator.CreateInstance<T>();
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
