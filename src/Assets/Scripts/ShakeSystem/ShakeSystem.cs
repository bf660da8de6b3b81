/*
 * Keeps a shake meter of points, turns it into a shake level, and spends it to push the coins and
 * prizes on the field and jolt the camera. Points come in through add_shake_points and are clamped
 * to 0..MAX_SHAKE_POINTS. Every change passes through update_shake_level, which keeps
 * CurrentShakeLevel and m_shake_level_int in step and raises the level event. A shake request from
 * the button or the accelerometer goes through try_consume_shake_meter, which checks its gates,
 * deducts the cost of the current level and calls apply_shake. Points are read from the saved
 * player data on initialization and written back whenever the app is about to save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SGF;

public class ShakeSystem : Module<ShakeSystem>
{
	public enum ShakePointsTransactionType
	{
		GutterCoin,
		GutterPrize,
		Debug,
		ShakeButtonPress,
		ShakeDevice,
	};
	public enum ShakeLevel
	{
		None,
		Small,		
		Medium,		
		Large,		
	};

	/// <summary>
	/// Integer copy of CurrentShakeLevel, kept in sync by its setter; it indexes m_shake_costs when
	/// a shake is paid for.
	/// </summary>
	protected int m_shake_level_int = 0;

	[SerializeField]
	private int m_max_non_flat_coins = 3;
	
	[SerializeField]
	private float m_flat_coin_multiplier = 1.5f;
	
	[SerializeField]
	private float m_shake_multiplier_small = 1.5f;
	[SerializeField]
	private float m_shake_multiplier_medium = 2.5f;
	[SerializeField]
	private float m_shake_multiplier_large = 4.2f;
	
	[SerializeField]
	private float m_shake_multiplier_performance_1 = 0.8f;
	[SerializeField]
	private float m_shake_multiplier_performance_2 = 0.9f;
	[SerializeField]
	private float m_shake_multiplier_performance_4_plus = 1.2f;
	[SerializeField]
	private float m_shake_multiplier_increment_performance_4_plus = 0.1f;

	[SerializeField]
	private float m_flat_coin_ty_threshold = 0.09f;
	[SerializeField]
	private float m_falling_coin_ty_threshold = 0.4f;
	[SerializeField]
	private float m_leaning_coin_ty_threshold = 0.13f;
	[SerializeField]
	private Camera m_camera_to_shake = null;
	[SerializeField]
	private float m_shake_front_edge_tz_threshold = -1.6f;
	
	[SerializeField]
	private Vector3 m_shake_force_front_edge = new Vector3(7.0f, 7.0f, -16.0f);
	[SerializeField]
	private Vector3 m_shake_force_flat_coin = new Vector3(6.0f, 9.0f, -12.0f);
	[SerializeField]
	private Vector3 m_shake_force_leaning_coin = new Vector3(5, 6.0f, -14.0f);
	[SerializeField]
	private Vector3 m_shake_force_other = new Vector3(5f, 3f, -16.0f);
	
	[SerializeField]
	private Vector3 m_shake_torque = new Vector3(100.0f, 100.0f, 100.0f);
	
	/// <summary>
	/// Point thresholds per ShakeLevel index: 325 points gives Small, 645 gives Medium and 955
	/// gives Large. Paying for a shake at a level subtracts that level's entry, so the array needs
	/// four entries in rising order.
	/// </summary>
	[SerializeField]
	private int[] m_shake_costs = new int[] { 0, 325, 645, 955 };
	/// <summary>
	/// Upper clamp for the meter; 960 is above the Large threshold, so a full meter is always
	/// Large.
	/// </summary>
	public const int MAX_SHAKE_POINTS = 960;

	[SerializeField]
	private AudioSource shakeAudioSource;

	private Vector3 m_starting_camera_rotation = Vector3.zero;

	public static  event System.Action<float, ShakeSystem.ShakePointsTransactionType> on_shake_points_changed_event;
	public static event System.Action<int> on_shake_level_changed_event;

	private static TimedBoostMultiplier s_timed_boost_multiplier_shake_points = null;
	
	public static event System.Action<ShakeSystem.ShakeLevel> on_shake_applied_event;

	private Transform m_camera_transform = null;

	public bool IsShaking{ get; private set; }
	public bool ShakeViaAccelerometerEnabled{ get; set; }
	public bool ShakeEnabled{ get; set; }

	private static TimedBoostMultiplier TimedBoostMultiplierShakePoints
	{
		get
		{
			// The boost is fetched once and cached; if the lookup yields null, the cache stays
			// null and the lookup is retried on the next read.
			if (s_timed_boost_multiplier_shake_points == null)
			{
				s_timed_boost_multiplier_shake_points = BoostManager.get_timed_boost(BoostType.TimedBoostMultiplierShakePoints) as TimedBoostMultiplier;
			}

			return s_timed_boost_multiplier_shake_points;
		}
	}

	public ShakeSystem.ShakeLevel CurrentShakeLevel
	{
		get
		{
			return m_current_shake_level;
		}
		protected set
		{
			// The enum and its integer copy are both written here, so the level should only change
			// through this setter.
			m_shake_level_int = (int)value;
			m_current_shake_level = value;
		}
	}

	public int CurrentShakePoints
	{
		get
		{
			return m_current_shake_points;
		}
		private set
		{
			m_current_shake_points = value;
		}
	}

	protected int m_current_shake_points;

	private bool HasEnoughPointsToShake
	{
		get
		{
			// True from Small upward, which with the default costs means 325 points or more.
			return (int)CurrentShakeLevel >= 1;
		}
	}

	private ShakeLevel m_current_shake_level;

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize ();
		
		s_timed_boost_multiplier_shake_points = BoostManager.get_timed_boost (BoostType.TimedBoostMultiplierShakePoints) as TimedBoostMultiplier;

		ShakeViaAccelerometerEnabled = true;
		ShakeEnabled = true;
		// The camera must be assigned in the inspector. Its rotation at this point is the rest
		// pose that camera_shake_coroutine restores after each pass.
		m_camera_transform = m_camera_to_shake.transform;
		m_starting_camera_rotation = m_camera_transform.eulerAngles;
		load ();
		
		// Points are persisted when the app's save event fires, not on every change.
		AppMain.on_before_save_event += on_before_save_listener;
	}

	private void load()
	{
		CurrentShakePoints = SavedDataManager.playerCoreData.shakePoints ;
		// Derives the level from the loaded points; the level event fires if the result differs
		// from the level held before loading.
		update_shake_level (CurrentShakePoints);
	}

	private void save()
	{
		SavedDataManager.playerCoreData.shakePoints = CurrentShakePoints;
	}

	private void check_accelerometer_for_shake()
	{
		if (!ShakeViaAccelerometerEnabled)
		{
			return;
		}
		
		if (!HasEnoughPointsToShake)
		{
			return;
		}
		
		if (GUIPage.CurrentPage is MainPage) 
		{
			return;
		}

		// Comparing sqrMagnitude avoids a square root; 5 corresponds to an acceleration magnitude
		// of about 2.24.
		if (Input.acceleration.sqrMagnitude > 5f)		// Shake threshold determined by trial and error
		{
			try_consume_shake_meter (ShakePointsTransactionType.ShakeDevice);
		}
	}

	public void shake_points_button_pressed_receiver ()
	{
		try_consume_shake_meter (ShakePointsTransactionType.ShakeButtonPress);
	}

	// Returns false if the amount is zero
	public  bool add_shake_points(int amount,ShakePointsTransactionType transaction_type)
	{
		// A zero amount leaves the meter untouched and raises no event.
		if (amount == 0)
		{
			return false;
		}

		// The active factor of the timed shake-points boost scales every non-zero amount,
		// including the negative cost passed in by try_consume_shake_meter. The product is rounded
		// to whole points.
		int amount_to_add = (int)Mathf.Round (amount * TimedBoostMultiplierShakePoints.ActiveFactor);
		// Example: 900 points plus 100 at factor 1 gives 1000, which is clamped to 960. The level
		// is then recomputed and listeners receive 960/960 = 1.0.
		CurrentShakePoints = Mathf.Clamp (CurrentShakePoints + amount_to_add, 0, MAX_SHAKE_POINTS);
		update_shake_level (CurrentShakePoints);

		float shake_meter_percentage = CurrentShakePoints / (float)MAX_SHAKE_POINTS;
		
		if (on_shake_points_changed_event != null)
		{
			on_shake_points_changed_event(shake_meter_percentage, transaction_type);
		}
		
		return true;
	}
	
	// subclass can override this to add its own shake logic as long as it returns to this method to finalize
	protected virtual bool try_consume_shake_meter (ShakePointsTransactionType shake_type)
	{		
		// Each gate returns false without spending points: shaking switched off, no current
		// machine, a machine without a shake meter, too few points (a toast is shown), or an
		// earthquake in progress.
		if (!ShakeEnabled)
		{
			return false;
			}
		
		if (!MachineManager.HasCurrentMachine)  
		{
			return false; 
		}

		if (!MachineManager.CurrentMachine.HasShakeMeter)
		{
			return false;
		}

		if (!HasEnoughPointsToShake)
		{
			MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("9");
			return false;
		}
		
		if (MSingletonMonoBehaviour<EarthquakeSystem>.Instance.IsEarthquakeInProgress)
		{
			return false; 
		}

		// The level is captured before paying because the deduction recomputes CurrentShakeLevel.
		// For example, 700 points is Medium; paying 645 leaves 55 and drops the level to None, but
		// the shake still runs at Medium.
		ShakeSystem.ShakeLevel calculated_shake_level = CurrentShakeLevel;
		DebugerExtension.Log(this,"ShakeSystem||CurrentShakeLevel:"+CurrentShakeLevel+" m_shake_level_int:"+m_shake_level_int);
		try
		{
			// add_shake_points returns false only for a zero amount, which here means the cost
			// entry for the level was 0. That case is logged, and the shake is still applied.
			if (!add_shake_points(-m_shake_costs[m_shake_level_int],shake_type))
			{
				Platform.FlurryLogError("Error","ShakePointsCalculate","m_shake_level_int："+ m_shake_level_int+" m_shake_costs[m_shake_level_int]:"+m_shake_costs[m_shake_level_int]+" CurrentShakeLevel:"+CurrentShakeLevel);
			}
			apply_shake (calculated_shake_level);
		}
		catch (System.Exception e) 
		{
			// Any exception from paying or shaking is logged; the method then carries on, may
			// schedule the tutorial, and returns true.
			DebugerExtension.Log(this,e.ToString()+":m_shake_level_int:"+m_shake_level_int);
			Platform.FlurryLogError("Error","ShakeSystem",e.ToString()+":m_shake_level_int:"+m_shake_level_int);
		}
		
		// The shake tutorial is queued 0.7 seconds after a request gets past the gates, as long as
		// the tutorial manager has not recorded it as shown.
		if ( !MSingletonMonoBehaviour<TutorialManager>.Instance.get_has_been_shown(TutorialManager.ShakeSystemTutorial) )
		{
			GameHelperCD.wait_to_call( this, ShowShakeSystemTutorial, 0.7f, false );
		}
		
		return true;
	}

	private void ShowShakeSystemTutorial()
	{
		MSingletonMonoBehaviour<TutorialManager>.Instance.show_tutorial( TutorialManager.ShakeSystemTutorial );
	}

	public virtual void apply_shake(ShakeLevel shake_level)
	{
		// Any level outside Small..Large, including None, is turned into Small here, so the None
		// case in the switch below does not return early for calls through this method.
		if (shake_level > ShakeLevel.None && shake_level <= ShakeLevel.Large)
		{
		}
		else
		{
			shake_level = ShakeLevel.Small;
		}

		// The sound starts only when effects are on and it is not already playing, so overlapping
		// shakes do not restart it.
		if (SavedDataManager.playerSave.sfxON && shakeAudioSource.isPlaying == false)
		{
			shakeAudioSource.CDPlay ();
		}

		switch (shake_level)
		{
		case ShakeLevel.None:
			return;
		case ShakeLevel.Small:
		{
			if (AppMain.Instance.turnOnStatistic)
			{
				PerformanceTracker.Instance.shakeSmallCount++;
			}
		}
			break;
		case ShakeLevel.Medium:
		{
			if (AppMain.Instance.turnOnStatistic)
				PerformanceTracker.Instance.shakeMidCount++;
		}
			break;
		case ShakeLevel.Large:
		{
			if (AppMain.Instance.turnOnStatistic)
				PerformanceTracker.Instance.shakeLargeCount++;
		}
			break;
		}

		// Counts coins lying below the flat height threshold. It walks the coin list from index 0
		// through get_next_item until that returns null, and apply_shake_forces uses the count to
		// tell how many raised coins remain.
		int num_flat_coins = 0;
		ItemCollectable coin = ItemStorage.Instance.get_item_by_index(0, ItemStorage.CoinCollectableName);
		while (coin != null)
		{
			if (coin.transform.position.y < m_flat_coin_ty_threshold)
			{
				++num_flat_coins;
			}
			coin = ItemStorage.Instance.get_next_item(coin, ItemStorage.CoinCollectableName);
		}
	
		foreach (ItemCollectable current_item in ItemStorage.Instance.CollectablesOnField)
		{
			// Null entries and items whose IsAffectedByShake is false are skipped.
			if (current_item == null || current_item.IsAffectedByShake == false)
			{
				continue;
			}

			apply_shake_forces(current_item.gameObject, num_flat_coins, shake_level);
		}

		// Forces are applied at once, while the camera motion plays out over the following frames.
		StartCoroutine(camera_shake_coroutine(shake_level));

		if (on_shake_applied_event != null)
		{
			on_shake_applied_event(shake_level);
		}

		MachineManager.CurrentMachine.pause (false); 
		MachineManager.CurrentMachine.pause();
	}

	private IEnumerator camera_shake_coroutine(ShakeSystem.ShakeLevel shake_level)
	{
		IsShaking = true;

		for (int i = 0; i < 2; ++i)
		{
			// Amplitudes grow with the level: Small (1) gives 0.4 and 0.6 degrees, Medium (2)
			// gives 0.6 and 0.9, and Large (3) gives 0.8 and 1.2.
			float small_movement = 0.2f + ((int)shake_level * 0.2f);
			float large_movement = 0.3f + ((int)shake_level * 0.3f);

			m_camera_transform.Rotate(small_movement, small_movement, 0);
			yield return new WaitForEndOfFrame();

			m_camera_transform.Rotate(-large_movement, 0, 0);
			yield return new WaitForEndOfFrame();
				
			m_camera_transform.Rotate(large_movement, -large_movement, 0);
			yield return new WaitForEndOfFrame();
				
			m_camera_transform.Rotate(-large_movement, 0, 0);
			yield return new WaitForEndOfFrame();
				
			// Medium adds one extra frame and Large adds two, so one pass lasts 4, 5 or 6 frames
			// and the whole shake lasts twice that.
			if (shake_level >= ShakeLevel.Medium)
			{
				m_camera_transform.Rotate(-small_movement, -small_movement, 0);
				yield return new WaitForEndOfFrame();
			}

			if (shake_level == ShakeLevel.Large)
			{
				m_camera_transform.Rotate(small_movement, small_movement, 0);
				yield return new WaitForEndOfFrame();
			}

			// Each pass ends by restoring the stored rest rotation, so the relative Rotate steps
			// do not build up across passes or shakes.
			m_camera_transform.eulerAngles = m_starting_camera_rotation;
		}

		IsShaking = false;
	}

	protected void apply_shake_forces(GameObject obj_to_shake, int num_flat_coins, ShakeSystem.ShakeLevel shake_level)
	{
		if (obj_to_shake == null)
		{
			return;
		}
		
		Badge badge = obj_to_shake.GetComponent<Badge>();
		bool is_badge = badge != null;
		
		// Objects carrying IsNew are shaken only if they are also coins; other new items are left
		// alone.
		IsNew is_new = obj_to_shake.GetComponent<IsNew>();
		if (is_new != null)
		{
			Coin coin = obj_to_shake.GetComponent<Coin>();
			if (coin == null) 
			{
				return;
			}
		}

		Transform transform = obj_to_shake.transform;		
		Rigidbody obj_to_shake_rigidbody = obj_to_shake.GetComponent<Rigidbody>();
		
		// For a Large shake this starts at 4.2. It is multiplied by 1.5 if the extra multiplier
		// below applies, and then by the ShakePower upgrade.
		float shake_level_force_multiplier = calc_shake_level_force_multiplier(shake_level);
		// When fewer than m_max_non_flat_coins (3) coins on the board sit above the flat
		// threshold, every object whose height is not zero gets the 1.5 multiplier.
		if (ItemStorage.Instance.NumCoinsOnBoard - num_flat_coins < m_max_non_flat_coins)
		{
			// Coin is not flat on the board
			if (!MathHelper.is_zero(transform.position.y))
			{
				shake_level_force_multiplier *= m_flat_coin_multiplier;
			}
		}

		// Upgrade values below 1 are raised to 1, so the upgrade can only strengthen a shake.
		shake_level_force_multiplier *= Mathf.Max(1, Progression.Instance.GetUpgradePropertyByType(UpgradeType.ShakePower));
		// Non-badge objects higher than 0.4 get no force; badges are pushed at any height.
		if (!is_badge)
		{
			// If coin ain't flat on the board, and ain't falling, no apply shake forces
			if (transform.position.y > m_falling_coin_ty_threshold)
			{
				return;
			}
		}

		
		// Add force
		if (transform.position.z < m_shake_front_edge_tz_threshold)
		{
			// Zones are tested in order, so an object past the front edge (z below -1.6) takes the
			// front-edge force even when it lies flat. In each force, x is random within ±x, y is
			// fixed and only z is scaled. For example, a flat coin in a Large shake with the 1.5
			// multiplier gets z = -12 × 6.3 = -75.6.
			obj_to_shake_rigidbody.AddForce(Random.Range(-m_shake_force_front_edge.x, m_shake_force_front_edge.x), m_shake_force_front_edge.y, m_shake_force_front_edge.z * shake_level_force_multiplier);
		}
		else if (transform.position.y < m_flat_coin_ty_threshold)
		{
			obj_to_shake_rigidbody.AddForce(Random.Range(-m_shake_force_flat_coin.x, m_shake_force_flat_coin.x), m_shake_force_flat_coin.y, m_shake_force_flat_coin.z * shake_level_force_multiplier);
		}
		else if (transform.position.y < m_leaning_coin_ty_threshold)
		{
			obj_to_shake_rigidbody.AddForce(Random.Range(-m_shake_force_leaning_coin.x, m_shake_force_leaning_coin.x), m_shake_force_leaning_coin.y, m_shake_force_leaning_coin.z * shake_level_force_multiplier);
		}
		else
		{
			obj_to_shake_rigidbody.AddForce(Random.Range(-m_shake_force_other.x, m_shake_force_other.x), m_shake_force_other.y, m_shake_force_other.z * shake_level_force_multiplier);
		}
		
		// Add torque
		obj_to_shake_rigidbody.AddTorque(Random.Range(-m_shake_torque.x, m_shake_torque.x), Random.Range(-m_shake_torque.y, m_shake_torque.y), Random.Range(-m_shake_torque.z, m_shake_torque.z));
	}

	private float calc_shake_level_force_multiplier(ShakeSystem.ShakeLevel shake_level)
	{
		// Small is the default, so None or any other level not matched below also gets the small
		// multiplier.
		float multiplier_to_return = m_shake_multiplier_small;

		if (shake_level == ShakeLevel.Medium)
		{
			multiplier_to_return = m_shake_multiplier_medium;
		}
		else if (shake_level == ShakeLevel.Large)
		{
			multiplier_to_return = m_shake_multiplier_large;
		}
		
		return multiplier_to_return;
	}
	
	private void update_shake_level( int shake_points)
	{
		ShakeLevel shake_level_before = CurrentShakeLevel;

		// Thresholds come from m_shake_costs indices 1 to 3, so a level is reached exactly when
		// its cost can be paid.
		if (shake_points < m_shake_costs [1])
		{
			CurrentShakeLevel = ShakeLevel.None;
		}
		else if (shake_points < m_shake_costs [2])
		{
			CurrentShakeLevel = ShakeLevel.Small;
		}
		else if (shake_points < m_shake_costs [3])
		{
			CurrentShakeLevel = ShakeLevel.Medium;
		}
		else
		{
			CurrentShakeLevel = ShakeLevel.Large;
		}

		// The event fires only when the level actually changed, and it passes the new level as an
		// int.
		if (on_shake_level_changed_event != null && (int)shake_level_before != m_shake_level_int)
		{
			on_shake_level_changed_event(m_shake_level_int);
		}
	}

	private void on_before_save_listener ()
	{
		save ();
	}

	[ContextMenu("debug add shake points")]
	private void debug_add_shake_points()
	{
		add_shake_points (10000, ShakePointsTransactionType.Debug);
	}

	public float GetShakeMeterPercent()
	{
		// This is the same 0-to-1 fraction that add_shake_points sends with
		// on_shake_points_changed_event.
		return CurrentShakePoints / (float)MAX_SHAKE_POINTS;
	}
}
