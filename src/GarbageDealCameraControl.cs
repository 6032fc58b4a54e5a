/*
 * Tweens one camera between anchor transforms using DOTween. Each move method tweens the camera's
 * local position and local Euler angles to an anchor's values over two seconds. The
 * default-position moves and the buried move also tween field of view, to 70 and 75 degrees
 * respectively. The burning-room, behind and compress moves leave field of view unchanged.
 */
using DG.Tweening;
using UnityEngine;


public class GarbageDealCameraControl : MonoBehaviour
{
    public Camera mMainCamera;
    public Transform BurningRoomDefauiltPos;
    public Transform BurningRoomPos;
    public Transform mBurningBehindAni;

    public Transform mBuriedDefaultPos;
    public Transform mBuriedPos;

    public Transform mCompressDefaultPos;
    public Transform mCompressPos;

    private void Start()
    {
        

    }

    private void OnDestroy()
    {
      
    }

    /// <summary>
    /// Toggles the camera's whole GameObject, not only the Camera component.
    /// </summary>
    public void SetCameraActive(bool isActive) {
        mMainCamera.gameObject.SetActive(isActive);
    }



    /// <summary>
    /// 移动到燃烧室默认位置
    /// </summary>
    public void MoveCamerToBurningRoomDefaultPos() {
        // Anchor local values are applied as the camera's local values, so an anchor only matches
        // the intended view when it shares the camera's parent space.
        mMainCamera.transform.DOLocalMove(BurningRoomDefauiltPos.localPosition, 2f);
        mMainCamera.transform.DOLocalRotate(BurningRoomDefauiltPos.localEulerAngles,2f);
        // 70 is the field of view shared by all default anchors; MoveToBuriedPos widens it to 75.
        mMainCamera.DOFieldOfView(70f, 2f);
    }

    /// <summary>
    /// 移动到燃烧室
    /// </summary>
    public void MoveCamerToBurningRoom()
    {
      
        // Field of view is not tweened here, so this view keeps the previous value, which is 70 if
        // the default move ran first.
        mMainCamera.transform.DOLocalMove(BurningRoomPos.localPosition, 2f);
        mMainCamera.transform.DOLocalRotate(BurningRoomPos.localEulerAngles, 2f);
    }


    /// <summary>
    /// 移动到燃烧室后方
    /// </summary>
    public void MoveToBurningRoomBehind() {
        mMainCamera.transform.DOLocalMove(mBurningBehindAni.localPosition, 2f);
        mMainCamera.transform.DOLocalRotate(mBurningBehindAni.localEulerAngles, 2f);
    }

    /// <summary>
    /// 移动到垃圾掩埋坑
    /// </summary>
    public void MoveToBuriedPos() {
        mMainCamera.transform.DOLocalMove(mBuriedPos.localPosition, 2f);
        mMainCamera.transform.DOLocalRotate(mBuriedPos.localEulerAngles, 2f);
        mMainCamera.DOFieldOfView(75f, 2f);
    }

    /// <summary>
    /// 移动到垃圾掩埋默认坑
    /// </summary>
    public void MoveToBuriedDefaultPos()
    {
        mMainCamera.transform.DOLocalMove(mBuriedDefaultPos.localPosition, 2f);
        mMainCamera.transform.DOLocalRotate(mBuriedDefaultPos.localEulerAngles, 2f);
        mMainCamera.DOFieldOfView(70f, 2f);
    }

    /// <summary>
    /// 移动到垃圾压缩默认位置
    /// </summary>
    public void MoveToCompressDefaultPos()
    {
        mMainCamera.transform.DOLocalMove(mCompressDefaultPos.localPosition, 2f);
        mMainCamera.transform.DOLocalRotate(mCompressDefaultPos.localEulerAngles, 2f);
        mMainCamera.DOFieldOfView(70f, 2f);
    }

    /// <summary>
    /// 移动到垃圾压缩位置
    /// </summary>
    public void MoveToCompressPos() {
        // Like the burning-room move, this keeps the current field of view.
        mMainCamera.transform.DOLocalMove(mCompressPos.localPosition, 2f);
        mMainCamera.transform.DOLocalRotate(mCompressPos.localEulerAngles, 2f);
    }
}
