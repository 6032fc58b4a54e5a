/*
 * Runs cc tweens through the shared Ticker: RunTween files each tween under a new id in the
 * ticker's table and adds a job that updates it each frame, while pause, resume and remove look
 * the tween up by that id.
 */
using FennoDor;
using UnityEngine;

namespace FennoDor.cc
{
    public static class TweenExt
    {
        static int lastId;

        /// <summary>
        /// Starts the tween on go and returns its id. It runs each frame until it is done, removed,
        /// or go is destroyed.
        /// </summary>
        public static int RunTween(this GameObject go, Tween tween)
        {
            int id = ++lastId;
            var tweens = Ticker.Get().tweens;
            tweens[id] = tween;
            tween.SetHolder(go);
            tween.Run();
            Ticker.Add(() =>
            {
                // ContainsKey is checked first, so a removed tween is never updated again; the job
                // ends once Update returns true or go is destroyed.
                if (tweens.ContainsKey(id) && go != null && !tween.Update()) return false;
                tweens.Remove(id);
                return true;
            });
            return id;
        }

        public static void PauseTween(GameObject go, int tweenId)
        {
            Tween tween;
            if (Ticker.Get().tweens.TryGetValue(tweenId, out tween)) tween.Pause();
        }

        public static void ResumeTween(GameObject go, int tweenId)
        {
            Tween tween;
            if (Ticker.Get().tweens.TryGetValue(tweenId, out tween)) tween.Resume();
        }

        public static void RemoveTween(GameObject go, int tweenId)
        {
            // The job notices the missing id on the next frame and then ends.
            Ticker.Get().tweens.Remove(tweenId);
        }
    }
}
