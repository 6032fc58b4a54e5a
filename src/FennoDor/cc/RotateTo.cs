/*
 * Tweens a holder's Euler angles from the angles it has when the tween first runs to a fixed
 * target, in local or world space. Run captures the start angle and shifts each target axis by up
 * to 360 degrees so the turn goes the shorter way. Update then turns elapsed, pause-adjusted time
 * into an eased pose on each call. At the end of each pass, OnPartialTweenFinished either calls
 * Finish or calls Run again for another pass, which plays forward again or reverses depending on
 * the repeat type.
 */
using FennoDor;
using System;
using UnityEngine;

namespace FennoDor.cc
{
    public class RotateTo : TweenInterval
    {
        private Vector3 startAngle;
        private Vector3 targetAngle;
        private Space relativeSpace;

        public RotateTo(float duration, Vector3 targetAngle, Space relativeSpace)
        {
            if (duration < 0.0f)
            {
                Debug.LogError("error,RotateTo duration should >=0");
                return;
            }
            SetDuration(duration);
            this.targetAngle = targetAngle;
            this.relativeSpace = relativeSpace;

            SetTweenName("RotateTo");
        }


        public override event EventHandler<TweenFinishedEventArgs> TweenFinished;

        /// <summary>
        /// The returned Sequence plays a DelayTime first and this tween after it.
        /// </summary>
        public override Tween Delay(float time)
        {
            return new Sequence(new DelayTime(time), this);
        }

        public override Tween Easing(Ease ease)
        {
            easeFunc = EaseTool.Get(ease);
            return this;
        }

        public override void Finish()
        {
            // Resetting repeatedTimes to zero makes a later Run capture the start angle again.
            isDone = true;
            repeatedTimes = 0;
            if (completeCallback != null) completeCallback(completeCallbackParams);
            if (TweenFinished != null) TweenFinished(this, new TweenFinishedEventArgs(GetHolder(), this));
        }

        public override Tween OnComplete(Action<object[]> callback, params object[] param)
        {
            completeCallback = callback;
            completeCallbackParams = param;
            return this;
        }

        public override Tween OnUpdate(Action<float> callback)
        {
            updateCallback = callback;
            return this;
        }

        public override void Pause()
        {
            if (isPause) return;
            isPause = true;
            lastPausedTime = GetTime();
        }

        public override void Resume()
        {
            if (!isPause) return;
            isPause = false;
            totalPausedTime += GetTime() - lastPausedTime;
        }

        public override void Run()
        {
            isDone = false;
            // Only the first pass captures the start angle and adjusts the target; repeat passes
            // reuse both.
            if (repeatedTimes == 0)
            {
                // A new run plays forward first, even after one that ended on a backward pass.
                tweenDiretion = 1;
                if (this.relativeSpace == Space.Self)
                {
                    startAngle = holder.transform.localEulerAngles;
                }
                else
                {
                    startAngle = holder.transform.eulerAngles;
                }

                Vector3 suitTargetAngle = new Vector3(
                    closestRot(startAngle.x, targetAngle.x),
                    closestRot(startAngle.y, targetAngle.y),
                    closestRot(startAngle.z, targetAngle.z)
                );
                Debug.LogError(string.Format("startAngle:{0}, targetAngle:{1},suitTargetAngle:{2}", startAngle, targetAngle, suitTargetAngle));
                // The stored target is overwritten, so later runs adjust from the already shifted
                // value.
                this.targetAngle = suitTargetAngle;
            }
            else
            {
                if (GetRepeatType() == RepeatType.Restart)
                    tweenDiretion = 1;
                else
                    tweenDiretion = -tweenDiretion;
            }

            // Subtracting the paused total here offsets the same subtraction in Update, so pauses
            // from before this pass are not counted against it.
            startTime = GetTime() - GetTotalPausedTime();
            truePartialRunTime = 0;
        }

        public override bool Update()
        {
            if (IsDone()) return true;
            if (IsPause()) return false;
            truePartialRunTime = GetTime() - startTime - GetTotalPausedTime();

            doRotateTo();
            doUpdateCallback();

            // Past the duration, the pass's end pose has been applied above; the pass then either
            // ends the tween or starts the next one.
            if (truePartialRunTime > duration)
            {
                OnPartialTweenFinished();
            }

            return IsDone();
        }

        private void doRotateTo()
        {
            if (IsDone()) return;
            float rate = truePartialRunTime / duration;
            // The rate is clamped so that a frame past the duration still lands exactly on the end
            // pose.
            rate = rate > 1 ? 1 : rate;

            Vector3 diff = tweenDiretion == 1 ? targetAngle - startAngle : startAngle - targetAngle;
            // Backward passes ease from the target toward the start: with start 0, target 90 and a
            // linear rate of 0.5, a forward pass gives 90*0.5 = 45 and a backward pass gives 90 +
            // (-90*0.5) = 45.
            Vector3 ang = (tweenDiretion == 1 ? startAngle : targetAngle) + diff * easeFunc(rate);

            if (relativeSpace == Space.Self)
            {
                holder.transform.localEulerAngles = ang;
            }
            else
            {
                holder.transform.eulerAngles = ang;
            }
        }

        private void doUpdateCallback()
        {
            if (IsDone() || updateCallback == null) return;

            updateCallback(truePartialRunTime);
        }

        protected override void OnPartialTweenFinished()
        {
            repeatedTimes++;
            // Each finished pass adds one; the tween finishes when the count equals repeatTimes,
            // and otherwise Run starts the next pass.
            if (repeatedTimes == repeatTimes)
            {
                Finish();
            }
            else
            {
                Run();
            }
        }
        /// <summary>
        /// Returns whichever of to, to-360 or to+360 lies nearest from. For example, from 350 to 10
        /// gives distances 340, 700 and 20, so it returns 370 and the turn is 20 degrees. On a tie
        /// where to is not strictly nearest, to-360 wins only if it is strictly nearer than to+360.
        /// </summary>
        private float closestRot(float from, float to)
        {
            float toMinus360 = 0f - (360f - to);
            float toPlus360 = 360f + to;
            float distTo = Mathf.Abs(to - from);
            float distMinus = Mathf.Abs(toMinus360 - from);
            float distPlus = Mathf.Abs(toPlus360 - from);
            if (distTo < distMinus && distTo < distPlus)
            {
                return to;
            }
            else if (distMinus < distPlus)
            {
                return toMinus360;
            }
            else
            {
                return toPlus360;
            }
        }
    }
}
