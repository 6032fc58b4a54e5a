/*
 * Shows garbage processing progress as steps with fill bars, driven by three notifications
 * subscribed in Start and removed in OnDestroy. A step-end notification advances _currentStep and
 * highlights the next step, and a progress notification tweens the bar for the current step.
 * ResetUI returns everything to the first step and needs at least one entry in steps.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using AlbeRex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 垃圾处理 界面上的 去除进度条UI 
/// 有2个或3个 按步骤走的 进度条
/// </summary>
public class SLGarbageDealUIProgress: MonoBehaviour
{
    public List<SLGarbageDealUIProgressStep> steps = new List<SLGarbageDealUIProgressStep>();
    public Image Progress1;
    public Image progress2;
    public Image Progress3;
    public Image Prgoress3Bg;
    private int _currentStep = 0;
    public GameObject EffectLeftPos;
    public GameObject EffectRightPos;
    public GameObject Effect;
    void Start()
    {
        EventManager.instance.AddObserver(NotificationKey.OnGarbageDealStepStartKey,this,OnStepStart);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageDealStepEndKey,this,OnStepEnded);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageDealStepKey,this,OnStepProgress);
    }

    void OnDestroy()
    {
        EventManager.instance.RemoveAllObserver(this);
    }

    public void ResetUI()
    {
        foreach (var step in steps)
        {
            step.ResetUI();
        }
        Progress1.fillAmount = 0;
        progress2.fillAmount = 0;
        Progress3.fillAmount = 0;
        _currentStep = 0;
        steps[0].ShowStep();
    }

    public void isHiddenProgress3(bool ishidden = true)
    {
        // Showing the third bar moves the Effect marker back to the left position, so its movement
        // starts from zero progress.
        Prgoress3Bg.gameObject.SetActive(!ishidden);
        if (!ishidden)
        {
            //不隐藏 它时 小汽车赋予 初始位置
            Effect.transform.position = EffectLeftPos.transform.position;
        }
    }
    /// <summary>
    /// 界面上的 第几个步骤开始了
    /// </summary>
    /// <param name="obj"></param>
    void OnStepStart(object obj)
    {
        
    }
    /// <summary>
    /// 界面上的 第几个步骤结束了
    /// </summary>
    /// <param name="obj"></param>
    void OnStepEnded(object obj)
    {
        _currentStep++;
        // End notifications past the last step only raise the counter and highlight nothing.
        if (_currentStep >= steps.Count)
        {
            return;
        }
        steps[_currentStep].ShowStep();
    }
    /// <summary>
    /// 界面上的 第几个步骤 多少位置了
    /// </summary>
    /// <param name="obj"></param>
    void OnStepProgress(object obj)
    {
        // 看是第几个步骤
        var val = (float) obj;
        // Only steps 0 and 1 drive bars. During step 1, the third bar follows the same value while
        // its background is shown, and Effect moves between the two markers. Example: with left x
        // -2, right x 4 and val 0.5, Effect moves to x 1.
        if (_currentStep == 0)
        {
            Progress1.DOFillAmount(val, 0.05f);
        }
        else if (_currentStep == 1)
        {
            progress2.DOFillAmount(val, 0.05f);
            if (Prgoress3Bg.IsActive())
            {
                Progress3.DOFillAmount(val, 0.05f);
                //小汽车的 位置移动
                var posX = (EffectRightPos.transform.position.x - EffectLeftPos.transform.position.x)*val +  EffectLeftPos.transform.position.x;
                this.Effect.transform.DOMoveX(posX,0.05f);
            }
        }
    }
}
