/*
 * Gives each subclass one static Instance, set in Awake. A later copy logs an error and leaves the
 * first one registered, and OnDestroy clears only its own entry.
 */
using UnityEngine;
public class Singleton<T> : MonoBehaviour where T: Singleton<T>
{
    private static T instance;
    public static T Instance { get { return instance; } }

    protected virtual void Awake()
    {
        if (instance != null) 
        {
            Debug.LogError("[Singleton] Trying to instanciate a second instance");
            return;
        }

        instance = (T)this;
    }
    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
