/*
 * Keeps one shared instance of a component type. Instance finds an existing T or creates a
 * GameObject that holds one. In Awake the first copy claims the slot and later copies destroy
 * their own GameObject.
 */
using UnityEngine;

public class GenericSingletonClass<T> : MonoBehaviour where T : Component
{
    private static T instance;

    /// <summary>
    /// Subclasses can clear this before base Awake runs, so the instance does not survive scene
    /// loads.
    /// </summary>
    protected bool dontDestroyOnLoad = true;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = typeof(T).Name;
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
