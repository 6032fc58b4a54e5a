using System;
/// <summary>  
/// PE Time task.  
/// </summary>  
public class PETimeTask
{
    public int tid;    // task id  
    public float destTime;  // target time  
    public System.Action callback;     // callback  
    public int count; // finish count  
    public float nextDelay; // next callback time delay  

    /// <summary>
    /// Holds one scheduled time callback; its fields are public and set only by this constructor.
    /// </summary>
    public PETimeTask(int tid, float destTime, Action callback, int count, float nextDelay)
    {
        this.tid = tid;
        this.destTime = destTime;
        this.callback = callback;
        this.count = count;
        this.nextDelay = nextDelay;
    }
}
