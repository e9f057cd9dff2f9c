/*
 * Generic base that keeps one static instance per subclass T: Awake registers the first object,
 * OnDestroy clears it, and the accessors fall back to a scene search when nothing is registered.
 */
using System;
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    protected static T instance;

    protected virtual void Awake()
    {
        // A second object logs an error and stays unregistered, so the first keeps the slot.
        if (instance != null && instance != this)
        {
            Debug.LogError("There are two instances of " + typeof(T).FullName + "!");
            return;
        }

        instance = (T)this;
    }

    void OnDestroy()
    {
        // Only the registered object clears the slot, so destroying a duplicate leaves the real
        // instance in place.
        if (instance == this)
        {
            instance = null;
        }
    }

    public static T Instance
    {
        get
        {
            return GetInstance();
        }
    }

    public static T GetInstance()
    {
        if (instance != null)
            return instance;

        // The found object is cached; finding none throws instead of returning null.
        instance = (T)FindObjectOfType(typeof(T));

        if (instance == null)
        {
            throw new System.InvalidOperationException("There is no " + typeof(T).FullName + "!");
        }

        return instance;
    }

    public static bool HasInstance()
    {
        if (instance != null)
            return true;

        // Like GetInstance it caches what it finds, but reports absence as false instead of
        // throwing.
        instance = (T)FindObjectOfType(typeof(T));
        return instance != null;
    }
}
