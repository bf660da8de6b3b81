/*
 * Singleton base that creates itself on demand. Instance first looks for an existing T in the
 * scene, otherwise adds T to a new GameObject named _AutoCreate. The instance that Awake accepts
 * is kept across scene loads.
 */
using UnityEngine;

public abstract class SingletonAutoCreate<T> : MonoBehaviour where T : SingletonAutoCreate<T>
{
        public static SingletonAutoCreate<T> _instance;

        public static T Instance {
                get {
                        if (ReferenceEquals (_instance, null)) {
                                _instance = FindObjectOfType (typeof(T)) as T;
                                if (ReferenceEquals (_instance, null)) {
                                        _instance = new GameObject ("_AutoCreate").AddComponent<T> ();
                                        // The guard in Awake makes Init run once for this object
                                        // whether or not AddComponent already triggered Awake.
                                        _instance.Awake ();
                                }
                        }
                        return (T)_instance;
                }
        }
        
        public virtual void Awake ()
        {
                if (_instance == null) {
                        _instance = this;
                        DontDestroyOnLoad (gameObject);
                        Init ();
                } else if (_instance != this) {
                        Debug.LogWarning (_instance.name + "already created, destroy this new one!");
                        Destroy (gameObject);
                        return;
                }
        }

        protected virtual void Init ()
        {
                ;
        }
        
        public void OnApplicationQuit ()
        {
                // Clearing the field lets a later Instance call find or create a new object.
                Destroy (gameObject);
                _instance = null;
        }
}
