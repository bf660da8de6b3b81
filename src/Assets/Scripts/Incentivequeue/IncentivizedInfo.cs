using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// This class keeps track of any <see cref="Incentivized"/> objects. It initializes
/// them from the loaded incentive data and is used by <see cref="IncentiveManager"/>. 
/// </summary>
public class IncentivizedInfo : Module<IncentivizedInfo>
{
	/// <summary>
	/// Gets the global (application) cooldown value.
	/// </summary>
	/// <value>The cooldown.</value>
	public TimeSpan GlobalCooldown { get; private set; }

	/// <summary>
	/// This keeps track of the last shown date of any incentivized, regardless 
	/// of what placement.
	/// </summary>
	/// <value>The last shown date.</value>
	public DateTime LastShownDate { get; private set; }

	/// <summary>
	/// Gets the global frequency cap times shown.
	/// </summary>
	/// <value>The global frequency cap times shown.</value>
	public int GlobalFrequencyCapTimesShown { get; private set; }

	/// <summary>
	/// Gets the global frequency cap time block.
	/// </summary>
	/// <value>The global frequency cap time block.</value>
	public TimeSpan GlobalFrequencyCapTimeBlock { get; private set; }

	/// <summary>
	/// Gets the global frequency cap.
	/// </summary>
	/// <value>The global frequency cap.</value>
	public int GlobalFrequencyCap { get; private set; }

	/// <summary>
	/// Gets the global frequency cap reset date.
	/// </summary>
	/// <value>The global reset date.</value>
	public DateTime GlobalFrequencyCapResetDate { get; private set; }

	/// <summary>
	/// Returns a list of <see cref="Incentivized"/> placements.
	/// </summary>
	/// <value>The incentivized placements.</value>
	public Dictionary<IncentVideoPlacement, Incentivized> IncentivizedPlacements {
		get {
			return m_incentivized_placements;
		}
	}

	/// <summary>
	/// Returns true if there is a global cooldown active.
	/// </summary>
	/// <value><c>true</c> if global cooldown active; otherwise, <c>false</c>.</value>
	public bool GlobalCooldownActive {
		get {
			return GlobalCooldownTimeRemaining > 0;
		}
	}

	/// <summary>
	/// Returns the global cooldown time remaining.
	/// </summary>
	/// <value>The global cooldown time remaining.</value>
	public float GlobalCooldownTimeRemaining
	{
		get {
			// A zero or negative cooldown means there is never time remaining.
			if (GlobalCooldown.TotalSeconds <= 0) {
				return 0;
			}
			// Example: a cooldown of 300 s and a last show 120 s ago leave 180 s. The result is
			// clamped at 0, so a LastShownDate of DateTime.MinValue gives 0.
			return Math.Max((float)(GlobalCooldown - DateTime.Now.Subtract(LastShownDate)).TotalSeconds, 0f);
		}
	}

	[SerializeField, Header("Debug")] private IncentVideoPlacement debug_placement;

	private static IncentVideoPlacement s_last_placement_shown = IncentVideoPlacement.Invalid;
	private Dictionary<IncentVideoPlacement, Incentivized> m_incentivized_placements = new Dictionary<IncentVideoPlacement, Incentivized>();

	protected override void AttemptToInitialize() {
		base.AttemptToInitialize();

		// The Global row holds the app-wide limits: cooldown in seconds, resetTime in hours.
		IncentVideoData globalData = DataManager.GetIncentVideoDataByType(IncentVideoPlacement.Global);

		// Cooldown, FrequencyCap, FrequencyCapTimeBlock
		GlobalCooldown = TimeSpan.FromSeconds(globalData.cooldown);
		GlobalFrequencyCap = globalData.frequencyCap;
		GlobalFrequencyCapTimeBlock = TimeSpan.FromHours(globalData.resetTime);

		// Global Last Show Start Date
		LastShownDate = SavedDataManager.playerSave.get_date("Incentivized::GlobalLastShownDate", default(DateTime));

		// Global FrequencyCapTimesShown, FrequencyCapResetDate
		GlobalFrequencyCapTimesShown = SavedDataManager.playerSave.get_int("Incentivized::GlobalFrequencyCapTimesShown", 0);
		// A DateTime.MinValue default makes the first grant start a new frequency block.
		GlobalFrequencyCapResetDate = SavedDataManager.playerSave.get_date("Incentivized::GlobalFrequencyCapResetDate", DateTime.MinValue);
		
		// Cooldown and frequency counts advance when a reward is granted, not when a show is
		// requested.
		Platform.OnRewardGrantedEvent += on_reward_granted_listener;

		// Parse Incentivized Placements.
		for (int i = 0; i < DataManager.incentiveDataList.Count; i++) {
			// One Incentivized per data row. A later row with the same type replaces an earlier
			// one.
			m_incentivized_placements[DataManager.incentiveDataList[i].type] = new Incentivized(DataManager.incentiveDataList[i]);
		}
	}

	/// <summary>
	/// Returns the incentivevized placement data.
	/// null if key not found.
	/// </summary> 
	public Incentivized get_placement(IncentVideoPlacement placement_type) {
		// Returns null for a placement with no data row.
		Incentivized value;
		m_incentivized_placements.TryGetValue(placement_type, out value);
		return value;
	}
	
	/// <summary>
	/// Returns true if this placement is valid to show a <see cref="Incentivized"/>.
	/// </summary>
	/// <param name="placement_type">Placement type.</param>
	public bool placement_available(IncentVideoPlacement placement_type) {
		Incentivized incentivized;
		// A placement with no data row is never available.
		bool available = m_incentivized_placements.TryGetValue(placement_type, out incentivized) && incentivized.can_show_incentivized();
		return available;
	}

	/// <summary>
	/// Call this if you want to show an <see cref="Incentivized"/>.
	/// </summary>
	/// <param name="placement_type">Placement type.</param>
	public void incentivized_shown(IncentVideoPlacement placement_type) {
		// Only placements with a data row are recorded. An unknown placement leaves the previously
		// recorded one in place.
		if (m_incentivized_placements.ContainsKey(placement_type)) {
			s_last_placement_shown = placement_type;
		}
		else {
			return;
		}
	}

	/// <summary>
	/// When a reward is granted for the last shown placement, updates the global cooldown and
	/// frequency cap as well as those of the placement itself.
	/// </summary>
	private void on_reward_granted_listener() {
		// Grants with no recorded placement are ignored. After each grant the placement is reset
		// to Invalid, so one show is counted once.
		if (s_last_placement_shown == IncentVideoPlacement.Invalid)
			return;

		// Update global cooldown
		LastShownDate = DateTime.Now;
		SavedDataManager.playerSave.set_date("Incentivized::GlobalLastShownDate", LastShownDate);

		// Frequency Cap
		if (DateTime.Now > GlobalFrequencyCapResetDate)
		{
			// The first grant after the reset date opens a new block. Example: a 24 h block and a
			// grant at 10:00 set the reset to 10:00 the next day, with a count of 1.
			GlobalFrequencyCapResetDate = DateTime.Now + GlobalFrequencyCapTimeBlock;
			SavedDataManager.playerSave.set_date("Incentivized::GlobalFrequencyCapResetDate", GlobalFrequencyCapResetDate);
			GlobalFrequencyCapTimesShown = 1;
		}
		else
		{
			// Within the current block each grant adds one.
			GlobalFrequencyCapTimesShown++;
		}
		SavedDataManager.playerSave.set_int("Incentivized::GlobalFrequencyCapTimesShown", GlobalFrequencyCapTimesShown);
		
		// Update the individual incentivized.
		m_incentivized_placements[s_last_placement_shown].shown();
		
		// Reset the placement.
		s_last_placement_shown = IncentVideoPlacement.Invalid;
	}

	/// <summary>
	/// In the Unity-editor menu, this will reset the global frequency cap.
	/// </summary>
	[ContextMenu("debug rest frequency")]
	public void debug_reset_frequency_cap() {
		// Debug placement Invalid means the global limits are reset; otherwise that placement's
		// limits are reset.
		if (debug_placement == IncentVideoPlacement.Invalid) { 
			GlobalFrequencyCapTimesShown = 0;
			// A DateTime.MinValue reset date makes the next grant start a fresh block.
			GlobalFrequencyCapResetDate = DateTime.MinValue;
			SavedDataManager.playerSave.set_date("Incentivized::GlobalFrequencyCapResetDate", GlobalFrequencyCapResetDate);
		} else {
			var data = get_placement(debug_placement);
			if (data != null)
				data.debug_reset_frequency_cap();
		}
	}

	[ContextMenu("debug log info")]
	private void DebugLogInfo() {
		foreach (var p in m_incentivized_placements) {
			Debug.Log(p.Value.ToString());
		}
	}

	/// <summary>
	/// Resets the global cooldown, or that of the debug placement.
	/// </summary>
	public void debug_reset_cooldown() {
		if (debug_placement == IncentVideoPlacement.Invalid) { 
			// A DateTime.MinValue last show makes the remaining global cooldown 0.
			LastShownDate = DateTime.MinValue;
			SavedDataManager.playerSave.set_date("Incentivized::GlobalLastShownDate", LastShownDate);
		} else {
			Incentivized data = get_placement(debug_placement);
			if (data != null)
				data.debug_reset_cooldown();
		}
	}
}
