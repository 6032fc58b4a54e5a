/*
 * Pools man figures and runs two sequences with them. In the parade, one man walks to each child
 * point of Path and then cheers. In the burn run, a coroutine requests garbage pieces every half
 * second, and each piece that arrives is put on a fresh man's head and carried across. Each
 * sequence counts its per-man callbacks and posts its completion notifications when the count
 * equals the number started. Clear returns every active man to the pool and zeroes all counters.
 * The burn counters are reset only there, so Clear must run before a burn run is replayed.
 */
using DG.Tweening;
using AlbeRex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SLBuriedManControl : MonoBehaviour
{
    public Transform Path;
    public SLBuriedManItem DefaultMan;
    public Transform LookAtPos;
    public Transform leftStart;
    public Transform RightStart;
    public Transform BurnLeftStart;
    public Transform BurnRightStart;
    public SLGarbageControl mGarbageControl;
    public Transform garDesPos;
    public Transform ManEndPos;
    /// <summary>
    /// Local positions of Path's direct children, read once in Awake; their count sets how many men
    /// StartAnimation spawns and how many callbacks finish it.
    /// </summary>
    List<Vector3> Paths = new List<Vector3>();
    List<SLBuriedManItem> _UnUsedMan = new List<SLBuriedManItem>();
    List<SLBuriedManItem> _OnUseMan = new List<SLBuriedManItem>();

    public static SLBuriedManControl instance;
    private void Awake()
    {
        instance = this;
        foreach (Transform p in Path.transform)
        {
            Paths.Add(p.localPosition);
        }
    }

    /// <summary>
    /// Pieces requested per burn run, and the target that both garbageCount and _burnCallBackCount
    /// are compared against with ==.
    /// </summary>
    int _burnTotalCount =10;
    public void StartAnimation()
    {
        _callBackCount = 0;
        for (int i=0;i<Paths.Count;i++)
        {
            SLBuriedManItem man = FetchMan();
            Vector3 p = Paths[i];
            // The start side comes from the point's z: z <= 0 starts at leftStart, otherwise at
            // RightStart, while y keeps the man's current height.
            man.transform.localPosition = new Vector3(p.z <= 0f ?leftStart.localPosition.x: RightStart.localPosition.x, man.transform.localPosition.y, p.z <= 0f ?leftStart.localPosition.z: RightStart.localPosition.z);
            // Distance units are the start z divided by 1.5 with the sign dropped, so z = -6 gives
            // 4 units, which the man turns into 4 × 0.3 = 1.2 s of travel.
            man.StartAnimation(p, LookAtPos.position, Mathf.Abs(man.transform.localPosition.z /1.5f), OnAnimationEnded);

        }
    }

    public void StartBurnAnimation()
    {
        StartCoroutine("StartBurn");
    }

    int garbageCount = 0;
    /// <summary>
    /// The first request comes after the first 0.5 s wait; all remaining work happens in the fetch
    /// callback.
    /// </summary>
    IEnumerator StartBurn()
    {
        int count = _burnTotalCount;
        while(count>0)
        {
            yield return new WaitForSeconds(0.5f);
            mGarbageControl.FetchGarbageBuriedItem(FetchGarbageCallBack);
            count--;
        }
    }

    void FetchGarbageCallBack(SLGarbageBuriedItem gar)
    {
        // Counts arrivals, so only the piece arriving as number _burnTotalCount gets isLast = true
        // and drives the progress notifications.
        garbageCount++;
        SLBuriedManItem man = FetchMan();
        man.transform.localPosition = BurnLeftStart.localPosition;
        // After the previous assignment the man's y already equals BurnLeftStart's, so both
        // vectors use that height.
        Vector3 manStartPos = new Vector3(BurnLeftStart.localPosition.x, man.transform.localPosition.y, BurnLeftStart.localPosition.z);
        Vector3 manEndPos = new Vector3(BurnRightStart.localPosition.x, man.transform.localPosition.y, BurnRightStart.localPosition.z);
        man.transform.localPosition = manStartPos;
        // A zero local position under HeadPos makes the garbage ride on the man's head until the
        // throw.
        gar.transform.SetParent(man.HeadPos);
        gar.transform.localPosition = Vector3.zero;

        // With 10 units the carry lasts 10 × 0.3 = 3 s, then the man throws toward garDesPos and
        // walks to BurnRightStart.
        man.StartAnimationOnBuried(ManEndPos.localPosition, garDesPos.position, manEndPos, 10f, gar, OnBurnAnimationEnded, garbageCount == _burnTotalCount);
    }

    int _burnCallBackCount = 0;
    void OnBurnAnimationEnded()
    {
        _burnCallBackCount++;
        if(_burnCallBackCount== _burnTotalCount)
        {
            AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageBurningGarBageSuccessKey);
        }
    }

    public void Clear()
    {
        foreach(SLBuriedManItem item in _OnUseMan)
        {
            // Reparent to this controller before deactivating, so pooled men all sit under it.
            item.transform.SetParent(transform);
            item.gameObject.SetActive(false);
        }
        _UnUsedMan.AddRange(_OnUseMan);
        _OnUseMan.Clear();
        _burnCallBackCount = 0;
        _callBackCount = 0;
        garbageCount = 0;
    }
    int _callBackCount = 0;
    private void OnAnimationEnded()
    {
        _callBackCount++;
        // Fires once every path man has finished his cheer; StartAnimation zeroes this count at
        // the start of each parade.
        if(_callBackCount==Paths.Count)
        {
            AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageBuriedSuccessEndKey);
            AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageDealAllStepEndedKey);
        }
    }

    private SLBuriedManItem FetchMan()
    {
        // Reuse from the front of the pool, otherwise instantiate under this transform; either way
        // the man is tracked in _OnUseMan so Clear can recover him.
        if(_UnUsedMan.Count>0)
        {
            SLBuriedManItem man = _UnUsedMan[0];
            man.gameObject.SetActive(true);
            _UnUsedMan.RemoveAt(0);
            _OnUseMan.Add(man);
            return man;
        }
        SLBuriedManItem newMan = Instantiate(DefaultMan,transform);
        _OnUseMan.Add(newMan);
        newMan.gameObject.SetActive(true);
        return newMan;
    }
}
