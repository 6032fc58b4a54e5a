/*
 * Runs the buried-garbage flow as three stages in fixed order: dumping, bridge, success. StartGame
 * moves from None into dumping, and observers advance the stage when dumping and the bridge post
 * success. During the bridge stage, press input is forwarded to the bridge. ResetInfo returns to
 * None, resets every stage and hides all pooled garbage.
 */
using AlbeRex;
using UnityEngine;
using UnityEngine.Serialization;

public class SLGarBageBuriedController : MonoBehaviour
{
    [FormerlySerializedAs("mGarbageBuriedDumping")]
    public SlGarbageBuriedDumping mSlGarbageBuriedDumping;
    [FormerlySerializedAs("mGarbageBuriedBridge")]
    public SlGarbageBuriedBridge mSlGarbageBuriedBridge;
    [FormerlySerializedAs("mGarbageBuriedSuccess")]
    public SlGarbageBuriedSuccess mSlGarbageBuriedSuccess;
    public SLGarbageControl cache;
    /// <summary>
    /// The current stage gates which input calls reach the bridge.
    /// </summary>
    private BuriedStep _currentStep;
    public BuriedStep currentStep => _currentStep;

    private void Awake()
    {
        AlbeRex.Singleton<EventManager>.instance.AddObserver(NotificationKey.OnGarbageBuriedDumpingSuccessKey, this, OnDumpingEnd);
        AlbeRex.Singleton<EventManager>.instance.AddObserver(NotificationKey.OnGarbageBuriedBridgeSuccessKey, this, OnBridgeEnd);
        AlbeRex.Singleton<EventManager>.instance.AddObserver(NotificationKey.OnGarbageBuriedSuccessEndKey, this, OnLastStepEnd);
    }

    private void Start()
    {
        mSlGarbageBuriedBridge.InitUserInterface(this);
        mSlGarbageBuriedDumping.InitUserInterface(this);
        mSlGarbageBuriedSuccess.InitUserInterface(this);
        // Each stage gets this controller before the reset, so stage resets can already refer to
        // it.
        ResetInfo();
    }

    private void OnDestroy()
    {
        AlbeRex.Singleton<EventManager>.instance.RemoveAllObserver(this);
    }

    public void StartGame()
    {
        // These are two separate ifs, but after the first one sets StartDumping the second cannot
        // match in the same call.
        if (_currentStep == BuriedStep.None)
        {
            _currentStep = BuriedStep.StartDumping;
            mSlGarbageBuriedDumping.Begin();
        }
        // In the bridge stage, StartGame acts as a long press.
        if(_currentStep== BuriedStep.StartBridge)
        {
            mSlGarbageBuriedBridge.OnLongPress();
        }
    }

    public void OnLongPress()
    {
        if (_currentStep == BuriedStep.StartBridge)
        {
            mSlGarbageBuriedBridge.OnLongPress();
        }
    }

    public void OnPressEnded()
    {
        if (_currentStep == BuriedStep.StartBridge)
        {
            mSlGarbageBuriedBridge.OnPressEnd();
        }
    }
    public void ResetInfo()
    {
      _currentStep = BuriedStep.None;
      mSlGarbageBuriedDumping.RestInfo();
      mSlGarbageBuriedBridge.RestInfo();
      mSlGarbageBuriedSuccess.RestInfo();
      cache.HiddenAll();
    }

    private void OnDumpingEnd(object obj)
    {
        _currentStep = BuriedStep.StartBridge;
        mSlGarbageBuriedBridge.Begin();
    }

    private void OnBridgeEnd(object obj)
    {
        this._currentStep = BuriedStep.StartSuc;
        // Pooled garbage is hidden before the success stage begins.
        this.cache.HiddenAll();
        this.mSlGarbageBuriedSuccess.Begin();
    }

    private void OnLastStepEnd(object obj)
    {

    }
}
