/*
 * Pools particle effect instances by prefab name, with a free list and an in-use list for each
 * name. GetEffectByName hands out the first free instance, or else instantiates the prefab from
 * the effects resource folder. Each new instance gets an SLEffictAutoDestory: its OnStopped moves
 * the instance to the free list and hides it, and its OnDestory drops it from both lists. The pool
 * key is the instance's GameObject name, so renaming a pooled object breaks those lookups. Init
 * also derives a screen scale from the 1080 by 1920 reference size.
 */
using Data.Beans;
using Data.Containers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeRex
{
    /// <summary>
    /// 挂在上面的ParticleMon会有自动删除粒子 组件类 , 
    /// 如果挂接的时候有Loop , 会自动将不会自己结束的Loop 动画加事件方式获取到结束时机调用 OnStopped 事件
    // 特效管理器 : 对粒子特效做了:复用 ,  使用完就放进复用队列pu , 适屏幕处理  , 对时间做了最大长度 , 方便最大程度减少粒子调用开销
    /// </summary>
    public class SLEffictManager : Singleton<SLEffictManager>
    {
        private Dictionary<string, List<SLEffictAutoDestory>> mCanUseEffictsPool = new Dictionary<string, List<SLEffictAutoDestory>>();
        private Dictionary<string, List<SLEffictAutoDestory>> mOnUseEffictsPool = new Dictionary<string, List<SLEffictAutoDestory>>();
        private readonly string resUrl = "Prefabs/Effects/";

        public static float defaultWidth = 1080;
        public static float defaultHeight = 1920;
        public float scaleX = 1;
        public float ScaleY = 1;
        private bool Inited ;
        public Vector2 scale;
        protected override void Init()
        {
            base.Init();
            // Example: a 1536 by 2048 screen gives scaleX 1.422 and ScaleY 1.067, so the else
            // branch uses (1.422, 1.422). Both branches end up with scaleX on both axes.
            scaleX = ((float)Screen.width / defaultWidth);
            ScaleY = ( (float)Screen.height / defaultHeight);
            Debug.Log(ScaleY);

            if (scaleX==ScaleY)
            {
                scale = new Vector2(scaleX, ScaleY);
            }
            else
            {
                //暂时ipad面板的scale都是1:1 , 先强行以x为标准统一y
                scale = new Vector2(scaleX, scaleX);
            }
            Inited = true;
        }
        /// <summary>
        /// 获取粒子预制体 , 如果指定父节点, 会设置到该父节点下
        /// </summary>
        public GameObject GetEffectByName(string _name, Transform parent = null)
        {
            //方便首次实例就 , 还没开始游戏不会初始化分辨率
            if (!Inited)
            {
                // The Singleton base constructor already calls Init, which sets Inited, so this
                // runs only if that flag was never set.
                Init();
            }
            GameObject _cacheObject;
            //如果[可用池子]有数据,优先去可用池子里拿 
            if (mCanUseEffictsPool.ContainsKey(_name))
            {
                var list = mCanUseEffictsPool[_name];
                if (list.Count > 0)
                {
                    _cacheObject = list[0].gameObject;
                    // A pooled entry whose object compares equal to null is dropped and the call
                    // repeats. This goes on until a live entry is found, or the list empties and a
                    // new instance is made.
                    if (_cacheObject == null)
                    {
                        list.RemoveAt(0);
                        return GetEffectByName(_name, parent);
                    }
                    list.RemoveAt(0);
                    mCanUseEffictsPool[_name] = list;
                }
                else
                {
                    _cacheObject = CreatEffictPerfeb(_name).gameObject;
                }
                
            }
            else
            {
                
                _cacheObject = CreatEffictPerfeb(_name).gameObject;
            }

            // Reused instances were hidden by OnEffictStopCall, so they must be reactivated here.
            // Without a parent they stay under whatever transform they last had.
            _cacheObject.gameObject.SetActive(true);
            if (parent!=null)
            {
                _cacheObject.transform.SetParent(parent);
            }
            // Count is the number of distinct effect names in use, not of instances, so the
            // warning fires past 100 names.
            if (mOnUseEffictsPool.Count>100)
            {
                Debug.LogWarning("effectMgr cache !!!");
            }
            return _cacheObject;
        }
        public void SetEffectOrder(GameObject go, int _order)
        {
            // Sets every renderer below go, inactive ones included, to the same sorting order.
            foreach (var item in go.GetComponentsInChildren<Renderer>(true))
            {
                item.sortingOrder = _order;
            }
        }
        public void PlayEff(GameObject go)
        {
            // Stop then Play restarts each active particle system from the beginning; inactive
            // ones are not found.
            foreach (var item in go.GetComponentsInChildren<ParticleSystem>())
            {
                item.Stop();
                item.Play();
            }
        }
        /// <summary>
        /// 创建一个粒子对象返回对应EffictAutoDestory组件
        /// </summary>
        private SLEffictAutoDestory CreatEffictPerfeb(string _name)
        {
            GameObject _gameObject = UnityEngine.Object.Instantiate(StarkMini.ResLoader.LoadResource<GameObject>(resUrl + _name) );

            SLEffictAutoDestory autoDestory = _gameObject.GetComponent<SLEffictAutoDestory>();
            // Renaming drops the "(Clone)" suffix Unity adds, so the instance name matches the
            // pool key that the stop and destroy handlers look up.
            _gameObject.name = _name;
            if (autoDestory == null)
            {
                autoDestory = _gameObject.AddComponent<SLEffictAutoDestory>();
            }
            autoDestory.OnStopped += OnEffictStopCall;
            autoDestory.OnDestory += OnItemDestory;
            //加入[使用中池子]
            if (mOnUseEffictsPool.ContainsKey(_name))
            {
                List<SLEffictAutoDestory> _list = mOnUseEffictsPool[_name];
                if (_list == null)
                {
                    _list = new List<SLEffictAutoDestory>();
                }
                // The Contains check keeps an instance from being listed twice under one name.
                if (!_list.Contains(autoDestory))
                {
                    _list.Add(autoDestory);
                }
                mOnUseEffictsPool[_name] = _list;
            }
            else
            {
                List<SLEffictAutoDestory> _list = new List<SLEffictAutoDestory>();
                _list.Add(autoDestory);
                mOnUseEffictsPool.Add(_name, _list);
            }
            return autoDestory;
        }
        /// <summary>
        /// 当特效停止时
        /// </summary>
        private void OnEffictStopCall(SLEffictAutoDestory effict)
        {
            // The name must already be a key of the in-use pool, or the indexer below throws.
            // CreatEffictPerfeb adds that key for every instance it makes.
            string effictName = effict.name;
            //从[使用中池子]移出
            mOnUseEffictsPool[effictName].Remove(effict);
            //加入[可用池子]
            if (mCanUseEffictsPool.ContainsKey(effictName))
            {
                List<SLEffictAutoDestory> _list = mCanUseEffictsPool[effictName];
                if (_list == null)
                {
                    _list = new List<SLEffictAutoDestory>();
                }
                // Stop notices can repeat, for example from a hook and then from OnDisable when
                // the object is hidden, so the Contains check keeps one free entry per instance.
                if (!_list.Contains(effict))
                {
                    _list.Add(effict);
                }
                mCanUseEffictsPool[effictName] = _list;
            }
            else
            {
                List<SLEffictAutoDestory> _list = new List<SLEffictAutoDestory>();
                _list.Add(effict);
                mCanUseEffictsPool[effictName] = _list;
            }
            //隐藏
            effict.gameObject.SetActive(false);
        }
        private void OnItemDestory(SLEffictAutoDestory effect)
        {
            // Removing the instance from both lists keeps a destroyed one from being handed out or
            // counted as in use.
            string effictName = effect.name;
            if (mCanUseEffictsPool.ContainsKey(effictName))
            {
                List<SLEffictAutoDestory> _list = mCanUseEffictsPool[effictName];
                _list.Remove(effect);
                mCanUseEffictsPool[effictName] = _list;
            }
            if (mOnUseEffictsPool.ContainsKey(effictName))
            {
                List<SLEffictAutoDestory> _list = mOnUseEffictsPool[effictName];
                _list.Remove(effect);
                mOnUseEffictsPool[effictName] = _list;
            }
        }
    }
}
