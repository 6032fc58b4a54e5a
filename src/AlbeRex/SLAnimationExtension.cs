/*
 * Reports animation progress for the Animator on this object. A start call restarts a coroutine
 * that posts layer 0's normalized time every 0.05 seconds, and an end call posts the clip name and
 * then stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeRex
{
    /// <summary>
    /// Sends animation end notices and, from a clip's start, reports its progress every 0.05
    /// seconds.
    /// </summary>
    public class SLAnimationExtension : MonoBehaviour
    {
        private Animator _ani;

        void Awake()
        {
            _ani = this.transform.GetComponent<Animator>();
        }

        void OnDestroy()
        {
            base.StopCoroutine("UpdateProgress");

        }
         public  virtual void OnAnimationStart(string name)
        {
            // These two clips start no progress reporting.
            if (name.Equals("GarbageMove")||name.Equals("GarBageFllowCarAni"))
            {
                return;
            }
            // Stopping by name first keeps a single reporter running when starts arrive back to
            // back.
            base.StopCoroutine("UpdateProgress");
            base.StartCoroutine("UpdateProgress");
        }

        public virtual void OnAnimationEnded(string name)
        {
            EventManager.instance.PostNotification(NotificationKey.OnAnimationEndedKey, name);
            base.StopCoroutine("UpdateProgress");
        }

        IEnumerator UpdateProgress()
        {
            while (true)
            {
                // For a looping state the value keeps growing past 1, for example 2.3 after two
                // full loops and 30 percent of a third.
                EventManager.instance.PostNotification(NotificationKey.OnGarbageDealStepKey, _ani.GetCurrentAnimatorStateInfo(0).normalizedTime); //动画的时间进度
                yield return new WaitForSeconds(.05f);
            }
        }
    }
}
