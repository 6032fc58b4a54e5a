/*
 * Chains tweens so that each one starts in the frame the one before it finishes, all sharing the
 * sequence's holder.
 */
using FennoDor;

namespace FennoDor.cc
{
    // Runs its tweens one after another on the holder.
    public class Sequence : TweenInterval
    {
        private readonly Tween[] tweens;
        private int index;

        public Sequence(params Tween[] tweens)
        {
            this.tweens = tweens;
            SetTweenName("Sequence");
        }

        public override void Run()
        {
            isDone = false;
            index = 0;
            // The holder is handed on only at Run, so it must already be set on the sequence by
            // then.
            foreach (var t in tweens) t.SetHolder(holder);
            tweens[0].Run();
        }

        public override bool Update()
        {
            if (isDone) return true;
            if (isPause) return false;
            // The loop lets a child that ends at once, such as a zero delay, hand over to the next
            // child in the same frame.
            while (tweens[index].Update())
            {
                if (++index == tweens.Length)
                {
                    Finish();
                    return true;
                }
                tweens[index].Run();
            }
            return false;
        }

        public override void Pause()
        {
            base.Pause();
            tweens[index].Pause();
        }

        public override void Resume()
        {
            base.Resume();
            tweens[index].Resume();
        }
    }
}
