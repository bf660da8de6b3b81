/*
 * Manages one physics coin and a static pool of coin objects grouped by type. The static spawn
 * method is the entry point. It takes a pooled object or instantiates the prefab through
 * instantiate_coin, picks a box or mesh collider, and records the spawn type and FTUE index. It
 * then runs the OnSpawn activators, registers the coin with ItemStorage and announces coins that
 * are not Basic. Instance coroutines change drag, friction, velocity or particles for a fixed time
 * and then undo the change, while send_coin_to_pool returns an object to the pool. Both pool
 * methods key their stacks by coin type plus an optional "Box" suffix.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class Coin : ItemCollectable, IWeightedObject {
	public enum CoinSpawnType {
		Normal = 0,
		SilverBonus = 1,
		GiftEffect = 2,
		ShowerEffect = 3,
		Reward = 4,
		GiantCoinBonus = 5,
		BurstEffect = 6,
		ShakeCannon = 7,
		Legacy = 8,
		DEBUG = 9,
		FTUE = 10,
		EffectBox = 11,
		ScratchOffReward = 12,
		FullMoonTransform = 13,
		DailyQuestReward = 14,
		SpinWheelReward = 15,
		Seasonal = 16,
		RewardedChest = 17,
	}

	[SerializeField] string m_type = "Gold";

	/// <summary>
	/// Velocity set on coins spawned with doTemporaryDrag: straight down at 1.15 units per second.
	/// </summary>
	private static readonly Vector3 BADGE_ITEM_SPAWN_VELOCITY = new Vector3(0.0f, -1.15f, 0.0f);

	private const int DEFAULT_COST_TO_DROP = 1;
	private const float LOW_END_DEVICE_GOLD_COIN_SCALE = 1.15f;
	private const float SPARKLE_EMISSION_DURATION = 2.0f;
	private const float SPARKLE_PARTICLE_LIFETIME = 2.0f;
	private const float TEMPORARY_INCREASED_DRAG = 15.0f;

	private const float COIN_SHOWER_DRAG_INCREASE = 2.0f;
	private const float COIN_SHOWER_DRAG_INCREASE_BONUS_COIN = 1.0f;
	private const int COIN_SHOWER_EMITTER_NUM_EMISSIONS = 30;
	private const float TEMPORARY_DRAG_INCREASE_DURATION = 1.0f;
	private const float WAIT_SHOWER_PLAY_EMITTER_FX = 1.0f;
	private const float WAIT_SHOWER_DRAG_CHANGE = 0.4f;

	/// <summary>
	/// Position in this array is the legacy index, so "Gold" is 0 and "SilverBurst" is 16;
	/// inserting or reordering entries changes the meaning of every stored index.
	/// </summary>
	private static readonly string[] s_types_by_index = { "Gold", "Blue", "Red", "Teal", "Silver", "Orange", "GameCenter", "XP15", "XP30", "XP50", "XP75", "XP100", "Giant", "XP125", "XP150", "XP200", "SilverBurst" };

	/// <summary>
	/// Static event shared by all coins; spawn raises it for each coin whose GroupId is not
	/// "Basic".
	/// </summary>
	public static event Action<Coin> on_special_coin_spawned_event = null;

	public Transform DisplayObject{ get {return displayObject; } }
	public string CoinType { get { return m_type; } }
	/// <summary>
	/// Exact string comparisons; CoinManager uses the Basic check to decide whether removing a coin
	/// may trigger a replacement special spawn.
	/// </summary>
	public bool IsCategoryBasicCoin { get { return GroupId == "Basic"; } }
	public bool IsCategoryXpCoin { get { return GroupId == "XP"; } }


	[SerializeField] ParticleSystem m_particle_fx = null;
	/// <summary>
	/// Set only by enable_box_collider; the friction helpers do nothing while it is still null.
	/// </summary>
	Collider m_collider = null;

	[SerializeField] private float m_giant_coin_landing_velocity_iphone_tweak = 0.3f;
	[SerializeField] private PhysicMaterial m_coin_landing_decreased_friction_physic_material = null;
	[SerializeField] private Transform displayObject = null;

	[SerializeField]
	[HideInInspector]
	private UnitySerializableDictionary<MachineNames, int> m_machine_cost_to_drop_overrides;

	private Rigidbody m_rigid_body = null;

	/// <summary>
	/// spawn resets this each time a coin is handed out, because pooled objects keep the value from
	/// their previous use.
	/// </summary>
	private bool m_has_landed = false;

	public bool HasLanded
	{
		get { return m_has_landed; }
		set { m_has_landed = value; }
	}

	private Coin.CoinSpawnType m_spawn_type = CoinSpawnType.Normal;

	public int CostToDrop
	{
		get {
			// Example: an upgrade value of 2.0 gives 1 + 2 = 3; the cast truncates, so a value of
			// 1.9 adds only 1.
			int amount = DEFAULT_COST_TO_DROP + (int)Progression.Instance.GetUpgradePropertyByType(UpgradeType.CoinDouble);
			return amount;
		}
	}

	public Coin.CoinSpawnType SpawnType { get { return m_spawn_type; } }
	public override bool DisplayNameOverrideOptionsEnabled { get { return true; } }
	public override bool TextureOverrideOptionsEnabled { get { return true; } }

    public ItemData ItemData { get; private set; }

	public float Weight {
		get { 
			// Loads ItemData lazily, so Weight works even if Initialize has not run yet.
			if (this.ItemData == null) {
				this.ItemData = DataManager.GetItemDataByID (this.DataID);
			}
			return this.ItemData.weight;
		}
	}


	/// <summary>
	/// Caches ItemData and the Rigidbody; the shower, drag and giant-landing coroutines use
	/// m_rigid_body, so they need Initialize to have run first.
	/// </summary>
	public override void Initialize() {
		base.Initialize();
        this.ItemData = DataManager.GetItemDataByID(DataID);
		m_rigid_body = GetComponent<Rigidbody>();
	}

	public void temporarily_decrease_friction(float duration_in_seconds) {
		StartCoroutine(temporarily_decrease_friction_coroutine(duration_in_seconds));
	}



	/// <summary>
	/// Swaps in the low-friction material and, after the wait, restores whatever shared material
	/// the collider had when the coroutine began.
	/// </summary>
	private IEnumerator temporarily_decrease_friction_coroutine( float duration_in_seconds ) {
		if (m_collider == null) {
			yield break;
		}

		PhysicMaterial original_physics_material = m_collider.sharedMaterial;
		set_collider_physic_material(m_coin_landing_decreased_friction_physic_material);

		yield return new WaitForSeconds(duration_in_seconds);

		set_collider_physic_material(original_physics_material);
	}



	public void set_collider_physic_material( PhysicMaterial physic_material ) {
		if (m_collider == null) {
			return;
		}

		// Assigns only when the requested material differs from the collider's current shared
		// material.
		if (m_collider.sharedMaterial != physic_material) {
			m_collider.material = physic_material;
		}
	}

	private void set_spawn_type( Coin.CoinSpawnType spawn_type ) {
		m_spawn_type = spawn_type;
	}

	public void arrive_from_shower(bool bonus_coin = false) {
		StartCoroutine(arrive_from_shower_coroutine(bonus_coin));
	}

	/// <summary>
	/// Drag is added now and subtracted later instead of being saved and restored, so other drag
	/// changes made during the wait are kept; a bonus coin gets 2 + 1 = 3 extra drag.
	/// </summary>
	private IEnumerator arrive_from_shower_coroutine( bool bonus_coin ) {
		m_rigid_body.drag += COIN_SHOWER_DRAG_INCREASE;
		if (bonus_coin) {
			m_rigid_body.drag += COIN_SHOWER_DRAG_INCREASE_BONUS_COIN;
		}
		
		if (m_particle_fx != null) {
            // World simulation space leaves the 30 emitted particles behind as the coin moves; the
            // space switches back to local only 0.4 seconds after the drag is restored.
            m_particle_fx.simulationSpace = ParticleSystemSimulationSpace.World;
			m_particle_fx.Emit(COIN_SHOWER_EMITTER_NUM_EMISSIONS);
		}

		yield return new WaitForSeconds(WAIT_SHOWER_PLAY_EMITTER_FX);

		if (m_particle_fx != null) {
			m_particle_fx.Stop();
		}

		m_rigid_body.drag -= COIN_SHOWER_DRAG_INCREASE;
		if (bonus_coin) {
			m_rigid_body.drag -= COIN_SHOWER_DRAG_INCREASE_BONUS_COIN;
		}

		yield return new WaitForSeconds(WAIT_SHOWER_DRAG_CHANGE);

		if (m_particle_fx != null) {
            m_particle_fx.simulationSpace = ParticleSystemSimulationSpace.Local;
		}
	}

	public void temporarily_increase_drag() {
		StartCoroutine(temporarily_increase_drag_coroutine());
	}

	private IEnumerator temporarily_increase_drag_coroutine() {
		// Unlike the shower coroutine, this sets drag to an absolute 15 and, one second later,
		// writes back the value read here.
		float original_drag = m_rigid_body.drag;
		m_rigid_body.drag = TEMPORARY_INCREASED_DRAG;

		yield return new WaitForSeconds( TEMPORARY_DRAG_INCREASE_DURATION );

		m_rigid_body.drag = original_drag;
	}

	public void sparkle() {
		StartCoroutine(sparkle_coroutine());
	}

	/// <summary>
	/// Plays the effect for two seconds, stops emission, then waits two more seconds for live
	/// particles to fade; the null checks after each wait cover the effect being destroyed in the
	/// meantime.
	/// </summary>
	private IEnumerator sparkle_coroutine() {
		if (m_particle_fx == null) {
			yield break;
		}

		m_particle_fx.Play();

        yield return new WaitForSeconds(SPARKLE_EMISSION_DURATION);

		if (m_particle_fx == null) {
			yield break;
		}

		m_particle_fx.Stop();

		yield return new WaitForSeconds(SPARKLE_PARTICLE_LIFETIME);

		if (m_particle_fx == null) {
			yield break;
		}
	}

	/// <summary>
	/// Linear search by exact string match; any unknown type returns 0, the index of "Gold".
	/// </summary>
	public static int type_to_legacy_index( string type_in ) {
		int num_types = s_types_by_index.Length;
		for (int i = 0; i < num_types; i++) {
			if (type_in == s_types_by_index[i]) {
				return i;
			}
		}

		return 0; // default Gold
	}

	/// <summary>
	/// The index must lie within s_types_by_index (0 to 16); any other value makes the array access
	/// throw.
	/// </summary>
	public static string legacy_index_to_type( int index_in ) {
		return s_types_by_index[index_in];
	}

	public void do_giant_coin_landing_effects() {
		StartCoroutine(do_giant_coin_landing_effects_coroutine());
	}



	/// <summary>
	/// Acts only on iPhone: it waits until the end of the frame, then adds
	/// m_giant_coin_landing_velocity_iphone_tweak (0.3 by default) to the z velocity. On other
	/// platforms it does nothing.
	/// </summary>
	private IEnumerator do_giant_coin_landing_effects_coroutine() {
		if (PlatformsHardware.platform == PlatformHardware.iPhone) {
			yield return new WaitForEndOfFrame();

			Vector3 velocity = m_rigid_body.velocity;
			velocity.z += m_giant_coin_landing_velocity_iphone_tweak;
			m_rigid_body.velocity = velocity;
		}
	}



	/// <summary>
	/// Chooses the collider only once: if m_collider is already set, the call returns unchanged, so
	/// a pooled coin keeps the collider chosen at its first spawn. With enabled true and a
	/// BoxCollider present, the box is enabled and the MeshCollider destroyed; otherwise an
	/// existing MeshCollider is enabled and the BoxCollider destroyed. If neither case applies,
	/// m_collider stays null.
	/// </summary>
	public void enable_box_collider( bool enabled ) {
		BoxCollider box_collider = GetComponent<BoxCollider>();
		MeshCollider mesh_collider = GetComponent<MeshCollider>();

		if (m_collider != null) {
			return;
		}

		if (enabled && box_collider != null) {
			box_collider.enabled = true;

			if (mesh_collider != null) {
				Destroy(mesh_collider);
			}

			m_collider = box_collider;
		} else if (mesh_collider != null) {
			mesh_collider.enabled = true;

			if (box_collider != null) {
				box_collider.enabled = false;
				Destroy(box_collider);
			}

			m_collider = mesh_collider;
		}
	}

	public bool uses_box_collider() {
		BoxCollider box_collider = GetComponent<BoxCollider>();
		return box_collider != null && box_collider.enabled;
	}

	/// <summary>
	/// Holds inactive coin objects keyed by CoinType, with "Box" appended when ItemId is "Box" (for
	/// example "Gold" becomes "GoldBox"); it is static, so it lasts until clear_coin_pool runs.
	/// </summary>
	private static Dictionary<string, Stack<GameObject>> s_coin_pool = new Dictionary<string, Stack<GameObject>>();

	/// <summary>
	/// Destroys every pooled object first, then empties the dictionary.
	/// </summary>
	public static void clear_coin_pool() {
		foreach (KeyValuePair<string, Stack<GameObject>> coin_type in s_coin_pool) {
			Stack<GameObject> coin_stack = coin_type.Value;
			while (coin_stack.Count > 0) {
				Destroy(coin_stack.Pop());
			}
		}
		s_coin_pool.Clear();
	}

	public static void send_coin_to_pool( GameObject coin_object ) {
		Coin coin = coin_object.GetComponent<Coin>();
		string type = coin.CoinType;
		if (coin.ItemId == "Box") {
			type += "Box";
		}

		Stack<GameObject> coin_stack;
		if (!s_coin_pool.ContainsKey(type)) {
			coin_stack = new Stack<GameObject>();
			s_coin_pool.Add(type, coin_stack);
		} else {
			coin_stack = s_coin_pool[type];
		}

		// The object is deactivated before the duplicate check, so sending a coin that is already
		// pooled only keeps it inactive and never pushes it twice.
		coin_object.SetActive(false);

		if (!coin_stack.Contains(coin_object)) {
			coin_stack.Push(coin_object);
		}
	}

	private static GameObject get_pooled_coin(GameObject coin_prefab, Vector3 location, Quaternion rotation) {
		Coin coin = coin_prefab.GetComponent<Coin>();

		if (coin == null) {
			Debug.Log(coin_prefab.name);
		}

		string type = coin.CoinType;
		if (coin.ItemId == "Box") {
			type += "Box";
		}
		if (s_coin_pool.ContainsKey(type)) {
			Stack<GameObject> coin_stack = s_coin_pool[type];
			if (coin_stack != null) {
				GameObject coin_object = null;
				// Skips entries that compare equal to null, such as objects destroyed while they
				// sat in the pool.
				while (coin_object == null && coin_stack.Count > 0) {
					coin_object = coin_stack.Pop();
				}

				if (coin_object != null) {
					Rigidbody coin_rigidbody = coin_object.GetComponent<Rigidbody>();
					// Clears motion left over from the coin's previous use before it is
					// reactivated.
					coin_rigidbody.velocity = Vector3.zero;
					coin_rigidbody.angularVelocity = Vector3.zero;

					// Writes the location and rotation into the local transform values.
					coin_object.gameObject.transform.localRotation = rotation;
					coin_object.gameObject.transform.localPosition = location;

					coin_object.SetActive(true);
					return coin_object;
				}
			}
		}

		return null;
	}

	public static Coin instantiate_coin(GameObject coin_prefab, Vector3 location, Quaternion rotation) {
		if (coin_prefab == null) {
			return null;
		}

		// Tries the pool first; a new instance is created only when no pooled object of this type
		// is available.
		GameObject coin_object = get_pooled_coin(coin_prefab, location, rotation);
		if (coin_object == null) {
			coin_object = Instantiate(coin_prefab, location, rotation) as GameObject;
		}

		if (coin_object == null) {
			return null;
		}

		// Restores the prefab's scale on the object, whether it was reused or newly created.
		coin_object.transform.localScale = coin_prefab.transform.localScale;
		Coin coin_script = coin_object.GetComponent<Coin>();
		if (coin_script == null) {
			Destroy(coin_object);
			return null;
		}
		return coin_script;
	}

	/// <summary>
	/// A null force_box_collider means the collider is chosen at random; ftue_index defaults to -1.
	/// </summary>
	public static Coin spawn(GameObject coin_prefab, Vector3 location, Quaternion rotation, Coin.CoinSpawnType spawn_type = Coin.CoinSpawnType.Normal, bool has_sparkle = false, bool? force_box_collider = null, int ftue_index = -1, bool doTemporaryDrag = false) {
		Coin coin_script = Coin.instantiate_coin(coin_prefab, location, rotation);
		if( coin_script == null ) {
				return null;
			}

		// Counts only coins whose DataID is "1010", and only while statistics are switched on.
		if( AppMain.Instance.turnOnStatistic && coin_script.DataID == "1010" )
		{
			PerformanceTracker.Instance.silverCoinCreateCount++;
		}

		if (force_box_collider != null) {
			coin_script.enable_box_collider(force_box_collider.Value);
		} else {
			// Range(0, 100) on ints yields 0 to 99, and 0 through 20 pass, so about 21 in 100
			// randomly chosen spawns get the box collider.
			coin_script.enable_box_collider(UnityEngine.Random.Range(0, 100) <= 20);
		}
		coin_script.set_spawn_type(spawn_type);
		coin_script.FTUEIndex = ftue_index;
		if (has_sparkle) {
			coin_script.sparkle();
		}

		Active.activate_all_activators(coin_script, Active.TriggerType.OnSpawn);
		coin_script.HasLanded = false;

		// Gives the coin the fixed downward velocity and BadgeManager's temporary rigidbody
		// setting, then plays the machine's level-up effect at the spawn location if a machine is
		// current.
		if (doTemporaryDrag) {
			Rigidbody rigidbody = coin_script.GetComponent<Rigidbody>();
			if (rigidbody != null) {
				rigidbody.velocity = BADGE_ITEM_SPAWN_VELOCITY;
				RigidBodySettingsApplier.apply_temporary_setting(rigidbody, BadgeManager.Instance.TemporaryRigidBodySetting, 1.0f);
			}

			// Apply Level Up Effect
			if(MachineManager.HasCurrentMachine) {
				MachineManager.CurrentMachine.ExecuteLevelUpRewardFX(location);
			}
		}

		// Registers the coin in ItemStorage, where CoinManager counts special coins through
		// CollectablesOnField.
		ItemStorage.Instance.add_item_collectable(coin_script);

		if (!coin_script.IsCategoryBasicCoin && on_special_coin_spawned_event != null) {
			on_special_coin_spawned_event(coin_script);
		}

		return coin_script;
	}
}
