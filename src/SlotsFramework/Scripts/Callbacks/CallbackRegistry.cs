/*
 * Maps callback names to delegates taking an int and a GameObject, with static helpers that climb
 * the Transform hierarchy to find ICallbackRegistry components. call_any asks the nearest registry
 * above a starting object first. It then moves upward one registry at a time until one reports the
 * name as registered.
 */
using UnityEngine;
using System.Collections.Generic;
public class CallbackRegistry : ICallbackRegistry {

    // Key: Name of callback
    // Value: The callback function itself, key parameters are an integer and a GameObject
    Dictionary<string, CallbackRegistryDelegate> m_callbacks = new Dictionary<string, CallbackRegistryDelegate>();

    // << ICallbackRegistry Interface >>
    // Register a function to a callback.
    public void register_callback(string name, CallbackRegistryDelegate callback)
    {
        // Registering an existing name replaces its delegate rather than adding a second one.
        m_callbacks[name] = callback;
    }

    // Unregisters the callback from the registry.
    public void unregister_callback(string name)
    {
        m_callbacks.Remove(name);
    }

    // Call a function in the callback.
    public bool call(string name, int index, GameObject game_object)
    {
        CallbackRegistryDelegate callback_registry_delegate = null;
        // A registered name returns true even when its delegate is null, so call_any stops
        // searching at that registry.
        if (m_callbacks.TryGetValue(name, out callback_registry_delegate))
        {
            if (callback_registry_delegate != null)
            {
                callback_registry_delegate(index, game_object);
            }
            return true;
        }
        return false;
    }

    public IEnumerable<string> get_callbacks() {
        foreach (KeyValuePair<string, CallbackRegistryDelegate> kvp in m_callbacks) {
            yield return kvp.Key;
        }
    }

    /// <summary>
    /// Checks each object's MonoBehaviours, starting at the given transform. On a hit the ref
    /// transform moves to the parent, so the next call resumes above the found object, and only the
    /// first registry component on any one object is reached. Returns null once the walk passes the
    /// root.
    /// </summary>
    private static ICallbackRegistry find_next_registry(ref Transform game_object_transform)
    {
        while (game_object_transform != null)
        {
            MonoBehaviour[] all_components = game_object_transform.GetComponents<MonoBehaviour>();
            for (int i = 0; i < all_components.Length; ++i)
            {
                var pick_me = all_components[i] as ICallbackRegistry;
                if (pick_me != null)
                {
                    game_object_transform = game_object_transform.parent;
                    return pick_me;
                }
            }
            game_object_transform = game_object_transform.parent;
        }
        return null;
    }

    /// <summary>
    /// When search_start_registry is given, first walks up past that registry, then returns the
    /// next one above it. If that registry is never met, the walk runs off the root and null is
    /// returned.
    /// </summary>
    public static ICallbackRegistry find_registry(GameObject starting_game_object, ICallbackRegistry search_start_registry = null)
    {
        Transform game_object_transform = starting_game_object.transform;

        if (search_start_registry != null)
        {
            // Walk up until we find the search_start_registry
            ICallbackRegistry next_registry = null;
            while (next_registry != search_start_registry && game_object_transform != null)
            {
                next_registry = find_next_registry(ref game_object_transform);
            }
        }

        // Move Up the parent stacks until we find another ICallbackRegistry
        return find_next_registry(ref game_object_transform);
    }

    public static bool call_any(string name, int index, GameObject game_object, GameObject search_start)
    {

        ICallbackRegistry registry = find_registry(search_start);
        while (registry != null)
        {
            if (registry.call(name, index, game_object))
            {
                return true;
            }
            // Each step rescans from search_start up to the current registry before moving past
            // it, so the cost grows with the length of the chain.
            registry = find_registry(search_start, registry);
        }

        return false;
    }
}
