using UnityEngine;

/// <summary>
/// A scene object of which only the first instance lives: it is kept across scenes and runs Init
/// once; a later copy, from the same scene loaded again, destroys itself.
/// </summary>
public abstract class MonoBehaviourStaticObject<T> : MonoBehaviour where T : MonoBehaviourStaticObject<T>
{
    private static T _instance;

    public abstract void Init();

    protected void EnsureSingleton()
    {
        if (_instance && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = (T) this;
        DontDestroyOnLoad(gameObject);
        Init();
    }
}
