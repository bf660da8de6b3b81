using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * In order to prevent race conditions with coroutines, if you have a situation 
 * where you need to control which parts of your code can or cannot execute at
 * a given time, use this class to start or stop coroutines after you have
 * determined that its appropriate.
 */
public class CoroutineManager : MonoBehaviour
{
    public const string COROUTINE_MANAGER_NAME = "GlobalCoroutineManager";

    public static CoroutineManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject coroutine_manager_container = GameObject.Find(COROUTINE_MANAGER_NAME);
                if (coroutine_manager_container == null)
                {
                    coroutine_manager_container = new GameObject(COROUTINE_MANAGER_NAME);
                }

                s_instance = coroutine_manager_container.GetComponent<CoroutineManager>();
                if (s_instance == null)
                {
                    s_instance = coroutine_manager_container.AddComponent<CoroutineManager>();
                }

                DontDestroyOnLoad(coroutine_manager_container);
            }
            return s_instance;
        }
    }

    /**
     * Calling this function will start a coroutine that is guaranteed to never run more than
     * once at a given time from the same calling_object and with the same function name. For
     * example, if you call with start_coroutine on the same object with the coroutine "wait"
     * twice, the second time the coroutine instance will immediately fail.
     * 
     * If a coroutine is started successfully, coroutine_return_value will run inside of it
     * until it is complete.
     *
     * @return Whether or not the coroutine was able to be started.
     */
    public bool start_coroutine(
        object calling_object,
        string coroutine_name,
        IEnumerator coroutine_return_value)
    {
        CoroutineInfoKey key = new CoroutineInfoKey(calling_object, coroutine_name);
        if (m_info_to_coroutine.ContainsKey(key))
        {
            log_warning_internal(string.Format(
                "CoroutineManager: start_coroutine: Already running coroutine '{0}'",
                coroutine_name));

            return false;
        }

        CoroutineHandles handles = new CoroutineHandles();
        m_info_to_coroutine.Add(key, handles);
        Coroutine outer_coroutine = StartCoroutine(coroutine_wrapper(key, handles, coroutine_return_value));
        handles.Outer = outer_coroutine;
        return true;
    }

    /**
     * A coroutine wrapper. Its purpose is to start the inner coroutine and remove it from
     * the dictionary when it is complete. The reason this is split into two coroutines is
     * so that the outer coroutine will always exit properly, even if the inner coroutine is
     * prematurely exited (this way, there is no need to worry about how the traceback class
     * will handle exiting a stack... it is handled by the unity engine instead).
     */
    private IEnumerator coroutine_wrapper(
        CoroutineInfoKey key,
        CoroutineHandles handles,
        IEnumerator coroutine_result)
    {
        Coroutine inner_coroutine = StartCoroutine(coroutine_result);
        handles.Inner = inner_coroutine;

        if (!m_info_to_coroutine.ContainsKey(key))
        {
            stop_coroutines(handles);
            yield break;
        }

        yield return inner_coroutine;

        on_coroutine_complete(key);
    }

    private void on_coroutine_complete(CoroutineInfoKey key)
    {
        if (m_info_to_coroutine.Remove(key) == false)
        {
            log_error_internal(string.Format(
                "CoroutineManager: on_coroutine_complete: Coroutine '{0}' was not present in the dictionary upon removal",
                key.CoroutineName));
        }
    }

    /**
     * Stop the running coroutine for the specified object. If speciifed coroutine name does
     * not exist or object is null, coroutine_name will not stop anything.
     */
    public void stop_coroutine(object calling_object, string coroutine_name)
    {
        CoroutineInfoKey key = new CoroutineInfoKey(calling_object, coroutine_name);
        CoroutineHandles handles = null;
        if (!m_info_to_coroutine.TryGetValue(key, out handles))
        {
            log_debug_internal("Coroutine " + coroutine_name + " was not present in the dictionary when it was stopped");
            return;
        }

        stop_coroutines(handles);

        // Remove the dictionary entry so that the wrapper will not keep trying to stop the coroutine
        on_coroutine_complete(key);
    }

    /**
     * This function can be used to stop all running coroutines when the worst case happens and
     * we are left with no alternative but to force all processes to stop so that the game
     * can continue. No guarantees made if this is used.
     */
    public void stop_all_coroutines()
    {
        foreach (KeyValuePair<CoroutineInfoKey, CoroutineHandles> pair in m_info_to_coroutine)
        {
            stop_coroutines(pair.Value);
        }

        m_info_to_coroutine.Clear();
    }

    private void stop_coroutines(CoroutineHandles handles)
    {
        if (handles.Inner != null)
        {
            StopCoroutine(handles.Inner);
        }

        if (handles.Outer != null)
        {
            StopCoroutine(handles.Outer);
        }
    }

    private struct CoroutineInfoKey
    {
        public readonly object Owner;
        public readonly string CoroutineName;

        public CoroutineInfoKey(object owner, string coroutine_name)
        {
            Owner = owner;
            CoroutineName = coroutine_name;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is CoroutineInfoKey))
            {
                return false;
            }

            CoroutineInfoKey other = (CoroutineInfoKey)obj;
            return (Owner == other.Owner) && (CoroutineName == other.CoroutineName);
        }

        public override int GetHashCode()
        {
            int res = 17;
            res = res * 23 + (Owner != null ? Owner.GetHashCode() : 0);
            return res * 23 + (CoroutineName != null ? CoroutineName.GetHashCode() : 0);
        }
    }

    private class CoroutineHandles
    {
        public Coroutine Outer;
        public Coroutine Inner;
    }

    private Dictionary<CoroutineInfoKey, CoroutineHandles> m_info_to_coroutine = new Dictionary<CoroutineInfoKey, CoroutineHandles>();

    private static CoroutineManager s_instance;

    #region Logging
    private static void log_debug_internal(string message)
    {
#if COROUTINE_MANAGER_LOGGING_ENABLED
        LOG.DEBUG(message);
#endif
    }

    private static void log_warning_internal(string message)
    {
#if COROUTINE_MANAGER_LOGGING_ENABLED
        LOG.DEBUG(message);
#endif
    }

    private static void log_error_internal(string message)
    {
#if COROUTINE_MANAGER_LOGGING_ENABLED
        LOG.DEBUG(message);
#endif
    }
    #endregion
}
