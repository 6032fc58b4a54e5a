/*
 * Base for building animation controllers. It holds the child item list, the current root tween,
 * the end callback and the already-built flag that subclasses read. StartAnimation stores the flag
 * and callback and activates the object. The lifecycle hooks and StarAnimation are empty hooks for
 * overriding.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BuildingAnimBase : MonoBehaviour
{
    private protected List<BuildingAnimItemBase> _items = new List<BuildingAnimItemBase>();
    private protected Tweener _ani;
    private protected Action _animationEnd;
    private protected bool isBuild;

    private protected virtual void Awake()
    {
        
    }
    private protected virtual void OnDisable()
    {
       
    }

    private protected virtual void Start()
    {
        
    }

    private protected virtual void OnEnable()
    {
        
    }

    public virtual void StartAnimation(bool isAlreadyBuild, Action callBack = null)
    {
        isBuild = isAlreadyBuild;
        _animationEnd = callBack;
        gameObject.SetActive(true);
    }

    public virtual void StarAnimation()
    {
        
    }
}
