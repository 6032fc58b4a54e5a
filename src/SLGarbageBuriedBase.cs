/*
 * Base for stage components: each InitUserInterface overload stores one kind of owning controller,
 * leaving the other two fields null. Begin and RestInfo are empty hooks for subclasses.
 */
using UnityEngine;

public class SLGarbageBuriedBase : MonoBehaviour
{
    protected SLGarBageBuriedController mParent;
    protected SLGarbageBurnControl mBrunParent;
    protected SLGarbageCompressCtl mCopPressParent;

    public virtual void InitUserInterface(SLGarBageBuriedController par)
    {
        mParent = par;
    }

    public virtual void InitUserInterface(SLGarbageCompressCtl par)
    {
        mCopPressParent = par;
    }

    public virtual void InitUserInterface(SLGarbageBurnControl par)
    {
        mBrunParent = par;
    }

    public virtual void Begin()
    {
    }

    public virtual void RestInfo()
    {

    }
}
