using UnityEngine;


///  <summary>
/// Usefull MonoBehaviour based Singleton Class.
/// If instance of SomeSigleton doesn't exsit on any gameObject in the scene, it will be created automatically.
/// It's also global object, all other components have a direct access to it via gloabal Instance propery
/// <remarks>
/// Here is the example of how you can use it.
/// <code>
/// SomeSigleton.Instance.DoSomething();
/// </code>
/// </remarks>
///  </summary>
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T _instance;
    private static bool applicationIsQuitting = false;



    [System.Obsolete("instance is deprectaed, plase use Instance instaed")]
    public static T instance { get { return Instance; } }

    /// <summary>
    /// Global instance of the MonoSingleton.
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance {
        get {
            // Set on quit, so no new instance is created while the application shuts down.
            if (applicationIsQuitting) {
                return null;
            }

            if (_instance == null) {

                // Reuses an instance already in the scene before creating a new GameObject for it.
                _instance = FindObjectOfType(typeof(T)) as T;

                if (_instance == null) {

                    _instance = new GameObject().AddComponent<T>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }
            }

            return _instance;
        }
    }

    public static bool HasInstance {
        get {
            return !IsDestroyed;
        }
    }

    /// <summary>
    /// Unity's overloaded null check also treats a destroyed component as null.
    /// </summary>
    public static bool IsDestroyed {
        get {
            if (_instance == null) {
                return true;
            } else {
                return false;
            }
        }
    }

    protected virtual void OnDestroy() {
        _instance = null;
    }

    protected virtual void OnApplicationQuit() {
        _instance = null;
        applicationIsQuitting = true;
    }
}
