/*
 * Creates one shared T through its parameterless constructor on first access to Instance, logs the
 * type name at that point, and returns the same object afterwards.
 */
using UnityEngine;

/// <summary>
///     Base class for creating a Singleton
/// </summary>

public class Singleton<T> where T : new()
{
    static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();                
                Logger.Instance.Log(_instance.GetType().Name + " has Inited");
            }
            return _instance;
        }
    }
}
