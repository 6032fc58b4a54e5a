/*
 * Handles the final buried step. Begin clears the man control, moves the camera to the pit and
 * starts the man's animation. BeginBurn and RestInfo only clear the man control.
 */
using UnityEngine;

public class SlGarbageBuriedSuccess : SLGarbageBuriedBase
{
    public SLBuriedManControl _mControl;

    /// <summary>
    /// 开始
    /// </summary>
    public override void Begin()
    {
        base.Begin();
        RestInfo();
        SLGarbageDealControl.instance.MCameraControl.MoveToBuriedPos();
        _mControl.StartAnimation();
    }

    /// <summary>
    /// 开始燃烧
    /// </summary>
    public void BeginBurn()
    {
        RestInfo();
    }

    /// <summary>
    /// 重制数据
    /// </summary>
    public override void RestInfo()
    {
        base.RestInfo();
        _mControl.Clear();
    }
}
