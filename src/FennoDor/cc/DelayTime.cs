using FennoDor;

namespace FennoDor.cc
{
    // Does nothing for its duration.
    public class DelayTime : TweenInterval
    {
        public DelayTime(float time)
        {
            SetDuration(time);
            SetTweenName("DelayTime");
        }
    }
}
