/*
 * Keeps a skin model's "stand" animation on layer 0 looping while it is selected. OnSelected
 * restarts the clip from time 0 and starts or stops the polling coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinModelAniControl : MonoBehaviour
{
    public Animator mAnimator;
  
    //设置动画开启后无限循环播放
    public void OnSelected(bool isSelected = true)
    {
        mAnimator.Play("stand",0,0);
        // Always stopped first, so repeated selections never leave two loops polling the same
        // animator.
        StopCoroutine("FetchAnimationEnd");
        if (isSelected)
        {
            StartCoroutine("FetchAnimationEnd");
        }
   
    }

    IEnumerator FetchAnimationEnd()
    {
        while (true)
        {
            var state = mAnimator.GetCurrentAnimatorStateInfo(0);
            // A normalizedTime of 1 or more means one full pass has finished, so the clip restarts
            // at 0; this loops the animation even if the clip itself does not loop.
            if (state.normalizedTime >= 1.0f && state.IsName("stand"))
            {
                mAnimator.Play("stand",0,0);
            }
            yield return null;
        }
    }
}
