using System.Collections.Generic;
using DG.Tweening;
using AlbeRex;
using UnityEngine;

/// <summary>
/// Sprite that fades in, rises 1.5 units over 1 s and fades out. Items that share a parent take
/// turns through a broadcast notification.
/// </summary>
public class SLLaughItem : MonoBehaviour
{
    private Vector3 defaultPos = Vector3.zero;

    private SpriteRenderer _renderer;
    private Tweener _fadeTweener;
    private Tweener _riseTweener;
    private FennoDor.TimerTween.Timer _timer;
    public float mDelay;
    private void Awake()
    {
        defaultPos = transform.localPosition;
        _renderer = transform.GetComponent<SpriteRenderer>();
        EventManager.instance.AddObserver(NotificationKey.OnGarbageBurnLaughAnimationEndedKey, this, OnAnimationEnded);
    }

     /// <summary>
     /// Tweens and the timer are killed on disable so hidden items stop moving and don't fire
     /// callbacks; the send flag that the killed rise would have cleared is cleared here.
     /// </summary>
     private void OnDisable()
    {
        _fadeTweener?.Kill();
        _riseTweener?.Kill();
        _timer?.Cancel();
        isSend = false;
    }

    private void OnDestroy()
    {
        _fadeTweener?.Kill();
        _riseTweener?.Kill();
        _timer?.Cancel();
        EventManager.instance.RemoveAllObserver(this);
    }

    private void OnEnable()
    {
        _renderer.color = new Color(1, 1, 1, 0);
        // Only the item with no delay starts itself; the others wait for a sibling's notification.
        if (mDelay == 0) {
            DoAnimation();
        }
        
    }

    private void DoAnimation()
    {
        _renderer.color = new Color(1, 1, 1, 0);
        transform.localPosition = defaultPos;
        _fadeTweener = _renderer.DOFade(1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            _riseTweener = DOTween.To((value) =>
            {
                transform.localPosition = defaultPos + new Vector3(0, value * 1.5f, 0);
                // Posts once per cycle at 60% of the rise, carrying its parent and delay. isSend
                // is cleared when the rise ends or the item is disabled.
                if (value >= 0.6f && !isSend)
                {
                    EventManager.instance.PostNotification(NotificationKey.OnGarbageBurnLaughAnimationEndedKey,
                        new System.Collections.Generic.Dictionary<string, object>() { { "par", transform.parent }, { "delay", mDelay } });
                    isSend = true;
                }
            }, 0, 1, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                transform.localPosition = defaultPos;
                isSend = false;
            });
            // A 0.7 s delay plus a 0.3 s fade ends together with the 1 s rise.
            _fadeTweener = _renderer.DOFade(0, 0.3f).SetEase(Ease.Linear).SetDelay(0.7f);
        });
    }

    bool isSend;

    /// <summary>
    /// 当动画结束
    /// </summary>
    /// <param name="obj"></param>
    private void OnAnimationEnded(object obj) {
        var result = obj as Dictionary<string, object>;
        Transform par = result["par"] as Transform;
        // The delay is stored as a boxed float, so it is read back by parsing its text.
        float delay = float.Parse(result["delay"].ToString());
        // Every item receives the broadcast. Only items under the same parent with a different
        // delay restart, so the sender ignores its own post, and the 0 and 0.9 pair alternate.
        if (par.Equals(transform.parent)&&!delay.Equals(mDelay)) {
            DoAnimation();
        }
    }
}
