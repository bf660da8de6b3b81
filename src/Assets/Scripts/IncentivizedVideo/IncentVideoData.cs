/// <summary>
/// Cooldown and frequency cap settings for one incentivized video placement.
/// </summary>
public class IncentVideoData {
	public IncentVideoPlacement type;
	/// <summary>
	/// cooldown is read as seconds and resetTime as hours when turned into TimeSpans.
	/// </summary>
	public int                  cooldown;
	public int                  frequencyCap;
	public int                  resetTime;


	public override string ToString() {
		return string.Format("{0} - {1} - {2} - {3}", type, cooldown, frequencyCap, resetTime);
	}
}
