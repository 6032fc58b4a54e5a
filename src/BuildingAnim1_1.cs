/*
 * Plays a building's build-up animation. The root pops in with a DOTween scale-from-zero followed
 * by a punch, while a coroutine reveals each child in turn, each running its own
 * BuildingAnim_Scale pop. Awake gathers every direct child into _items, adding a hidden
 * BuildingAnim_Scale to any child that lacks one. Children report back through
 * OnAnimationEndCallBack, and once every child has reported, the callback stored by StartAnimation
 * fires. For a building that is already built, the children are only shown: there is no animation
 * and no callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BuildingAnim1_1 : BuildingAnimBase
{
    int _callBackCount;
    private protected override void Awake()
    {
        base.Awake();
        foreach (Transform child in transform)
        {
            BuildingAnim_Scale item = child.GetComponent<BuildingAnim_Scale>();
            // A child that gets a new component starts inactive, so it stays hidden until the
            // coroutine reveals it. A child that already has the component keeps its current
            // active state.
            if (item==null)
            {
                child.gameObject.AddComponent<BuildingAnim_Scale>();
                item = child.GetComponent<BuildingAnim_Scale>();
                item.gameObject.SetActive(false);
            }
            _items.Add(item);
        }
    }
    
    private protected override void OnDisable()
    {
        base.OnDisable();
        // Disabling stops the reveal coroutine and the root tween and resets the count, so a later
        // run counts completions from zero.
        StopCoroutine("StartChildAnimation");
        _ani?.Kill();
        _callBackCount = 0;
    }
    private protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void StartAnimation(bool isAlreadyBuild, System.Action callBack = null)
    {
        base.StartAnimation(isAlreadyBuild, callBack);
        // isBuild is set by the base StartAnimation call above, so that call must come first.
        if (isBuild==false)
        {
            StarAnimation();
        }
        else
        {
            foreach (var item in _items)
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    public override void StarAnimation()
    {
        base.StarAnimation();
        _ani?.Kill();
        // From() runs the scale from zero up to the current scale in 0.2s. The punch then adds 20%
        // of the current y scale on the y axis only, over 0.5s with vibrato 6 and elasticity 0.6.
        _ani = transform.DOScale(Vector3.zero,0.2f).From().SetEase(Ease.Linear).OnComplete(delegate {
            _ani = transform
                .DOPunchScale(new Vector3(0, transform.localScale.y * 0.2f, 0), 0.5f, 6, 0.6f)
                .OnComplete(delegate {});
        });
        
        StopCoroutine("StartChildAnimation");
        StartCoroutine("StartChildAnimation");
    }

    IEnumerator StartChildAnimation()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            // Each child waits 0.2s before it appears, so with three children the last one starts
            // 0.6s after the call.
            yield  return new WaitForSeconds(0.2f);
            _items[i].gameObject.SetActive(true);
            _items[i].StarNormalAnimation(OnAnimationEndCallBack);
        }
    }

    void OnAnimationEndCallBack()
    {
        _callBackCount++;
        // The end callback fires only when the count equals _items.Count. With no children it
        // never runs.
        if (_callBackCount == _items.Count)
        {
            _callBackCount = 0;
            _animationEnd?.Invoke();
        }
    }
}
