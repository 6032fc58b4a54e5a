/// <summary>
/// 单例类 (global), not attached to a GameObject. The instance is built with new T() on first access
/// to Instance. AlbeRex.Singleton is a separate class with a lower-case instance.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
