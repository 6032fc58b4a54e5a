// Stand-in for DOTween Pro's DOTweenPath component: moves its transform along its waypoints.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public PathType pathType;
        public bool autoPlay = true, isLocal;
        public List<Vector3> wps = new List<Vector3>();
        Tween tween;

        void Awake()
        {
            tween = new PathTw(transform, wps.ToArray(), duration, isLocal, pathType, 10) { ease = easeType, loops = loops, loopType = loopType, autoKill = false, paused = !autoPlay };
        }

        /// <summary>
        /// fromHere is ignored here; DOTween Pro, when it is true, replans the path from the
        /// current position.
        /// </summary>
        public void DORestart(bool fromHere = false) => tween?.Goto(0, true);
        public void DOGoto(float time, bool andPlay = false) => tween?.Goto(time, andPlay);
        public void DOPause() { if (tween != null) tween.paused = true; }
        public void DOKill() { tween?.Kill(false); tween = null; }
    }
}
