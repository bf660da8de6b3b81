/*
 * Collects static Unity helpers, mostly extension methods. A type-keyed registry in
 * instantiate_singleton refuses a second live instance of the same component type. Several methods
 * collect components from child transforms and sort them by name, and destroy calls choose Destroy
 * or DestroyImmediate depending on whether the game is playing. Delayed-call helpers start
 * coroutines that wait for seconds, frames, real time or a condition and then run the action once.
 * The IsWorldPaused flag is shared state that lerp_position_coroutine reads each frame to freeze
 * its progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GameHelperCD
{

    private static Action<GameObject> pc;

	#region Constant
	/// <summary>
	/// Maximum ray length for get_object_from_screen_position; colliders farther than this are not
	/// hit.
	/// </summary>
	private const float RAY_CAST_DISTANCE = 100.0f;

	private const string ASSET_DIRECTORY_PROJECT_PATH = "Assets/";
	private const string DIRECTORY_PATH_DLC = "Assets/DLC/";
	private const string DIRECTORY_PATH_RESOURCES = "Assets/Resources/";

	private const string META_FILE_EXTENSION = ".meta";
	private const string META_FILE_LABELS_KEY = "labels:\n";
	private const string META_FILE_LABELS_ELEMENT_INDICATOR = "- ";

	private const char NEW_LINE_CHAR = '\n';

	#endregion

	/// <summary>
	/// Serializable two-value holder; the [SerializeField] private fields let Unity serialize the
	/// values while the properties expose them to code.
	/// </summary>
	[Serializable]
	public class Pair<T,U>
	{
		[SerializeField]
		private T first;

		public T First
		{
			get{ return first; }
			set{ first = value; }
		}

		[SerializeField]
		private U second;

		public U Second
		{
			get{ return second; }
			set{ second = value; }
		}

		public Pair()
		{
		}

		public Pair(T t, U u)
		{
			set(t, u);
		}

		public void set(T t, U u)
		{
			First = t;
			Second = u;
		}
	}

	#region Wait Instructions

	/// <summary>
	/// Shared instances so coroutines can yield these without allocating a new instruction on each
	/// wait.
	/// </summary>
	public static readonly YieldInstruction WAIT_FOR_END_OF_FRAME = new WaitForEndOfFrame();
	public static readonly YieldInstruction WAIT_FOR_FIXED_UPDATE = new WaitForFixedUpdate();

	#endregion

	#region Instantiate/Singleton

	/// <summary>
	/// Maps the full type name of each singleton to its live instance. Destroyed instances compare
	/// equal to null under Unity's overloaded equality and are purged on the next
	/// instantiate_singleton call.
	/// </summary>
	private static Dictionary<string, MonoBehaviour> s_instantiated_singletons = new Dictionary<string, MonoBehaviour>();

	/// <summary>
	/// Global pause flag; lerp_position_coroutine stops advancing while it is true.
	/// </summary>
	private static bool m_world_paused = false;
	public static bool IsWorldPaused 
	{
		get { return m_world_paused; }
		set { m_world_paused = value; } 
	}
   
	/// <summary>
	/// Uses the script's own GameObject as the prefab to clone.
	/// </summary>
	public static T instantiate_singleton<T>(T script, bool show_errors = true) where T : MonoBehaviour
	{
		return instantiate_singleton<T>(script.gameObject,show_errors);
	}

	/// <summary>
	/// Returns the new instance of T, or null when a live instance of exactly type T is already
	/// registered. The test compares the exact runtime type, so a subclass instance does not count
	/// as a duplicate.
	/// </summary>
	public static T instantiate_singleton<T>(GameObject prefab, bool show_errors = true) where T : MonoBehaviour
	{
		//Verify there is not a duplicate instantiation.
		List<string> keys_to_remove = new List<string>();
		// Dead keys are gathered and removed after the loop because removing from a Dictionary
		// while enumerating it throws InvalidOperationException.
		foreach(KeyValuePair<string, MonoBehaviour> pair in s_instantiated_singletons)
		{
			if (pair.Value == null)
			{
				keys_to_remove.Add(pair.Key);
			}
			else if (pair.Value.GetType() == typeof(T))
			{
                if (show_errors)
                {
                    Debug.LogError("Duplicate Instantiation Detected! " + pair.Key);
                }
				return default(T);
			}
		}
		foreach(string key in keys_to_remove)
		{
			s_instantiated_singletons.Remove(key);
		}

		//Perform the instantiation.
		MonoBehaviour instantiated = null;
		GameObject obj;
		// With no prefab, an empty GameObject is created and T is added to it; otherwise the
		// prefab is cloned and its existing T is taken.
		if (prefab == null)
		{
			obj = new GameObject();
			instantiated = obj.AddComponent<T>();
		}
		else
		{
			obj = GameObject.Instantiate(prefab) as GameObject;
			instantiated = obj.GetComponent<T>();
		}

		if (obj != null)
		{
			// Removes the "(Clone)" suffix Unity appends to instantiated objects, so the name
			// matches the prefab.
			obj.name = obj.name.Replace("(Clone)", null);
			s_instantiated_singletons[typeof(T).FullName] = instantiated;
		}

		return instantiated as T;
	}

#endregion

#region Comp. Organization

	public static T[] get_sorted_component_list<T>(this MonoBehaviour script, bool include_inactive = false) where T : Component
	{
		return get_sorted_component_list<T>(script.gameObject, include_inactive);
	}

	/// <summary>
	/// GetComponentsInChildren also returns components on obj itself, at any depth. Sorting uses
	/// string.CompareTo on object names, which is culture-sensitive, and Array.Sort is not stable,
	/// so objects with equal names have no fixed order.
	/// </summary>
	public static T[] get_sorted_component_list<T>(this GameObject obj, bool include_inactive = false) where T : Component
	{
		T[] ar_results = obj.GetComponentsInChildren<T>(include_inactive);
		Array.Sort(ar_results, ( x,  y) =>
		{
			return x.name.CompareTo(y.name);
		});
		return ar_results;
	}

	public static T[] get_components_in_direct_children<T>(this MonoBehaviour script, bool include_inactive = false) where T : Component
	{
		return get_components_in_direct_children<T>(script.transform, include_inactive);
	}

	/// <summary>
	/// Looks only one level down and takes at most one T per child, via GetComponent. activeSelf
	/// checks the child's own flag, not whether its parents are active.
	/// </summary>
	public static T[] get_components_in_direct_children<T>(this Transform transform, bool include_inactive = false) where T : Component
	{
		List<T> components = new List<T>(transform.childCount);
		foreach (Transform child in transform)
		{
			if (child == transform)
			{
				continue;
			}

			if (child.gameObject.activeSelf || include_inactive)
			{
				T component = child.GetComponent<T>();
				if (component != null)
				{
					components.Add(component);
				}
			}
		}
		return components.ToArray();
	}

	public static T[] get_sorted_components_in_direct_children<T>(this MonoBehaviour script, bool include_inactive = false) where T : Component
	{
		return get_sorted_components_in_direct_children<T>(script.transform, include_inactive);
	}

	public static T[] get_sorted_components_in_direct_children<T>(this Transform transform, bool include_inactive = false) where T : Component
	{
		T[] children = get_components_in_direct_children<T>(transform, include_inactive);
		Array.Sort(children, delegate(T x, T y)
		{
			return x.name.CompareTo(y.name);
		});
		return children;
	}

	public static T[] get_sorted_components_in_children<T>(this MonoBehaviour script, int depth = 0, bool include_inactive = false) where T : Component
	{
		return get_sorted_components_in_children<T>(script.transform, depth, include_inactive);
	}

	/// <summary>
	/// depth counts extra levels below the direct children, and only the deepest level is
	/// collected. depth 0 returns components on children; depth 1 recurses once per child with
	/// depth 0 and so returns components on grandchildren only. Inactive objects at any level are
	/// skipped, along with their subtrees, unless include_inactive is set.
	/// </summary>
	public static T[] get_sorted_components_in_children<T>(this Transform transform, int depth=0, bool include_inactive = false) where T : Component
	{
		if (depth == 0)
		{
			return get_sorted_components_in_direct_children<T>(transform, include_inactive);
		}

		List<T> children = new List<T>(transform.childCount);
		foreach (Transform child in transform)
		{
			if (child == transform)
			{
				continue;
			}

			if (child.gameObject.activeSelf || include_inactive)
			{
				children.AddRange(get_sorted_components_in_children<T>(child, depth - 1, include_inactive));
			}
		}
		// Each recursive result is already sorted, but merging siblings' lists needs this final
		// sort by name.
		children.Sort((x, y) => x.name.CompareTo(y.name));
		return children.ToArray();
	}

	/// <summary>
	/// Null entries, including destroyed components, are skipped instead of throwing.
	/// </summary>
	public static void set_enabled<T>(this IList<T> source, bool value) where T : MonoBehaviour
	{
		for (int i = 0; i < source.Count; ++i)
		{
			if (source[i] != null)
			{
				source[i].enabled = value;
			}
		}
	}

	/// <summary>
	/// Pre-order list: the parent first, then each child's subtree in sibling order. Inactive
	/// children are included because enumerating a Transform yields all of its children.
	/// </summary>
	public static List<GameObject> get_game_objects_in_hierarchy(GameObject parent)
	{
		List<GameObject> children = new List<GameObject>(){parent};
		
		foreach (Transform child in parent.transform)
		{
			children.AddRange(get_game_objects_in_hierarchy(child.gameObject));
		}
		
		return children;
	}

#endregion

	/// <summary>
	/// Walks up from child and is true only when parent is a strict ancestor; if the two are the
	/// same transform, or either is null, the result is false.
	/// </summary>
	public static bool is_in_hierarchy(Transform parent, Transform child)
    {
        while (parent != null && child != null)
        {
            if (child.parent == null)
            {
                return false;
            }

            if (child.parent == parent)
            {
                return true;
            }

            child = child.parent;
        }
        return false;
    }

    /// <summary>
    /// Recurses into children first, then destroys every component on obj except Transform and the
    /// listed renderer, mesh, animation and particle types. Finally it destroys obj itself when
    /// exactly one MonoBehaviour is found on it and it has no children.
    /// </summary>
    public static void strip_down_to_visual_only(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        foreach (Transform child in obj.transform)
        {
            strip_down_to_visual_only(child.gameObject);
        }

        Component[] components = obj.GetComponents<Component>();
        foreach (Component component in components)
        {
            if (component is Transform ||
                component is MeshRenderer ||
                component is SpriteRenderer ||
                component is MeshFilter ||
                component is Animator ||
                component is Animation ||
                component is ParticleSystem)
            {
                continue;
            }

            UnityEngine.Object.Destroy(component);
        }

        components = obj.GetComponents<MonoBehaviour>();
        if (components.Length == 1 && obj.transform.childCount == 0)
        {
            UnityEngine.Object.Destroy(obj);
        }
    }

	#region Creating/Destroying GameObjects
	
	/// <summary>
	/// Children are copied to a list first so that destroying them, which is immediate in edit
	/// mode, cannot disturb the transform enumeration.
	/// </summary>
	public static void destroy_children(this Component parent)
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in parent.transform)
		{
			children.Add(child.gameObject);
		}
		
		children.ForEach((child) => destroy(child));
	}

	public static void destroy_children_with_component<T>(this Component parent) where T : Component
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in parent.transform)
		{
			T component = child.GetComponent<T>();
			if (component != null)
			{
				children.Add(child.gameObject);
			}
		}

		children.ForEach((child) => destroy(child));
	}

	/// <summary>
	/// In play mode Destroy defers removal to the end of the frame; outside play mode Unity does
	/// not allow Destroy, so DestroyImmediate is used.
	/// </summary>
	public static void destroy(GameObject game_object)
	{
		if (game_object == null)
		{
			return;
		}
		
		if (Application.isPlaying)
		{
			UnityEngine.Object.Destroy(game_object);
		}
		else
		{
			UnityEngine.Object.DestroyImmediate(game_object);
		}
	}
	
	public static void destroy_component(Component component)
	{
		if (component == null)
		{
			return;
		}
		
		if (Application.isPlaying)
		{
			UnityEngine.Object.Destroy(component);
		}
		else
		{
			UnityEngine.Object.DestroyImmediate(component);
		}
	}

	/// <summary>
	/// Destroys the component's whole GameObject, not just the component.
	/// </summary>
	public static void destroy_object(Component component)
	{
		if (component == null)
		{
			return;
		}

		destroy(component.gameObject);
	}


	
	// Parents child to parent if it isn't already, and resets its local transform values unless preserve_local is set.
	public static void add_child_to_parent(Transform child, Transform parent, bool preserve_local = false)
	{
		// Returns early when the child is already under parent, so its locals are left unchanged
		// even when preserve_local is false. A null parent also leaves the child where it is,
		// because of the check below.
		if (child == null || child.parent == parent)
		{
			return;
		}
		
		if (child != null && parent != null)
		{
			Vector3 position = Vector3.zero;
			Quaternion rotation = Quaternion.identity;
			Vector3 scale = Vector3.one;
			
			if (preserve_local)
			{
				position = child.localPosition;
				rotation = child.localRotation;
				scale = child.localScale;
			}
			
			// Assigning parent keeps the world pose and recomputes local values, so the saved
			// locals or the reset values have to be written back afterwards.
			child.parent = parent;
			
			if (preserve_local)
			{
				child.localPosition = position;
				child.localRotation = rotation;
				child.localScale = scale;
			}
			else
			{
				child.localPosition = Vector3.zero;
				child.localRotation = Quaternion.identity;
				child.localScale = Vector3.one;
			}
		}
	}

    /// <summary>
    /// Falls back to Camera.main and returns null when there is no camera or when the ray hits no
    /// 3D collider in layer_mask within RAY_CAST_DISTANCE.
    /// </summary>
    public static GameObject get_object_from_screen_position(Vector2 screen_position, int layer_mask, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
        if (camera != null)
        {
            Ray ray = camera.ScreenPointToRay(screen_position);
            RaycastHit raycast_hit;
            if (Physics.Raycast(ray, out raycast_hit, RAY_CAST_DISTANCE, layer_mask))
            {
                return raycast_hit.collider.gameObject;
            }
        }
        return null;
    }

	/// <summary>
	/// localPosition returns a Vector3 copy, so one axis is changed by reading the value, modifying
	/// it and assigning it back.
	/// </summary>
	public static void SetLocalPosX(this Transform transform, float x)
	{
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void SetLocalPosY(this Transform transform, float y)
	{
		Vector3 position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}

	public static void SetLocalPosZ(this Transform transform, float z)
	{
		Vector3 position = transform.localPosition;
		position.z = z;
		transform.localPosition = position;
	}

	public static void SetLocalZ(this Transform transform, float z)
	{
		SetLocalPosZ(transform, z);
	}

	/// <summary>
	/// Unlike the methods above, this sets the world-space position.
	/// </summary>
	public static void SetPosY(this Transform transform, float y)
	{
		Vector3 position = transform.position;
		position.y = y;
		transform.position = position;
	}

	public static void reset_locals(this Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}
	
	public static void set_locals(this GameObject copy_to, GameObject copy_from)
	{
		set_locals(copy_to.transform, copy_from.transform);
	}
	
	public static void set_locals(this GameObject copy_to, Transform copy_from)
	{
		set_locals(copy_to.transform, copy_from);
	}
	
	public static void set_locals(this Transform copy_to, GameObject copy_from)
	{
		set_locals(copy_to, copy_from.transform);
	}
	
	/// <summary>
	/// Copies local values only, so the world result still depends on each transform's own parent.
	/// </summary>
	public static void set_locals(this Transform copy_to, Transform copy_from)
	{
		copy_to.localPosition = copy_from.localPosition;
		copy_to.localRotation = copy_from.localRotation;
		copy_to.localScale = copy_from.localScale;
	}
	
	/// <summary>
	/// Prefixes the loaded level name to the slash-separated parent path. Example: level "Main",
	/// object Player under Root gives "Main" + "/Root" + "/Player", that is "Main/Root/Player".
	/// </summary>
	public static string get_game_object_hierarchy(Transform transform)
	{
		if (transform == null)
		{
			return string.Empty;
		}
		
		string current_level_name = Application.loadedLevelName;
		string obj = string.Empty;
		
		obj += get_game_object_scene_hierarchy(transform.parent);
		
		return current_level_name + obj + "/" + transform.name;
	}
	
	public static string get_game_object_scene_hierarchy(Transform transform)
	{
		if (transform == null)
		{
			return string.Empty;
		}
		
		string obj = string.Empty;
		
		obj += get_game_object_scene_hierarchy(transform.parent);
		
		return obj + "/" + transform.name;
	}

    /// <summary>
    /// A chance of 0 or less always fails and 1 or more always passes without drawing a random
    /// value. Otherwise it passes when RandomHelper.random_percent returns less than chance; for
    /// example chance 0.25 passes for values below 0.25.
    /// </summary>
    public static bool chance_check(float chance, string system_identifier = "")
    {
        return chance > 0 && (chance >= 1 || (RandomHelper.random_percent(system_identifier) - chance < 0));
    }
    
#endregion
    
    /// <summary>
    /// Checks source's children but not source itself. When recursive is set, the search is
    /// depth-first, so a match deep under an earlier sibling is returned before a later direct
    /// child with the same name.
    /// </summary>
    public static Transform find_transform_in_children(this Transform source, string name, bool recursive = false)
    {
        foreach (Transform child in source)
        {
            if (child.name == name)
            {
                return child;
            }

            if (recursive)
            {
                Transform result = find_transform_in_children(child, name, recursive);
                if (result != null)
                {
                    return result;
                }
            }
        }
        return null;
    }

	#region Coroutines

	public static void start_coroutine(this MonoBehaviour script, IEnumerator routine, bool stop_all_first)
	{
		if (stop_all_first)
		{
			// Stops only the coroutines started on this script, before the new one starts.
			script.StopAllCoroutines();
		}
		script.StartCoroutine(routine);
	} 

    /// <summary>
    /// Adds a new child GameObject to this MonoBehaviour transform with the specified name and component.
    /// </summary>
    /// <returns>the component</returns>
    public static T add_child<T>(this MonoBehaviour parent, string child_name) where T : Component
    {
        GameObject child = new GameObject(child_name);
        child.transform.parent = parent.transform;
        child.transform.reset_locals();

        // Every GameObject already has a Transform and a second one cannot be added, so that case
        // returns the existing one.
        if (typeof(T) == typeof(Transform))
        {
            return child.transform as T;
        }
        return child.AddComponent<T>();
    }

    /// <summary>
    /// Instantiate copies the whole GameObject. With in_place the copy is put under the same parent
    /// with the same locals; otherwise it stays unparented at the world pose Instantiate gives it.
    /// Returns null if the copy fails.
    /// </summary>
    public static T clone<T>(this T comp, bool in_place = true) where T : Component
    {
        GameObject ans = GameObject.Instantiate(comp.gameObject) as GameObject;
        if (ans == null)
        {
            return default(T);
        }
        if (in_place)
        {
            ans.transform.parent = comp.transform.parent;
            ans.transform.localPosition = comp.transform.localPosition;
            ans.transform.localRotation = comp.transform.localRotation;
            ans.transform.localScale = comp.transform.localScale;
        }
        return ans.GetComponent<T>();
    }

	public static void wait_to_call(this MonoBehaviour script, Action action, float delay = 0.0f, bool end_of_frame = false)
    {
        // StartCoroutine cannot run on an inactive object, so the call is dropped and the action
        // never runs.
        if (!script.gameObject.activeInHierarchy)
        {
            return;
        }
        script.StartCoroutine(wait_routine(action, delay, end_of_frame));
    }

	// The delay runs in real time: tutorials call it while the game is paused (timeScale 0).
	public static Coroutine ExecuteAfterDelay_Extend(this MonoBehaviour script, float delay, Action action)
	{
		// The end time is fixed at the moment of the call, and realtimeSinceStartup ignores
		// Time.timeScale.
		float end_time = Time.realtimeSinceStartup + delay;
		return script.StartCoroutine(wait_until_routine(action, () => Time.realtimeSinceStartup >= end_time));
	}

	public static Coroutine ExecuteAfterFrames_Extend(this MonoBehaviour script, int frame_count, Action action)
	{
		// Unity runs a coroutine up to its first yield immediately, so with frame_count 0 the
		// action runs inside this call.
		return script.StartCoroutine(wait_frames_routine(action, frame_count));
	}

	public static Coroutine ExecuteUponCondition_Extend(this MonoBehaviour script, Func<bool> condition, Action action)
	{
		return script.StartCoroutine(wait_until_routine(action, condition));
	}

	private static IEnumerator wait_frames_routine(Action action, int frame_count)
	{
		for (int i = 0; i < frame_count; i++)
		{
			yield return null;
		}

		if (action != null)
		{
			action();
		}
	}

	/// <summary>
	/// A positive delay uses WaitForSeconds, which is scaled time and does not elapse while
	/// timeScale is 0, optionally followed by end of frame. With delay 0 and no end_of_frame the
	/// action still waits one frame.
	/// </summary>
	private static IEnumerator wait_routine(Action action, float delay, bool end_of_frame)
    {
		if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
			
			if (end_of_frame)
			{
				yield return WAIT_FOR_END_OF_FRAME;
			}
        }
        else if (end_of_frame)
        {
            yield return WAIT_FOR_END_OF_FRAME;
        }
        else
		{
			yield return null;
		}
		
		if (action != null)
		{
			action();
		}
    }

    /// <summary>
    /// WaitUntil checks the condition once per frame; the action runs once, after the first frame
    /// on which it returns true.
    /// </summary>
    private static IEnumerator wait_until_routine(Action action, Func<bool> condition)
    {
        yield return new WaitUntil(condition);

        if (action != null)
        {
            action();
        }
    }

    private static IEnumerator wait_while_routine(Action action, Func<bool> condition)
    {
        yield return new WaitWhile(condition);

        if (action != null)
        {
            action();
        }
    }

	#endregion

    /// <summary>
    /// Returns whether value relates to target as search_type says; for example compare(3, 5,
    /// CompareType.LessThan) is true.
    /// </summary>
    public static bool compare(int value, int target, CompareType search_type)
    {
        switch(search_type)
        {
            case CompareType.Equal:
                if (value != target) return false;
                break;
            case CompareType.GreaterThan:
                if (value <= target) return false;
                break;
            case CompareType.GreaterThanOrEqual:
                if (value < target) return false;
                break;
            case CompareType.LessThan:
                if (value >= target) return false;
                break;
            case CompareType.LessThanOrEqual:
                if (value > target) return false;
                break;
            default:
                return false; // unmatched SearchTypes will always return false
        }
        return true;
    }

	/// <summary>
	/// Moves target's local position from start to end over duration seconds of scaled frame time.
	/// t advances by deltaTime/duration per frame, so a 0.5 second move at 60 fps takes about 30
	/// frames. A non-positive duration leaves target untouched.
	/// </summary>
	public static IEnumerator lerp_position_coroutine(Transform target, Vector3 start_position, Vector3 end_position, float duration)
	{
		if (target == null || duration <= 0)
		{
			yield break;
		}

		float time = 0.0f;
		float t = 0.0f;

		while (t < 1.0f)
		{
            // While the world is paused neither the position nor the elapsed time advances, but
            // the coroutine keeps yielding until it resumes.
            if (!IsWorldPaused)
            {
                if (target == null || !target.gameObject.activeInHierarchy)
                {
                    // Stopping here leaves target wherever it last moved, without snapping to
                    // end_position.
                    yield break;
                }

                target.localPosition = Vector3.Lerp(start_position, end_position, t);

                time += Time.deltaTime;
                t = time / duration;
            }
			yield return WAIT_FOR_END_OF_FRAME;
		}

		// The last Lerp ran with t below 1, so this snaps the position exactly to end_position.
		if (target != null)
		{
			target.localPosition = end_position;
		}
	}





    /// <summary>
    /// True only for a non-null behaviour that is enabled on a GameObject active in the hierarchy.
    /// </summary>
    public static bool is_active(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool is_active(GameObject go)
    {
        return (go != null && go.activeInHierarchy);
    }
}
