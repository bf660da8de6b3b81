using System;
using Debug = UnityEngine.Debug;

/// <summary>
/// Data class for an IncentivizedData. Handles updating cooldowns & frequency caps, as well as 
/// persisting data through application relaunch.
/// </summary>
public class Incentivized {
	/// <summary>
	/// Initializes a new instance of the <see cref="Incentivized"/> class.
	/// </summary>
	/// <param name="incentiveData">Incentive data.</param>
	public Incentivized(IncentVideoData incentiveData) {
		Init(incentiveData);
	}

	/// <summary>
	/// Gets the frequency cap for this incentive.
	/// </summary>
	/// <value>The frequency cap.</value>
	public int FrequencyCap { get; private set; }

	/// <summary>
	/// Gets the number of times shown within this frequency cap.
	/// </summary>
	/// <value>The frequency cap times shown.</value>
	public int FrequencyCapTimesShown { get; private set; }

	/// <summary>
	/// Gets the frequency cap time block.
	/// </summary>
	/// <value>The frequency cap time block.</value>
	public TimeSpan FrequencyCapTimeBlock { get; private set; }

	/// <summary>
	/// Gets the frequency cap reset date.
	/// </summary>
	/// <value>The frequency cap reset date.</value>
	public DateTime FrequencyCapResetDate { get; private set; }
	
	/// <summary>
	/// Gets the last shown date.
	/// </summary>
	/// <value>The last shown date.</value>
	public DateTime LastShownDate { get; private set; }

	/// <summary>
	/// Gets the cooldown.
	/// </summary>
	/// <value>The cooldown.</value>
	public TimeSpan Cooldown { get; private set; }
	
	/// <summary>
	/// Gets the type of the placement.
	/// </summary>
	/// <value>The type of the placement.</value>
	public IncentVideoPlacement PlacementType { get; private set; }
	
	/// <summary>
	/// Gets the cooldown time remaining.
	/// </summary>
	/// <value>The cooldown time remaining.</value>
	public float CooldownTimeRemaining {
		get {
			if (Cooldown.TotalSeconds <= 0) {
				return 0;
			}
			// Example: a cooldown of 60 s and a last show 45 s ago leave 15 s. The result is
			// clamped at 0.
			return Math.Max((float)(Cooldown - DateTime.Now.Subtract(LastShownDate)).TotalSeconds, 0f);
		}
	}
	
	/// <summary>
	/// Parses the data and converts data to TimeSpan or DateTime format.
	/// </summary>
	/// <param name="incentiveData">Incentive data.</param>
	private void Init(IncentVideoData incentiveData) {
		// Save keys include the placement type's name, so renaming an enum member separates it
		// from its saved values.
		PlacementType = incentiveData.type;
		FrequencyCap = incentiveData.frequencyCap;
		FrequencyCapTimeBlock = TimeSpan.FromHours(incentiveData.resetTime);
		Cooldown = TimeSpan.FromSeconds(incentiveData.cooldown);

		FrequencyCapTimesShown = SavedDataManager.playerSave.get_int(string.Format("Incentivized::{0}::FrequencyCapTimesShown", PlacementType), 0);
		FrequencyCapResetDate = SavedDataManager.playerSave.get_date(string.Format("Incentivized::{0}::FrequencyCapResetDate", PlacementType), DateTime.MinValue);
		// default(DateTime) is DateTime.MinValue, so a placement never shown has no cooldown.
		LastShownDate = SavedDataManager.playerSave.get_date(string.Format("Incentivized::{0}::LastShownDate", PlacementType), default(DateTime));
	}

	public virtual bool can_show_incentivized() {
		// Example: with a cap of 3, three shows and a reset date still ahead, this is false until
		// that date passes.
		return CooldownTimeRemaining <= 0 && (DateTime.Now > FrequencyCapResetDate || FrequencyCapTimesShown < FrequencyCap);
	}
	
	
	/// <summary>
	/// Call this when the incentive has been displayed to the user. Updates the frequency cap and cooldown.
	/// </summary>
	public void shown() {
		if (DateTime.Now > FrequencyCapResetDate) {
			// The first show after the reset date opens a new block and restarts the count at 1.
			FrequencyCapResetDate = DateTime.Now + FrequencyCapTimeBlock;
			SavedDataManager.playerSave.set_date(string.Format("Incentivized::{0}::FrequencyCapResetDate", PlacementType), FrequencyCapResetDate);
			FrequencyCapTimesShown = 1;
		}
		else {
			FrequencyCapTimesShown++;
		}

		SavedDataManager.playerSave.set_int(string.Format("Incentivized::{0}::FrequencyCapTimesShown", PlacementType), FrequencyCapTimesShown);
		
		// The cooldown is measured from this moment.
		LastShownDate = DateTime.Now;
		SavedDataManager.playerSave.set_date(string.Format("Incentivized::{0}::LastShownDate", PlacementType), LastShownDate);
	}

	/// <summary>
	/// Reset the frequency cap for this specific incentive.
	/// </summary>
	public void debug_reset_frequency_cap() {
		FrequencyCapTimesShown = 0;
		// A DateTime.MinValue reset date makes the next shown() start a fresh block.
		FrequencyCapResetDate = DateTime.MinValue;
		SavedDataManager.playerSave.set_date(string.Format("Incentivized::{0}::FrequencyCapResetDate", PlacementType), FrequencyCapResetDate);
	}

	/// <summary>
	/// Reset the cooldown for this specific incentive.
	/// </summary>
	public void debug_reset_cooldown() {
		LastShownDate = DateTime.MinValue;
		SavedDataManager.playerSave.set_date(string.Format("Incentivized::{0}::LastShownDate", PlacementType), LastShownDate);
	}
	
	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.</returns>
	public override string ToString() {
		return string.Format("{0} - {1} - {2}", PlacementType, FrequencyCapTimesShown, FrequencyCap);
	}
}
