/*
 * Base class that gives each manager type T one static instance. The first Awake of a T stores it.
 * Any later copy destroys its own GameObject. Instance stays null until that first Awake runs.
 */
using UnityEngine;

/// <summary>
/// 单例基类
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T instance;

    public static T Instance
    {
        get { return instance; }
    }

    protected virtual void Awake()
    {
        if (instance != null)
            Destroy(gameObject);
        else
            instance = (T)this;
    }
}
