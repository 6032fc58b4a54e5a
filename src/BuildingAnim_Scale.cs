/*
 * Pops a child in by scaling it from zero up to its current scale over 0.2s. It then restores the
 * scale captured in Awake, punches it on the y axis, and calls the completion callback when the
 * punch ends.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 建筑动画的基础组件->提供了Scale效果
/// </summary>
public class BuildingAnim_Scale : BuildingAnimItemBase
{
    private Tweener _ani;
    private protected override void OnDisable()
    {
        base.OnDisable();
        // Killing the tween without completing it skips its OnComplete, so a child disabled
        // mid-animation never reports back.
        _ani?.Kill();
    }
    /// <summary>
    /// 基础的Scale组件
    /// </summary>
    public override  void StarNormalAnimation(Action OnComplete = null)
    {
        base.StarNormalAnimation(OnComplete);
        // Restarting kills the earlier tween, so the earlier completion callback is dropped.
        _ani?.Kill();
        _ani = transform.DOScale(Vector3.zero,0.2f).From().SetEase(Ease.Linear).OnComplete(delegate
        {
            transform.localScale = _scale;
            _ani = transform
                .DOPunchScale(new Vector3(0, transform.localScale.y * 0.2f, 0), 0.5f, 6, 0.6f)
                .OnComplete(delegate { OnComplete?.Invoke();});
        });
    }
}
