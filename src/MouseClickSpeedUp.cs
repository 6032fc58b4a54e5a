/*
 * Buffer that counts down the inherited totalTime on each update and removes itself from its
 * entity once the value drops below zero.
 */
using FennoDor.SkillSystem.Buffer;

public class MouseClickSpeedUp : Buffer, IBuffer
{
    private bool isRemoved = false;
    public MouseClickSpeedUp(BufferID id) : base(id)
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
        totalTime -= dt;
        if (!isRemoved && totalTime <0)
        {
            entity.RemoveBuffer(id);
            // The flag stops RemoveBuffer from being called again if Update keeps running after
            // removal.
            isRemoved = true;
        }
    }
}
