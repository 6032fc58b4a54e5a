using System;
/// <summary>  
/// PE Frame task.  
/// </summary>  
public class PEFrameTask
{
    public int tid;    // task id  
    public float destFrame;  // target frame  
    public System.Action callback;     // callback  
    public int count; // finish count  
    public float nextDelay; // next callback time delay  

    /// <summary>
    /// Same shape as PETimeTask but keyed by a target frame; nextDelay keeps the time-delay
    /// wording.
    /// </summary>
    public PEFrameTask(int tid, float destFrame, Action callback, int count, float nextDelay)
    {
        this.tid = tid;
        this.destFrame = destFrame;
        this.callback = callback;
        this.count = count;
        this.nextDelay = nextDelay;
    }
}
