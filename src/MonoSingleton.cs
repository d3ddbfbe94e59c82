using UnityEngine;

/// <summary>
/// One live instance per type: set in Awake, found in the scene while Awake has not run yet.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = (T)this;
        InternalInit();
    }

    private void OnDestroy()
    {
        InternalOnDestroy();
    }

    protected abstract void InternalInit();

    protected abstract void InternalOnDestroy();
}
