/*
 * Keeps the camera at an offset given in the target's local space, facing the target. Init snaps
 * position and rotation at once. Update eases both with unscaled time, so following continues
 * while Time.timeScale is zero.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float speed = 3;
    private Vector3 pos;
    public bool isEnable = true;
    public Vector3 offset;
    
    public void Init()
    {
        // Requires target to be assigned before this is called.
        pos = target.TransformPoint(offset);
        transform.position = pos;
        Quaternion q = Quaternion.LookRotation(target.position - transform.position);
        transform.rotation = q;
    }
    
    void Update()
    {
        if (isEnable == false)
        {
            return;
        }

        if (target != null)
        {
            pos = target.TransformPoint(offset);
            // The blend factor is speed times frame time: with speed 3 at 60 fps, the camera
            // closes about 5% of the remaining gap each frame.
            transform.position = Vector3.Lerp(transform.position, pos, speed * Time.unscaledDeltaTime);
            Quaternion q = Quaternion.LookRotation(target.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, q, speed * Time.unscaledDeltaTime);
        }
    }
}
