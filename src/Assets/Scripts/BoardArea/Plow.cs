/*
 * Moves a rigidbody pusher back and forth along z between two limits each physics step, raising
 * static events at each end of its travel. Forward decreases z toward m_max_z and Backward
 * increases z toward m_min_z, so with the defaults max_z is the smaller value. Speed comes from a
 * saved multiplier tier, a fixed 1.05 factor and any active speed or mega-push boost, and
 * mega-push can also change the forward limit. disable lets the plow finish its stroke and then
 * pauses it once it is fully retracted.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Plow : MonoBehaviour
{
	public enum PlowState
	{
		Backward,
		Forward
	}

	private const float SPEED_MULTIPLIER = 1.05f;

	[SerializeField]
	private GameObject speedDozerEffect;

	[SerializeField]
	private float m_speed = 0.55f;

	[SerializeField]
	private float m_max_z = 0.43f;

	/// <summary>
	/// With the defaults, min_z (1.48) is greater than max_z (0.43). Forward travel moves toward
	/// the smaller value.
	/// </summary>
	[SerializeField]
	private float m_min_z = 1.48f;

	private Transform m_cached_transform;

	private Rigidbody m_cached_rigidbody;

	private PlowState m_current_state;

	private float m_current_speed;

	/// <summary>
	/// Reused each step. Only z changes, so x and y stay where they were at Awake.
	/// </summary>
	private Vector3 m_new_position = Vector3.zero;

	public bool Paused
	{
		get;
		set;
	}

	public bool Disabled
	{
		get;
		private set;
	}

	public Vector3 PlowCenterBottomWorldPosition => m_cached_transform.position;

	public float CurrentZ => m_cached_transform.position.z;

	public float MaxZ => m_max_z;

	public float MinZ => m_min_z;

	public PlowState CurrentState => m_current_state;

	/// <summary>
	/// One full round trip is twice the stroke divided by speed. With defaults, 2 × 1.05 / (0.55 ×
	/// 1.05) ≈ 3.64 s. Boosts are not included.
	/// </summary>
	public float CycleTime => 2f * Mathf.Abs(m_max_z - m_min_z) / (m_current_speed * 1.05f);

	public static event Action<Plow> on_plow_fully_extended_event;

	public static event Action<Plow> on_plow_fully_retracted_event;

	private void Awake()
	{
		m_cached_rigidbody = GetComponent<Rigidbody>();
		m_cached_transform = base.transform;
		m_new_position = m_cached_transform.position;
		// The speed tier is read from save data before the first physics step.
		ModifySpeed(SavedDataManager.playerCoreData.currentPusherSpeedMultiplier);
		Paused = false;
	}

	public void Initialize()
	{
	}

	private void FixedUpdate()
	{
		if (!Paused)
		{
			InstantBoostSpeedDozer instantBoostSpeedDozer = (InstantBoostSpeedDozer)BoostManager.get_boost(BoostType.InstantBoostSpeedDozer);
			float speed = m_current_speed * 1.05f * ((!(instantBoostSpeedDozer == null)) ? instantBoostSpeedDozer.ActiveFactorPlowSpeed : 1f);
			InstantBoostMegaPushWithCoinWave instantBoostMegaPushWithCoinWave = (InstantBoostMegaPushWithCoinWave)BoostManager.get_boost(BoostType.InstantBoostMegaPushWithCoinWave);
			float max_z;
			// While mega-push is active, it multiplies speed and replaces the forward limit.
			if (instantBoostMegaPushWithCoinWave != null && instantBoostMegaPushWithCoinWave.CurrentMegaPushState == InstantBoostMegaPushWithCoinWave.MegaPushState.Active)
			{
				speed *= instantBoostMegaPushWithCoinWave.PlowSpeedMultiplier;
				max_z = instantBoostMegaPushWithCoinWave.PlowMaxZ;
			}
			else
			{
				max_z = m_max_z;
			}
			// In FixedUpdate, Time.deltaTime returns the fixed timestep. Forward subtracts from z
			// and Backward adds to it.
			m_new_position.z = m_cached_transform.position.z + Time.deltaTime * speed * ((m_current_state != PlowState.Forward) ? 1f : (-1f));
			m_cached_rigidbody.MovePosition(m_new_position);
			if (m_current_state == PlowState.Forward)
			{
				if (m_cached_transform.position.z <= max_z)
				{
					m_current_state = PlowState.Backward;
					if (Plow.on_plow_fully_extended_event != null)
					{
						Plow.on_plow_fully_extended_event(this);
					}
				}
			}
			else if (m_cached_transform.position.z >= m_min_z)
			{
				m_current_state = PlowState.Forward;
				if (Plow.on_plow_fully_retracted_event != null)
				{
					Plow.on_plow_fully_retracted_event(this);
				}
				// A disabled plow stops only here, at full retraction, so it always parks at the
				// back.
				if (Disabled)
				{
					Paused = true;
				}
			}
		}
	}

	public void disable()
	{
		Disabled = true;
	}

	public void enable()
	{
		Disabled = false;
		// Unpauses immediately, even if the plow had parked after disable.
		Paused = false;
	}

	public void ModifySpeed(int multiplier)
	{
		float bonus = 0f;
		// Tier 1 adds 29% and tier 2 adds 57%, so tier 1 gives 0.55 × 1.29 ≈ 0.71. Any other value
		// adds nothing.
		switch (multiplier)
		{
		case 0:
			bonus = 0f;
			break;
		case 1:
			bonus = 0.29f;
			break;
		case 2:
			bonus = 0.57f;
			break;
		}
		m_current_speed = m_speed + m_speed * bonus;
	}

	public void SetSpeedDozerEffectState(bool show)
	{
		speedDozerEffect.SetActive(show);
	}
}
