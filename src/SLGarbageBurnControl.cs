/*
 * Drives the burning stage from UI input with a small state machine. A click in None begins the
 * room. The door-closed notification switches to OnFire and moves the camera in, and only in
 * OnFire do long presses light or pause the fire. The fire-ended notification switches to Success,
 * moves the camera behind the room, shows the light area and hides the black area. When the lights
 * finish showing, the all-steps-ended notification is posted. ResetUI returns to None and resets
 * the room.
 */
using AlbeRex;
using UnityEngine;

public class SLGarbageBurnControl : MonoBehaviour
{
    public SLBuringRoom mBuringRoom;
    public GameObject mLightArea;
    public GameObject mBlackArea;

    enum BurnType
    {
        None,
        OnDumping,
        OnFire,
        Success
    }

    private BurnType _currentSetp;

    private void Awake()
    {
        // Gives the room a reference to this controller through the base class's
        // InitUserInterface.
        mBuringRoom.InitUserInterface(this);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageBurningGarBageSuccessKey, this, OnGarbageEnded);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageBurningCloseDoorKey, this, OnDoorClose);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageBurningFireEndedKey, this, OnFireEnded);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageBurningEndedKey, this, OnSuccessEnded);
    }


    private void OnDestroy()
    {
        EventManager.instance.RemoveAllObserver(this);
    }

    /// <summary>
    /// 当垃圾到达指定位置
    /// </summary>
    /// <param name="obj"></param>
    private void OnGarbageEnded(object obj)
    {

    }

    /// <summary>
    /// 当门动画播放结束
    /// </summary>
    /// <param name="obj"></param>
    private void OnDoorClose(object obj) {
        // Long presses reach the fire only from this point on.
        _currentSetp = BurnType.OnFire;
        // 移动摄像机
        SLGarbageDealControl.instance.MCameraControl.MoveCamerToBurningRoom();
    }

    /// <summary>
    /// 当烧垃圾动画结束
    /// </summary>
    /// <param name="obj"></param>
    private void OnFireEnded(object obj) {
        _currentSetp = BurnType.Success;
        SLGarbageDealControl.instance.MCameraControl.MoveToBurningRoomBehind();
        mLightArea.SetActive(true);
        mBlackArea.SetActive(false);
    }

    private void OnSuccessEnded(object obj) {
        EventManager.instance.PostNotification(NotificationKey.OnGarbageDealAllStepEndedKey, null);
    }


    /// <summary>
    /// 重置UI
    /// </summary>
    public void ResetUI()
    {
        _currentSetp = BurnType.None;
        mBuringRoom.RestInfo();
        mLightArea.SetActive(false);
        mBlackArea.SetActive(true);
    }

    /// <summary>
    /// 开始
    /// </summary>
    public void OnClick() {
        // Clicks in any other state are ignored, so Begin runs once per reset.
        if (_currentSetp == BurnType.None)
        {
            _currentSetp = BurnType.OnDumping;
            mBuringRoom.Begin();
        }

    }

    /// <summary>
    ///   开始点火
    /// </summary>
    public void OnLongPress() {
        if (_currentSetp == BurnType.OnFire)
        {
           mBuringRoom.OnFire(true);
        }
    }

    /// <summary>
    /// Releasing the press pauses the burn; progress is kept for the next press.
    /// </summary>
    public void OnLongPressEnd() {
        if (_currentSetp == BurnType.OnFire)
        {
            mBuringRoom.OnFire(false);
        }

    }
}
