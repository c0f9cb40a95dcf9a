using UnityEngine;

/// <summary>
/// A component that lives once, on its own object named after T, kept across scenes.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get { return _instance; }
    }

    public static void Init()
    {
        if (_instance) return;
        var go = new GameObject(typeof(T).Name);
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<T>();
    }
}
