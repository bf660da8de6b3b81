/*
 * Hierarchical game clock: each Clock accumulates scaled time and passes every advance down to its
 * children, so pausing or scaling a parent affects its whole subtree. init resets the state and
 * can attach the clock to a parent; shutdown hands its children to its own parent before it
 * detaches. save and load store the time, clamps, scale and pause flag under keys built from the
 * save key base plus a suffix, and both do nothing when that base is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Clock
{
	const string TIME_SAVE_KEY_SUFFIX = "_TIME";
	const string MIN_CLAMP_SAVE_KEY_SUFFIX = "_MIN";
	const string MAX_CLAMP_SAVE_KEY_SUFFIX = "_MAX";
	const string TIME_SCALE_SAVE_KEY_SUFFIX = "_SCALE";
	const string PAUSED_SAVE_KEY_SUFFIX = "_PAUSED";

	public	uint	Ticks		{ get; private set; }
	public	float	TimeInSeconds	{ get; private set; }
	public	float	DeltaTime	{ get; private set; }

	#region Properties

	public	float	DeltaTimeMinClamp	{get; set; }
	public	float	DeltaTimeMaxClamp	{get; set; }

	public	float	TimeScale		{ get; set; }
	public	bool	IsPaused { private get; set; }

	#endregion // Properties

	Clock m_parent;
	List<Clock> m_children;

	bool m_initialized;
	string m_save_key_base = string.Empty;

	/// <summary>
	/// Must run before any other call, because it is the only place m_children is created.
	/// </summary>
	public void init(string save_key_base, Clock parent_clock = null)
	{
		Ticks = 0;
		TimeInSeconds = 0.0f;
		DeltaTime = 0.0f;

		DeltaTimeMinClamp = 0.0f;
		DeltaTimeMaxClamp = 0.0f;

		TimeScale = 1.0f;
		IsPaused = false;

		m_save_key_base = save_key_base;
		m_initialized = true;
		m_children = new List<Clock>(0);

		if (parent_clock != null)
		{
			parent_clock.add_child(this);
		}
	}

	/// <summary>
	/// A root clock (no parent) returns at once and keeps its children.
	/// </summary>
	public void shutdown()
	{
		if (m_parent == null)
		{
			return;
		}

		// A copy is needed because add_child removes each child from this clock's m_children while
		// the loop runs.
		Clock[] children = m_children.ToArray();
		for (int i = 0; i < children.Length; ++i)
		{
			m_parent.add_child(children[i]);
		}

		m_parent.remove_child(this);
		m_children.Clear();
	}

	public void save()
	{
		if (string.IsNullOrEmpty(m_save_key_base) == true)
		{
			return;
		}

		SavedDataManager.playerSave.set_float(m_save_key_base + TIME_SAVE_KEY_SUFFIX, TimeInSeconds);
		SavedDataManager.playerSave.set_float(m_save_key_base + MIN_CLAMP_SAVE_KEY_SUFFIX, DeltaTimeMinClamp);
		SavedDataManager.playerSave.set_float(m_save_key_base + MAX_CLAMP_SAVE_KEY_SUFFIX, DeltaTimeMaxClamp);
		SavedDataManager.playerSave.set_float(m_save_key_base + TIME_SCALE_SAVE_KEY_SUFFIX, TimeScale);
		SavedDataManager.playerSave.set_int(m_save_key_base + PAUSED_SAVE_KEY_SUFFIX, IsPaused == true ? 1 : 0);		
	}

	public void load()
	{
		if (string.IsNullOrEmpty(m_save_key_base) == true)
		{
			return;
		}

		TimeInSeconds = SavedDataManager.playerSave.get_float(m_save_key_base + TIME_SAVE_KEY_SUFFIX, 0.0f);
		DeltaTimeMinClamp = SavedDataManager.playerSave.get_float(m_save_key_base + MIN_CLAMP_SAVE_KEY_SUFFIX, 0.0f);
		// A missing max clamp loads as 1.0, while init sets 0.
		DeltaTimeMaxClamp = SavedDataManager.playerSave.get_float(m_save_key_base + MAX_CLAMP_SAVE_KEY_SUFFIX, 1.0f);
		TimeScale = SavedDataManager.playerSave.get_float(m_save_key_base + TIME_SCALE_SAVE_KEY_SUFFIX, 1.0f);
		IsPaused = SavedDataManager.playerSave.get_int(m_save_key_base + PAUSED_SAVE_KEY_SUFFIX, 0) == 1 ? true : false;
	}

	/// <summary>
	/// A paused clock neither ticks nor propagates, so its children freeze too. Children receive
	/// the already scaled delta, so scales multiply: with a parent at 0.5 and a child at 2, one
	/// real second advances the parent 0.5 s and the child 1 s.
	/// </summary>
	public void advance_time(float delta_seconds)
	{
		if (IsPaused == true)
		{
			return;
		}

		++Ticks;

		delta_seconds *= TimeScale;
		Mathf.Clamp(delta_seconds, DeltaTimeMinClamp, DeltaTimeMaxClamp);
		TimeInSeconds += delta_seconds;

		DeltaTime = delta_seconds;

		for (int i = 0; i < m_children.Count; ++i)
		{
			m_children[i].advance_time(delta_seconds);
		}
	}

	/// <summary>
	/// Ignores null, self and a current child; a child that belongs to another parent is moved
	/// here.
	/// </summary>
	public void add_child(Clock child_clock)
	{
		if (child_clock == null)
		{
			return;
		}
		if (child_clock == this)
		{
			return;
		}
		if (child_clock.m_parent == this)
		{
			return;
		}

		if (child_clock.m_parent != null)
		{
			child_clock.m_parent.remove_child(child_clock);
		}

		child_clock.m_parent = this;
		m_children.Add(child_clock);
	}

	/// <summary>
	/// The child's parent link is cleared even if the child was not in this list.
	/// </summary>
	public void remove_child(Clock child_clock)
	{
		if (child_clock == null)
		{
			return;
		}

		m_children.Remove(child_clock);
		child_clock.m_parent = null;
	}
}
