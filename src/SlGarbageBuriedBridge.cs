/*
 * Moves a car along the points in paths while the player holds a press: a long press starts or
 * resumes a linear CatmullRom tween, and releasing pauses it. Waypoint changes update _currentIdx.
 * On odd indices, the update lowers the dissolve of plank items[(idx-1)/2] as the wheel advances
 * along the current segment. Every update posts the elapsed fraction. At the end, the car moves to
 * EndPos and the bridge-success notification advances the controller.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using AlbeRex;
using UnityEngine;

public class SlGarbageBuriedBridge : SLGarbageBuriedBase
{
    public Transform StartPos;
    public List<Transform> paths = new List<Transform>();
    public List<MeshRenderer> items = new List<MeshRenderer>();
    public Transform Car;
    public Transform Carwheel;
    public Transform EndPos;
    Tweener _animation;
    /// <summary>
    /// Number of path points the tween covers, so paths needs at least this many entries.
    /// </summary>
    readonly int total = 8;
    int _currentIdx = 0;


    public override void Begin()
    {
        base.Begin();
        RestInfo();
    }
    public override void RestInfo()
    {
        base.RestInfo();
        foreach(MeshRenderer item in items)
        {
            item.materials[0].SetFloat("_DissolveAmount", 1f);
        }
        _currentIdx = 0;
        // The car returns to StartPos on x and z and keeps its height.
        Car.localPosition = new Vector3(StartPos.localPosition.x,Car.localPosition.y,StartPos.localPosition.z);
        // Killing and clearing the tween makes the next long press build a fresh one from the
        // start.
        _animation?.Kill();
        _animation = null;
    }
    public void OnLongPress()
    {

        if (_animation != null)
        {
            // Repeated presses are ignored while the car is moving.
            if (_animation.IsPlaying())
                return;
            _animation.Play();
        }
        else
        {
            // The duration is one second per remaining point, so 8 s from a reset; SetLookAt with
            // a small lookahead turns the car along the curve.
            _animation = Car.DOLocalPath(FetchPath(), total-_currentIdx, PathType.CatmullRom, PathMode.Full3D).SetLookAt(0.001f).SetEase(Ease.Linear);
            _animation.onComplete = OnAnimationEnded;
            _animation.onUpdate = OnAnimationUpdate;
            _animation.onWaypointChange = OnSetpEnd;
        }
    }

    public void OnPressEnd()
    {
        _animation?.Pause();
    }

    private Vector3[] FetchPath()
    {
        // Built only when no tween exists, which in this class coincides with _currentIdx being 0,
        // so all eight points are filled.
        Vector3[] points = new Vector3[total-_currentIdx];
        for (int i = 1; i <= total; i++)
        {
            if (_currentIdx < i)
            {
                Vector3 pos = paths[i-1].localPosition;
                points[i-1] = new Vector3(pos.x, Car.localPosition.y, pos.z);
            }
                
        }
        return points;
    }
    private void OnAnimationEnded()
    {
        Car.DOLocalMove(EndPos.localPosition, 0.5f);     
        AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageDealStepEndKey);
        AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageBuriedBridgeSuccessKey);
      
    }
    private void OnSetpEnd(int step)
    {
        // DOTween reports the index of the waypoint just reached.
        _currentIdx = step;
    }
    private void OnAnimationUpdate()
    {
        // Odd indices mark plank segments from paths[idx-1] to paths[idx].
        if(_currentIdx %2 ==1 && _currentIdx < paths.Count)
        {
            float r = 0f;
            Vector3 segment = paths[_currentIdx].position - paths[_currentIdx-1].position;
            Vector3 wheelOffset = Carwheel.position - paths[_currentIdx - 1].position;
            float segmentLength = Mathf.Sqrt(segment.x * segment.x + segment.z * segment.z);
            // r is the wheel's horizontal distance from the segment start divided by the segment
            // length: a wheel 3 units along a 4-unit segment gives r = 0.75 and a dissolve of
            // 0.25.
            r = Mathf.Sqrt(wheelOffset.x * wheelOffset.x + wheelOffset.z * wheelOffset.z) / segmentLength;
            items[(_currentIdx-1)/2].materials[0].SetFloat("_DissolveAmount", 1f - r);
        }
        AlbeRex.Singleton<EventManager>.instance.PostNotification(NotificationKey.OnGarbageDealStepKey, _animation.ElapsedDirectionalPercentage());
    }
}
