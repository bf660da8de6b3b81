/*
 * Queues a prizeline for spawning using the shared static CurrentPrizelineIdentifier, which must
 * be set before apply_effects or nothing happens. A base cost of -1 makes can_afford pass outside
 * a sale, and a finished video also notifies the matching prize collection.
 */
using UnityEngine;

public class PrizelineSpawnPremiumItem : PremiumItem
{
	public const string IDENTIFIER = "PrizelineSpawn";
	[SerializeField] private string prizelineIdentifier;

	static public string CurrentPrizelineIdentifier {get;set;}
	static public bool ExcludeRares { get; set; }
	public override int PremiumCurrencyBaseCost { get { return -1; } }
	public override bool IsVideoAvailable { get { return IncentiveManager.Instance.IsCachedVideoAvailable && IncentivizedInfo.Instance.placement_available(IncentVideoPlacement.PrizelineSpawn); } }
	
	public override void apply_effects()
	{
		if (!string.IsNullOrEmpty(CurrentPrizelineIdentifier))
		{
			MSingletonMonoBehaviour<PrizelineSpawnEffect>.Instance.add_prizeline_to_spawn_list(CurrentPrizelineIdentifier, ExcludeRares);
			ActivationsLifetime++;
		}
	}

	public override void on_video_complete_listener()
	{
		base.on_video_complete_listener();
		Collection target_collection = MSingletonMonoBehaviour<PrizeManager>.Instance.find_collection_by_identifier(CurrentPrizelineIdentifier);
		if(target_collection != null)
		{
			target_collection.on_video_complete_listener();
		}
	}

	/// <summary>
	/// Editor context-menu hook that copies the serialized identifier into the static one and
	/// applies the effect.
	/// </summary>
	[ContextMenu("Debug Apply Effect")]
	void Excute()
	{
		CurrentPrizelineIdentifier = prizelineIdentifier;
		apply_effects();
	}
}
