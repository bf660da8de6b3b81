using SGF;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Use this if you need to execute code in the order in which it's been registered instead of the order in which it's been recieved by the Unity event system.
/// </summary>
public class MonoBehaviourProxy : MonoBehaviour
{
    #region private variables

    /// <summary>
    /// Keeps the first live proxy. Later ones destroy themselves in Awake.
    /// </summary>
    private static MonoBehaviourProxy instance = null;

    #endregion

    #region public properties

    public static MonoBehaviourProxy Instance
    {
        get
        {
            if (instance == null)
            {
                // FindObjectOfType only sees active objects, so an inactive proxy in the scene is
                // not found.
                instance = GameObject.FindObjectOfType(typeof(MonoBehaviourProxy)) as MonoBehaviourProxy;

                if (instance == null)
                {
                    // Creating the object runs Awake immediately, which already assigns instance;
                    // this line stores the same component.
                    instance = new GameObject("MonoBehaviour Proxy", new Type[] { typeof(MonoBehaviourProxy) }).GetComponent<MonoBehaviourProxy>();
                    DontDestroyOnLoad(instance.gameObject);
                }
            }

            return instance;
        }
    }

    #endregion

    #region public events

    /// <summary>
    /// These are static, so subscriptions outlive scenes and the proxy itself. Handlers run in the
    /// order they subscribed, and each subscriber must unsubscribe itself.
    /// </summary>
    public static event Action onUpdate = null;
    public static event Action onLateUpdate = null;
    public static event Action onFixedUpdate = null;
    public static event Action<int> onLevelWasLoaded = null;
    public static event Action<bool> onApplicationFocus = null;
    public static event Action<bool> onApplicationPause = null;
    public static event Action onApplicationQuit = null;
    public static event Action onDrawGizmos = null;
    public static event Action onValidateAction = null;

    #endregion



    #region unity callbacks

    /// <summary>
    /// Unity callback which gets executed on startup. Do not use to initialize other objects.
    /// </summary>
    private void Awake()
    {
        // The first proxy survives scene loads; any later one is destroyed, and Destroy takes
        // effect at the end of the frame.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Debuger.LogWarning("There is already an instance create");
            Destroy(this.gameObject);
            return;
        }
    }

    /// <summary>
    /// Unity callback which gets executed on destroy.
    /// </summary>
    private void OnDestroy()
    {
        // A destroyed duplicate must not clear the reference held by the live proxy.
        if (instance != this)
        {
            return;
        }

        instance = null;
    }

    /// <summary>
    /// Unity callback handling events.
    /// </summary>
    private void Update()
    {
        // With no subscribers the event is null, and invoking it would throw.
        if (onUpdate == null)
        {
            return;
        }

        onUpdate();
    }


    /// <summary>
    /// Unity callback handling events.
    /// </summary>
    private void LateUpdate()
    {
        if (onLateUpdate == null)
        {
            return;
        }

        onLateUpdate();
    }

    /// <summary>
    /// Unity callback handling events.
    /// </summary>
    private void FixedUpdate()
    {
        if (onFixedUpdate == null)
        {
            return;
        }

        onFixedUpdate();
    }

    private void OnLevelWasLoaded(int level)
    {
        if (onLevelWasLoaded == null)
        {
            return;
        }

        onLevelWasLoaded(level);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (onApplicationFocus == null)
        {
            return;
        }

        onApplicationFocus(focus);
    }

    private void OnApplicationPause(bool pause)
    {
        if (onApplicationPause == null)
        {
            return;
        }

        onApplicationPause(pause);
    }

    private void OnApplicationQuit()
    {
        if (onApplicationQuit == null)
        {
            return;
        }

        onApplicationQuit();
    }

    /// <summary>
    /// OnDrawGizmos and OnValidate are editor callbacks, so these two events only fire in the
    /// editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (onDrawGizmos == null)
        {
            return;
        }

        onDrawGizmos();
    }

    private void OnValidate()
    {
        if (onValidateAction == null)
        {
            return;
        }

        onValidateAction();
    }



    #endregion



    #region public methods

    /// <summary>
    /// Executes the specified routine.
    /// </summary>
    /// <param name='routine'>
    /// The routine to be executed.
    /// </param>
    public static Coroutine Execute(IEnumerator routine)
    {
        // The coroutine runs on the proxy's GameObject. It survives scene loads and stops if the
        // proxy is destroyed or disabled.
        return Instance.StartCoroutine(routine);
    }

    /// <summary>
    /// Halts the coroutine.
    /// </summary>
    /// <param name="coroutine">Coroutine.</param>
    public static void HaltCoroutine(Coroutine coroutine)
    {
        // Only stops coroutines that were started on this proxy.
        Instance.StopCoroutine(coroutine);
    }

    /// <summary>
    /// Executes the specified action after the specified delay.
    /// </summary>
    /// <param name="delay">Delay.</param>
    /// <param name="action">Action.</param>
    public static Coroutine ExecuteAfterDelay(float delay, Action action)
    {
        return Instance.ExecuteAfterDelay_Extend(delay, action);
    }

    /// <summary>
    /// Executes the specified action after the specified iterations.
    /// </summary>
    /// <param name="frameCount">Iterations.</param>
    /// <param name="action">Action.</param>
    public static void ExecuteActionAfterFrames(int frameCount, Action action)
    {
        // Unlike the other helpers, this returns no Coroutine, so the wait cannot be halted on its
        // own.
        Instance.StartCoroutine(WaitAndThenExecuteAction(frameCount, action));
    }

    /// <summary>
    /// Executes the specified action after the specified iterations.
    /// </summary>
    /// <param name="frameCount">Iterations.</param>
    /// <param name="action">Action.</param>
    private static IEnumerator WaitAndThenExecuteAction(int frameCount, Action action)
    {
        // With frameCount 3 the action runs on the third frame after the call. With 0 or less it
        // runs inside StartCoroutine, before this call returns.
        for (int i = 0; i < frameCount; i++)
        {
            yield return null;
        }

        action();
    }

    /// <summary>
    /// Executes the specified action after the specified iterations.
    /// </summary>
    /// <param name="frameCount">Iterations.</param>
    /// <param name="action">Action.</param>
    public static Coroutine ExecuteAfterFrames(int frameCount, Action action)
    {
        return Instance.ExecuteAfterFrames_Extend(frameCount, action);
    }

    /// <summary>
    /// Executes the specified action once the specified condition is met.
    /// </summary>
    /// <param name="condition">Condition.</param>
    /// <param name="action">Action.</param>
    public static Coroutine ExecuteUponCondition(Func<bool> condition, Action action)
    {
        return Instance.ExecuteUponCondition_Extend(condition, action);
    }

    #endregion
}
