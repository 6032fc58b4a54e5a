/*
 * Sequences the compress stage. A UI click resets and starts the dumping. When dumping succeeds,
 * the step becomes CompressDown and the cached garbage is hidden. A long press plays or resumes
 * the press-down clip, and releasing sets the animator speed to 0. The down clip's end plays the
 * up clip; the up clip's end posts step-end, moves the camera and starts the garbage move. When
 * the garbage move ends, the garbage follows the car and the car starts.
 */
using AlbeRex;
using UnityEngine;

public class SLGarbageCompressCtl : MonoBehaviour
{
    public SlGarbageBuriedDumping mDumping;
    public SLGarbageControl cache;
    public Animator ani;
    public SLGarbageCompressGarMove mGarbage;
    public SLGarbageCompressCarRecircle mCarReCircle;


    enum CompressStep
    {
        None,
        Dupming,
        CompressDown,
        CompressUp,
        MovingGarbage
    }

    private CompressStep _currentStep;
    private bool isCompressDownEnd;


    private void Awake()
    {
        mDumping.InitUserInterface(this);
        mGarbage.InitUserInterface(this);
    }



    private void Start()
    {
        EventManager.instance.AddObserver(NotificationKey.OnGarbageCompressDumpingSuccessKey, this, OnGarbageDumpingEnded);
        EventManager.instance.AddObserver(NotificationKey.OnGarbageCompressCarMoveEndKey, this, OnCarMoveEnded);
        EventManager.instance.AddObserver(NotificationKey.OnAnimationEndedKey, this, OnUpAndDownAnimationEnded);
        // Called from Start and again before each run.
        ResetInfo();
    }

    private void OnDestroy()
    {
        EventManager.instance.RemoveAllObserver(this);
    }

    /// <summary>
    /// UI执行响应事件
    /// </summary>
    public void OnUIClick() {
        if (_currentStep == CompressStep.None)
        {
            // Resetting first puts garbage and car back at their default positions.
            ResetInfo();
            _currentStep = CompressStep.Dupming;
            mDumping.Begin();
        }
    }


    /// <summary>
    /// UI执行压缩垃圾事件
    /// </summary>
    public void OnLongPress() {
        if (_currentStep == CompressStep.CompressDown)
        {
            // Speed 1 means the clip is not paused, so it is played. Otherwise OnPressEnd froze
            // it, and restoring speed resumes it.
            if (ani.speed == 1)
            {
                ani.enabled = true;
                ani.Play("GarbageCompressDown");
            }
            else
            {
                ani.speed = 1;
            }
        }
    }


    /// <summary>
    /// UI执行压缩垃圾事件
    /// </summary>
    public void OnPressEnd() {
        if (_currentStep == CompressStep.CompressDown)
        {
            // Speed 0 freezes the clip in place, which OnLongPress detects on the next press.
            ani.speed = 0;
        }
    }


    public void OnGarbageMoveEnd() {
        mGarbage.FollowTheCar();
        mCarReCircle.Begin();
    }

    /// <summary>
    /// 重置信息
    /// </summary>
    public void ResetInfo() {
        _currentStep = CompressStep.None;
        isCompressDownEnd = false;
        ani.enabled = false;
        mGarbage.RestInfo();
        mCarReCircle.RestInfo();
    }


    /// <summary>
    /// 当垃圾下落结束
    /// </summary>
    private void OnGarbageDumpingEnded(object obj) {
        _currentStep = CompressStep.CompressDown;
        // Hides the items that the dumping placed in this cache.
        cache.HiddenAll();
    }


    /// <summary>
    /// 当垃圾车行动完毕
    /// </summary>
    /// <param name="obj"></param>
    private void OnCarMoveEnded(object obj) {
    }



    /// <summary>
    /// 动画启动完毕
    /// </summary>
    /// <param name="obj"></param>
    private void OnUpAndDownAnimationEnded(object obj) {
        var eventName = obj as string;
        // Animation events arrive as strings through the shared key; the end of the down clip
        // starts the up clip.
        if (eventName.Equals("GarbageCompressDown"))
        {
            isCompressDownEnd = true;
            // Leaving CompressDown makes further presses and releases do nothing.
            _currentStep = CompressStep.CompressUp;
            ani.Play("GarbageCompressUp");
        }
        if (eventName.Equals("CompressUp"))
        {
            EventManager.instance.PostNotification(NotificationKey.OnGarbageDealStepEndKey, null);
            OnGarbageCompressEnd();
        }
    }
    /// <summary>
    /// 开始垃圾压缩
    /// </summary>
    private void OnGarbageCompressEnd() {
        // Camera move and garbage transfer start only after the up clip has ended.
        _currentStep = CompressStep.MovingGarbage;
        SLGarbageDealControl.instance.MCameraControl.MoveToCompressPos();
        mGarbage.Begin();
    }
}
