using UnityEngine;

/// <summary>
/// Singleton base; the self-referencing constraint lets Instance be typed as the subclass.
/// </summary>
public class Manager<T> : MonoBehaviour where T : Manager<T> {

    private static bool isQuitting = false;
    private static T instance;

    public static T Instance
    {
        get
        {
            // Find instance will have costly overhead.
            // So we'll only call it if the instance is null
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }

            // If we still haven't found the instance,
            // That means that we don't have one in we scene.
            // Enherited Manger classes are considered singletons so
            // we don't want to create more than one instance. 
            if (instance == null && !isQuitting)
            {
                Debug.LogError("Cannot find object of type: " + typeof(T) + "Cannot instanciate. Make sure one exists in the scene");
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        // The last manager of this type to wake overwrites the cached instance. Overrides of Awake
        // must call base.Awake.
        instance = this as T;
    }

    /// <summary>
    /// Set on quit so Instance stops logging errors while objects are torn down.
    /// </summary>
    void OnApplicationQuit()
    {
        isQuitting = true;
    }

}
