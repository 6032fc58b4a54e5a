/*
 * Plays a reveal animation for a won skin. Start hides every child and keeps the ones with a
 * SkeletonGraphic in order. PlayAnimationWithId shows one, plays "out" then "stand", hides it
 * again and passes dt and icon to the callback.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using AlbeRex;
using Spine.Unity;
using Spine;
public class SlotsAnimationControl : MonoBehaviour
{
    // Start is called before the first frame update

    private List<SkeletonGraphic> mAnimations = new List<SkeletonGraphic>(); 
    void Start()
    {
        foreach (Transform item in transform)
        {
        SkeletonGraphic animation = item.GetComponent<SkeletonGraphic>();
            item.gameObject.SetActive(false);
            if (animation != null)
            {
                mAnimations.Add(animation);
            }
        }
    }

    public void PlayAnimationWithId(SlotsPanl.slotData dt, int id, string icon, System.Action<SlotsPanl.slotData, string> callBack = null)
    {
        // Ids start at 2: id 2 is the first animated child and id 4 the third. Children without a
        // SkeletonGraphic are not counted.
        mAnimations[id - 2].gameObject.SetActive(true);
        mAnimations[id - 2].AnimationState.SetAnimation(0, "out", false).Complete += delegate
        {
            mAnimations[id - 2].AnimationState.SetAnimation(0, "stand", false).Complete += delegate 
            { 
                mAnimations[id - 2].gameObject.SetActive(false);
                callBack?.Invoke( dt, icon);
            };
        };
    }


}
