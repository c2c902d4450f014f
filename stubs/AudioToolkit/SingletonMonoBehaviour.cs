// Stand-in for the Audio Toolkit's SingletonMonoBehaviour<T>: Instance finds the live component,
// else creates it (on the object set by SetSingletonAutoCreate, or on a new object);
// DoesInstanceExist finds without creating; the instance is cleared when it is destroyed.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;
    static GameObject _autoCreate;

    public static T Instance
    {
        get
        {
            var found = DoesInstanceExist();
            if (found != null) return found;
            if (_autoCreate)
                _instance = _autoCreate.GetComponent<T>() ?? _autoCreate.AddComponent<T>();
            else
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }

    public static T DoesInstanceExist()
    {
        if (_instance == null) _instance = FindObjectOfType<T>();
        return _instance;
    }

    public static void SetSingletonAutoCreate(GameObject autoCreateWithThisObject) => _autoCreate = autoCreateWithThisObject;

    protected virtual void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }
}
