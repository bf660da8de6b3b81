/*
 * Collects device touches, plus an optional simulated touch, into a shared list once per
 * LateUpdate. Registered input layers are asked in order and may stop processing. Each touch is
 * then raycast from the highest-depth camera that hits something, and the list is passed to
 * OnTouchResultEvent subscribers. The static accessors create or find the single instance on a
 * persistent GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SGF.Extension;

public class InputManager : MonoBehaviour
{
	private const string INPUT_MANAGER_NAME = "InputManager";
	private const float RAY_CAST_DISTANCE = 100.0f;
	private const int IGNORE_RAYCAST_LAYER = 2;
	
	[SerializeField]
	private bool			m_output_debug_info;

	[SerializeField]
	private int[]			m_layers_to_ignore;
	
	
	private List<IInputLayer>		m_input_layers				= new List<IInputLayer>();
	
	private static InputManager		s_instance;
	private static float			s_time_of_last_touch;
	
	private List<TouchResult>		list;
	



	#region Member Properties

	/// <summary>
	/// The static event forwards to the instance event, so subscribing creates the InputManager if
	/// it does not exist yet.
	/// </summary>
	public static event Action<List<TouchResult>> OnTouchResultEvent
	{
		add
		{
			Instance.on_touch_result_event += value;
		}
		remove
		{
			Instance.on_touch_result_event -= value;
		}
	}
	
	public int IgnoredLayerMask
	{
		get; 
		private set;
	}
	
	/// <summary>
	/// Finds a GameObject named InputManager or creates one, reuses or adds the component, and
	/// keeps it across scene loads.
	/// </summary>
	public static InputManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = GameObject.Find(INPUT_MANAGER_NAME);
				
				if (go == null)
					go	= new GameObject(INPUT_MANAGER_NAME);
				
				s_instance = go.GetComponent<InputManager>();
				
				if (s_instance == null)
					s_instance	= go.AddComponent<InputManager>();
				
				DontDestroyOnLoad(go);
			}

			return s_instance;
		}
	}
	
	/// <summary>
	/// Measured from the last call that had any touch, including a simulated one, even if an input
	/// layer then stopped processing.
	/// </summary>
	public static float TimeSinceLastTouch
	{
		get
		{
			return Time.time - s_time_of_last_touch;
		}
	}

	#endregion
	

	
	
	#region Private Methods
	
	private void Awake ()
	{
		// Layer 2 is always ignored. Each configured layer is masked with 0x1f into the 0–31 range
		// and OR-ed in. Example: layers {8} give 4 | 256 = 260.
		IgnoredLayerMask = 1 << IGNORE_RAYCAST_LAYER;
		
		if (m_layers_to_ignore != null)
		{
			int n = m_layers_to_ignore.Length;
			
			for (int i = 0; i < n; ++i)
				IgnoredLayerMask |= 1 << (m_layers_to_ignore[i] & 0x1f);
		}
		
		// The same list is cleared and refilled on every call, so listeners see new contents on
		// the next frame.
		list = new List<TouchResult>();
	}
	
	private void LateUpdate ()
	{
		process_input();
	}
	
	
	private void process_input (TouchResult simulated_touch = null)
	{
		int touch_count = get_touch_count();
		
		if (touch_count == 0 && simulated_touch == null)
			return;
			
		list.Clear();
		for (int i = 0; i < touch_count; ++i)
		{
			list.Add(new TouchResult()
			{
				TouchIndex = i,
				Phase = get_touch_phase(i),
				ScreenTouchPosition = get_touch_position(i)
			});
		}
		
		if (simulated_touch != null)
		{
			// The simulated touch is indexed after the real ones, so with 2 real touches it gets
			// index 2.
			simulated_touch.TouchIndex = touch_count;
			list.Add(simulated_touch);
		}
		
		// The last-touch time updates before layers can veto, so vetoed touches still count as
		// activity.
		if (list.Count > 0)
			s_time_of_last_touch = Time.time;
			
		// Layers are asked in the order they were added; the first one returning false ends
		// processing with no raycast and no event.
		foreach (var layer in m_input_layers)
		{
			if (layer.should_continue_processing(list) == false)
				return;
		}

		if (on_touch_result_event == null)	
			return;

		foreach (var touch_result in list)
		{
			float current_max_depth = float.MinValue;
			// Keeps the hit from the highest-depth camera. A camera whose depth equals the current
			// best is skipped, so among equal depths the first hit wins. Example: cameras at depth
			// 0 and 1 that both hit leave the depth-1 result whichever order they come in.
			foreach (Camera cam in Camera.allCameras)
			{
				if (cam.depth != current_max_depth && cam.depth > current_max_depth)
				{
					Ray ray = cam.ScreenPointToRay (touch_result.ScreenTouchPosition);
	
					RaycastHit ray_hit;
					// The raycast uses the camera's culling mask minus the ignored layers and
					// reaches at most 100 units.
					if (Physics.Raycast(ray, out ray_hit, RAY_CAST_DISTANCE, cam.cullingMask & ~IgnoredLayerMask))
					{
						current_max_depth = cam.depth;
						
						touch_result.RaycastCamera = cam;
						touch_result.RaycastIntersectionPosition = ray_hit.point;
						touch_result.TouchedObject = ray_hit.collider.gameObject;
					}
				}
			}
		}
		

		// Debug output covers only the first touch in the list.
		if (m_output_debug_info &&
		 	list[0] != null &&
		    list[0].TouchedObject != null)
		{
			Debug.LogWarning ("touch event for " + list[0].TouchedObject.name);
		}
		
		on_touch_result_event(list);
	}
	
	private Vector2 get_touch_position (int touch_index = 0)
	{
		return Input.GetTouch(touch_index).position;
	}
	
	private TouchPhase get_touch_phase (int touch_index = 0)
	{
		return Input.GetTouch(touch_index).phase;
	}
	
	private int get_touch_count ()
	{
		return Input.touchCount;
	}
	
	#endregion
	
	#region Static Methods
	
	public static void add_input_layer (IInputLayer layer)
	{
		// A layer already in the list is not added again, so it is asked once per frame.
		if (Instance.m_input_layers.Contains(layer) == false)
			Instance.m_input_layers.Add(layer);
	}
	
	public static void remove_input_layer (IInputLayer layer)
	{
		Instance.m_input_layers.Remove(layer);
	}
	
	public static bool contains_input_layer (IInputLayer layer)
	{
		return Instance.m_input_layers.Contains(layer);				
	}
	
	/// <summary>
	/// Runs a full processing pass at once with this touch added after any real touches; its
	/// initial index 0 is overwritten there.
	/// </summary>
	public static void simulate_touch (Vector2 position, TouchPhase phase)
	{
		TouchResult touch = new TouchResult();
		touch.ScreenTouchPosition = position;
		touch.Phase = phase;
		touch.TouchIndex = 0;
		
		InputManager.Instance.process_input(touch);
	}
	
	#endregion
	

	private event Action<List<TouchResult>>		on_touch_result_event;
}

public class TouchResult
{
	public TouchResult ()
	{
		reset();
	}

	
	public GameObject TouchedObject
	{
		get; set;
	}
	
	public Vector3 RaycastIntersectionPosition
	{
		get; set;
	}
	
	public Camera RaycastCamera
	{
		get; set;
	}
	
	public Vector2 ScreenTouchPosition
	{
		get; set;
	}
	
	public TouchPhase Phase
	{
		get; set;
	}
	
	public int TouchIndex
	{
		get; set;
	}
	

	
	
	#region Private Methods
	
	/// <summary>
	/// Defaults mark an untouched result: no object or camera, zero positions, Stationary phase and
	/// index -1.
	/// </summary>
	private void reset ()
	{
    	TouchedObject 				= null;
    	RaycastIntersectionPosition = Vector3.zero;
    	RaycastCamera 				= null;
    	ScreenTouchPosition 		= Vector2.zero;
    	Phase 						= TouchPhase.Stationary;
    	TouchIndex 					= -1;
    }
	
	#endregion
}
