using UnityEngine;

namespace AlbeRex
{
    /// <summary>
    /// 挂载在GameObject的单例类
    /// 使用 class 类名继承自该类 SingleBehaviour<玩家脚本>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SingleBehaviour<T> : MonoBehaviour where T: MonoBehaviour
    {

        /// <summary>
        /// Instance 单例接口成员变量, Instance 继承自该类的继承该类的类的单例对象
        /// </summary>
        private static T instance;

        public static T Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// **Awake** 函数用来初始化变量或游戏状态。当脚本对象（即游戏里的各个对象）被加载后，会调用 **Awake** 函数。
        /// </summary>
        protected virtual void Awake()
        {
            instance = this as T;
        }

    }
}
