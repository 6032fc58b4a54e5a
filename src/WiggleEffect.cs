/*
 * Rocks the object's local X rotation back and forth between 0 and maxAngle in FixedUpdate, at
 * smoothRotate per second. StopWiggle(true) lets the current swing finish its way down and then
 * stops the motion at 0 or below.
 */
using UnityEngine;

public class WiggleEffect : MonoBehaviour
{
    public float maxAngle = 10f;

    public float smoothRotate = 40;

    float curAngle = 0f;
    /// <summary>
    /// Starting at -1 takes the first step just below 0, and the next check then turns the
    /// direction upward.
    /// </summary>
    int dir = -1;

    bool isStop = false;

    public void Start()
    {
        curAngle = 0f;
    }

    void FixedUpdate()
    {

        if (isStop && curAngle <= 0) return;
        // With smoothRotate 40 and maxAngle 10, one climb from 0 to 10 takes about 0.25 s.
        curAngle += Time.fixedDeltaTime * smoothRotate * Mathf.Sign(dir);

        if (curAngle >= maxAngle)
        {
            dir = -1;
        }
        else if (curAngle <= 0)
        {
            dir = 1;
        }
        transform.setLocalRotationX(curAngle);
    }

    public void StopWiggle(bool isStop)
    {
        this.isStop = isStop;
    }
}
