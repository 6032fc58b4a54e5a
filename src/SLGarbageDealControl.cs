/*
 * Routes the garbage processing scene to one of three sub-controllers, for burying, compressing or
 * burning, according to mtype. InitUI activates only the matching sub-controller, sets the camera
 * background and lets the lights controller adapt to the type. The three input methods forward
 * clicks, long presses and press ends to that same sub-controller, so mtype must be set before
 * InitUI and before input arrives.
 */
using UnityEngine;


/// <summary>
/// 垃圾处理场景主控
/// 是建筑物入口能进来的地方
/// 处理 清理能量UI 清理以及 成功走的功能
/// 又 分为 填埋 压缩 灼烧
/// </summary>
public class SLGarbageDealControl : MonoBehaviour
{
    public SLGarbageBurnControl mBurnControl; // 灼烧场景
    public SLGarbageCompressCtl mCompressCtl; // 压缩场景 
    public SLGarBageBuriedController mBuriedControl; // 填埋场景
    public SLLightsControl mLightsControl; // 灯光
    public SLGarbageDealType mtype;
    public GarbageDealCameraControl MCameraControl;
    /// <summary>
    /// This static access point is set in Awake, so the most recently awakened instance replaces
    /// any earlier one.
    /// </summary>
    public static SLGarbageDealControl instance;
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// 初始化界面根据  垃圾处理方式
    /// </summary>
    public void InitUI()
    {
        // Burying and compressing use this light blue background. The default branch, which covers
        // Burn and any other value, switches to a dark blue.
        Color color = new Color(0.5137255f, 0.7764706f, 0.9529412f);
        switch (mtype)
        {
            case SLGarbageDealType.buried:
                this.mBuriedControl.gameObject.SetActive(true);
                this.mBurnControl.gameObject.SetActive(false);
                this.mCompressCtl.gameObject.SetActive(false);
                break;
            case SLGarbageDealType.compress:
                this.mBuriedControl.gameObject.SetActive(false);
                this.mBurnControl.gameObject.SetActive(false);
                this.mCompressCtl.gameObject.SetActive(true);
                break;
            default:
                this.mBuriedControl.gameObject.SetActive(false);
                this.mBurnControl.gameObject.SetActive(true);
                this.mCompressCtl.gameObject.SetActive(false);
                color = new Color(0.14117648f, 0.24313726f, 0.3764706f);
                break;
        }          
        this.MCameraControl.mMainCamera.backgroundColor = color;
        this.mLightsControl.FetchGarbageDealWithType(this.mtype);
    }
  
    public void OnUIClick()
    {
        // Input routing has no default branch, so a type other than the three listed ignores
        // input. For burying, a click calls the controller's StartGame instead of forwarding a
        // click.
        switch (mtype)
        {
            case SLGarbageDealType.buried:
                this.mBuriedControl.StartGame();
                break;
            case SLGarbageDealType.compress:
                this.mCompressCtl.OnUIClick();
                break;
            case SLGarbageDealType.Burn:
                this.mBurnControl.OnClick();
                break;
        }
    }
    public void OnUILongPress()
    {
        switch (mtype)
        {
            case SLGarbageDealType.buried:
                this.mBuriedControl.OnLongPress();
                break;
            case SLGarbageDealType.compress:
                this.mCompressCtl.OnLongPress();
                break;
            case SLGarbageDealType.Burn:
                this.mBurnControl.OnLongPress();
                break;
        }
    }
    public void OnPressEnd()
    {
        switch (mtype)
        {
            case SLGarbageDealType.buried:
                this.mBuriedControl.OnPressEnded();
                break;
            case SLGarbageDealType.compress:
                this.mCompressCtl.OnPressEnd();
                break;
            case SLGarbageDealType.Burn:
                this.mBurnControl.OnLongPressEnd();
                break;
        }
    }
}
