/*
 * Tutorial pointer that loops a press gesture: the hand scales from 1 down to 0.7, then a
 * coroutine sends out ripple circles, and the last ripple restarts the hand. Circles are pooled,
 * with mCircles holding idle ones and mUseCircles holding those still animating. KillAnimations
 * stops every tween and the coroutine and returns the active circles to the pool, so
 * SetViewActive(false) leaves a clean state for the next start.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarbageDealHandControl : MonoBehaviour
{
    private List<Image> mCircles = new List<Image>();

    private List<Image> mUseCircles = new List<Image>();

    /// <summary>
    /// Number of ripples per press; the last of them restarts the hand, which closes the loop.
    /// </summary>
    private int MaxCircleAnimationCount = 2;
    private float CircleAnimationTime = 1;
    
    public Image mHand;
    public Image mDefaultCircle;

    private void OnDestroy()
    {
        KillAnimations();
    }

    public void SetViewActive(bool isActive)
    {
        gameObject.SetActive(isActive);
        if (isActive) BeginHandAnimation();
        else
        {
            KillAnimations();
            StopCoroutine("CircleAnimation");
        }
    }

    IEnumerator StartCircleAniamtion()
    {
        for (var i = 0; i < MaxCircleAnimationCount; i++)
        {
            CircleAnimation(i == MaxCircleAnimationCount - 1);
            // With CircleAnimationTime at 1 each ripple starts 0.75 s after the one before, so two
            // ripples overlap for their last quarter.
            yield return new WaitForSeconds(0.75f * CircleAnimationTime);
        }
    }

    void CircleAnimation(bool isLast = false)
    {
        Image circle;
        if (mCircles.Count > 0)
        {
            circle = mCircles[0];
            mCircles.RemoveAt(0);
        }
        else
        {
            // Copies the template under this object only when the idle pool is empty; the pool
            // grows to as many circles as are ever in flight at once.
            circle = Instantiate(mDefaultCircle, transform);
        }

        circle.gameObject.SetActive(true);
        circle.rectTransform.anchoredPosition = new Vector2(-23.1f, 43.3f);
        // First sibling draws the ripple behind the hand.
        circle.transform.SetAsFirstSibling();
        
        mUseCircles.Add(circle);
        
        circle.color = new Color(1, 1, 1, 1);
        circle.transform.localScale = Vector3.zero;
        circle.transform.DOScale(1, CircleAnimationTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            mCircles.Add(circle);
            mUseCircles.Remove(circle);
            if (isLast)
            {
                BeginHandAnimation();
            }
        });
        // Alpha stays at 1 for the first half, 0.5 s, and then fades to 0 over the second half
        // while the scale keeps growing from 0 to 1.
        circle.DOFade(0, CircleAnimationTime / 2).SetDelay(CircleAnimationTime / 2).SetEase(Ease.Linear);
    }

    void BeginHandAnimation()
    {
        mHand.transform.localScale = Vector3.one;
        mHand.transform.DOScale(0.7f, 0.75f).OnComplete(() =>
        {
            // Stops the loop if the view was hidden while the hand was still shrinking.
            if (!gameObject.activeSelf) return;
            // Started by name so that the StopCoroutine call with the same string in
            // KillAnimations can stop it.
            StartCoroutine("StartCircleAniamtion");
        });
    }

    void KillAnimations()
    {
        // The hand's and the circles' scale tweens run on their transforms, the fades on the images.
        mHand.transform.DOKill();
        foreach (var image in mUseCircles)
        {
            image.DOKill();
            image.transform.DOKill();
            image.transform.localScale = Vector3.zero;
            // Interrupted circles go back to the idle pool at zero scale, ready to be reused by
            // CircleAnimation.
            mCircles.Add(image);
        }
        mUseCircles.Clear();
        mHand.transform.localScale = Vector3.one;
        StopCoroutine("StartCircleAniamtion");
    }
}
