using UnityEngine;

public class ResHelper : Singleton<ResHelper>
{
    // An instance of the model prefab at path under Resources.
    public GameObject LoadModel(string path)
    {
        return Object.Instantiate(Resources.Load<GameObject>(path));
    }
}
