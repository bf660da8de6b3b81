/*
 * Persistent singleton base: the first instance to Awake is kept across scene loads and runs Init,
 * and duplicates are destroyed. Instance returns null until one has woken.
 */
using UnityEngine;

public abstract class SingletonDontDestroy<T> : MonoBehaviour where T : SingletonDontDestroy<T>
{
        public static SingletonDontDestroy<T> _instance;

        public static T Instance {
                get {
                        if (ReferenceEquals (_instance, null)) {
                                // Nothing is created here, so callers such as MusicManager check
                                // _instance first.
                                return (T)(object)null;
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
        
        /// <summary>
        /// Clears the field at quit so the destroyed object is no longer handed out.
        /// </summary>
        public void OnApplicationQuit ()
        {
                Destroy (gameObject);
                _instance = null;
        }
}
