/*
 * Buffer type that only stores the entity it is released on; stopping and per-frame updates do
 * nothing.
 */
using FennoDor.SkillSystem.Buffer;

public class ADSpeedUp : Buffer, IBuffer
{
    public ADSpeedUp(BufferID id) : base(id)
    {
    }

    public void OnRelease(Entity entity)
    {
        this.entity = entity;
    }

    public void OnStop()
    {
    }

    public void Update(float dt)
    {
    }
}
