/*
 * Base for per-child animation items. Awake records the starting local scale in _scale so
 * subclasses can restore it, and StarNormalAnimation is an empty hook for overriding.
 */
using System;
using DG.Tweening;
using UnityEngine;


/// <summary>
/// 建筑动画的基础组件->提供了Scale效果
/// </summary>
public class BuildingAnimItemBase : MonoBehaviour
{
    private protected Vector3 _scale;

    private protected virtual void Awake()
    {
        _scale = transform.localScale;
    }
    private protected virtual void OnDisable()
    {
       
    }

    /// <summary>
    /// 基础的Scale组件
    /// </summary>
    public virtual  void StarNormalAnimation(Action OnComplete = null)
    {
        
    }
}
