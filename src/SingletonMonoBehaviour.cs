using UnityEngine;

/// <summary>
/// 挂载在GameObject的单例类 (global). Instance is set in Awake; before that, or after the component is
/// destroyed, it is looked up in the scene.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }
}
