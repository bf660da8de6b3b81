/*
 * Gives each subclass type T one registered instance: Awake registers the first component and
 * destroys later duplicates, and OnDestroy clears the registration.
 */
using UnityEngine;

//
// Generic Singleton class
//
public class MSingletonMonoBehaviour<T> : MonoBehaviour where T : MSingletonMonoBehaviour<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Outside play mode, with nothing registered, the scene is searched once per type; in
            // play mode the value is whatever Awake registered.
            if (!Application.isPlaying && !attemptedToFindInstanceInScene && instance == null)
            {
                SGF.Debuger.Log(
                    "INSTANCE OF OUR OBJECT WAS NULL. ATTEMPTING TO FIND THE OBJECT " + typeof(T) +
                    " IN OUR SCENE"
                );
                attemptedToFindInstanceInScene = true;
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
        protected set { instance = value; }
    }

    //
    // Setup instance
    //
    protected virtual bool Awake()
    {
        // Returns false for a destroyed duplicate so overriding Awake methods can stop early.
        if (instance != null && instance != this)
        {
            SGF.DebugerExtension.Log(this, string.Format(singletonError, typeof(T).Name));
            DestroyImmediate(gameObject);
            return false;
        }

        instance = this as T;
        return true;
    }

    private string singletonError = "Mutiple instance of {0} create.There can be only one. This instance will be Destroy";

    //
    // Cleanup instance reference
    //
    protected virtual void OnDestroy()
    {
        // A duplicate being destroyed must not clear the live instance.
        if (instance != this)
        {
            return;
        }

        instance = null;
    }

    private static bool attemptedToFindInstanceInScene;
}
