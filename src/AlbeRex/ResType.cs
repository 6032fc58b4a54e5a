namespace AlbeRex
{
    /// <summary>
    /// Resource kinds for ResourceManager; a load key is ResType * 1000 + child index.
    /// </summary>
    public enum ResType
    {
        Garbage = 3,
    }
}
