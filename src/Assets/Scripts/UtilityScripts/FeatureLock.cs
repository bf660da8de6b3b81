/*
 * Marks a GameObject's feature as locked or unlocked and tells listeners when that state changes.
 * A lock starts out locked, and load runs in Awake. Setting IsLocked to a new value stores it,
 * calls save and raises on_feature_lock_change_event, while setting the current value again does
 * nothing. The static helpers look up FeatureLock components on a given object.
 */
using System;
using UnityEngine;
using SGF;

public class FeatureLock : MonoBehaviour
{
	[SerializeField]
	private GameSaveKeys.Ids m_save_key_id = GameSaveKeys.Ids.Undefined;
	[SerializeField]
	private GameSaveKeys.Ids m_legacy_save_key_id_to_migrate = GameSaveKeys.Ids.Undefined;
	[SerializeField]
	private string m_save_key = string.Empty;
public event System.Action<bool> on_feature_lock_change_event;

	public bool IsLocked
	{
		get
		{	
			return m_is_locked;
		}
		set
		{
			if (m_is_locked == value)
			{
				return;
			}

			m_is_locked = value;
			save ();	

			if (on_feature_lock_change_event != null)
			{
				on_feature_lock_change_event( value);
			}	
		}
	}
	
	public bool IsLockedValue
	{
		get
		{	
			return m_is_locked;
		}
	}

	public bool Loaded
	{
		get
		{	
			return m_loaded;
		}
	}

	public void set_is_locked_value(string named_value)
	{
	}

	private bool m_loaded = false;
	private bool m_is_locked = true;

	private void Awake()
	{
		load ();
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (m_save_key_id == GameSaveKeys.Ids.Undefined && string.IsNullOrEmpty(m_save_key))
		{
		}
	}

	public void save ()
	{
	}

	public void load ()
	{
	}

	public static bool is_feature_locked(GameObject game_object)
	{
		if (game_object == null)
		{
			return false;
		}

		// Returns true if any lock on the object is locked; a null object, or one with no locks,
		// counts as unlocked.
		FeatureLock[] components = game_object.GetComponents<FeatureLock> ();
		
		for (int i = 0; i < components.Length; ++i)
		{
			FeatureLock feature_lock = components[i];
			
			if (feature_lock == null)
			{
				continue;
			}
			
			if (feature_lock.IsLocked == false)
			{
				continue;
			}

			return true;
		}

		return false;
	}

	public static FeatureLock get_feature_lock(GameObject game_object)
	{
		if (game_object == null)
		{
			return null;
		}
		
		// When several locks are attached, only the first is returned.
		FeatureLock[] components = game_object.GetComponents<FeatureLock> ();

		if (components.Length > 0)
		{
			return components[0];
		}

		return null;
	}
}
