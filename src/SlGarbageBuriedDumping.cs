/*
 * Drives a truck that dumps garbage for the buried or compress stage. Begin moves the car to
 * DestinationPos, and a coroutine then requests one item every 0.1 s from the parent's cache. Each
 * item is reparented to that cache, activated and animated. The item that makes Count a multiple
 * of GarbageCount sends the car back to StarPos. Half a second after the car returns, the
 * type-specific success notification and step-end are posted. Drive and drop together report one
 * progress fraction from 0 to 1.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using AlbeRex;
using UnityEngine;

public class SlGarbageBuriedDumping : SLGarbageBuriedBase
{
    public GameObject car;
    public Transform DestinationPos;
    public Transform StarPos;
    public SLGarbageDealType mType;
    private int Count;

    private int GarbageCount = 25;

    private void Awake()
    {
        // Buried dumps 25 items and every other type dumps 10, overriding the field initializer.
        GarbageCount = mType == SLGarbageDealType.buried ? 25 : 10;
    }

    /// <summary>
    /// 开始倒垃圾
    /// </summary>
    public override void Begin()
    {
        // The drive lasts 1.2 s, the same 1.2 that serves as the drive's share in the progress
        // formula.
        car.transform.DOMove(DestinationPos.position, 1.2f).SetEase(Ease.OutCirc).OnComplete(() => { OnMoveEnded(); })
            .OnUpdate(() =>
            {
                var percent = 0f;
                Vector3 route = DestinationPos.position - StarPos.position;
                Vector3 travelled = car.transform.position - StarPos.position;
                // Only x and z are measured, so height differences between the points don't change
                // the fraction.
                float distance = Mathf.Sqrt(route.x * route.x + route.z * route.z);
                percent = Mathf.Sqrt(travelled.x * travelled.x + travelled.z * travelled.z) / distance;
                // Drive progress is scaled to its time share. With 25 items the total is 2.5 + 1.2
                // = 3.7, so arrival posts 1.2 / 3.7 ≈ 0.32.
                EventManager.instance.PostNotification(NotificationKey.OnGarbageDealStepKey, (percent * 1.2f) / (GarbageCount * 0.1f + 1.2f));
            });
    }


    /// <summary>
    /// 小垃圾车移动完毕
    /// </summary>
    private void OnMoveEnded()
    {
        //移动到目的点开始倒垃圾
        StartCoroutine("BegonThrow");
    }


    /// <summary>
    /// 倒垃圾
    /// </summary>
    /// <returns></returns>
    IEnumerator BegonThrow()
    {
        // Counts down, so GarbageCount - i + 1 runs from 1 to GarbageCount in the progress value.
        for (var i = GarbageCount; i > 0; i--)
        {
            switch (mType)
            {
                case SLGarbageDealType.buried:
                    // Items arrive through the ThrowGarbage callback; for types other than buried
                    // and compress, nothing is requested.
                    mParent.cache.FetchGarbageBuriedItem(ThrowGarbage);
                    break;
                case SLGarbageDealType.compress:
                    mCopPressParent.cache.FetchGarbageBuriedItem(ThrowGarbage);
                    break;
            }

            // Continues from the drive's end value. The first item gives (0.1 + 1.2) / total, each
            // later item adds 0.1 / total, and the last reaches 1.
            EventManager.instance.PostNotification(NotificationKey.OnGarbageDealStepKey,
                ((GarbageCount - i + 1) * 0.1f + 1.2f) / (GarbageCount * 0.1f + 1.2f));
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// 倒垃圾
    /// </summary>
    private void ThrowGarbage(SLGarbageBuriedItem item)
    {
        // Count only returns to zero in RestInfo.
        Count++;
        switch (mType)
        {
            case SLGarbageDealType.buried:
                item.transform.SetParent(mParent.cache.transform);
                break;
            case SLGarbageDealType.compress:
                item.transform.SetParent(mCopPressParent.cache.transform);
                break;
        }

        item.gameObject.SetActive(true);
        item.StartShowAnimation(mType);

        // Fires on each GarbageCount-th item, for example the 10th item in compress, so the car
        // leaves after the last item of the run.
        if (Count % GarbageCount == 0)
        {
            car.transform.DOMove(StarPos.position, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                // Invoke finds the method by name, so renaming OnAnimatedEnded would stop the
                // success notifications.
                Invoke("OnAnimatedEnded", 0.5f);
            });
        }
    }

    /// <summary>
    /// 当所有的垃圾出现的动画结束后
    /// </summary>
    private void OnAnimatedEnded()
    {
        switch (mType)
        {
            case SLGarbageDealType.buried:
                EventManager.instance.PostNotification(NotificationKey.OnGarbageBuriedDumpingSuccessKey, null);
                break;
            case SLGarbageDealType.compress:
                EventManager.instance.PostNotification(NotificationKey.OnGarbageCompressDumpingSuccessKey, null);
                break;
        }
        EventManager.instance.PostNotification(NotificationKey.OnGarbageDealStepEndKey, null);
    }

    /// <summary>
    /// 重置信息
    /// </summary>
    public override void RestInfo()
    {
        base.RestInfo();
        // Puts the car at the start so the next Begin drives the full route.
        car.transform.position = StarPos.position;
        Count = 0;
    }
}
