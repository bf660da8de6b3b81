using UnityEngine;

public class Prize : ItemCollectable, IWeightedObject
{
	#region Serialized Members

	[SerializeField]
	private int m_sell_value;

	[SerializeField]
	private bool m_adjust_drag = true;

	[SerializeField]
	private float m_base_weight = 10f;

	#endregion


	#region Public Properties

	public bool AdjustDrag
	{
		get { return m_adjust_drag; }
	}

	/// <summary>
	/// PrizeData is loaded on first access. Rarity.None is returned if the lookup still gives null.
	/// </summary>
	public override Rarity Rarity
	{
		get
		{
			if (PrizeData == null)
			{
				Initialize();
			}
			return PrizeData == null ? Rarity.None : PrizeData.rarity;
		}
	}
	
	public PrizeData PrizeData
	{
		get;
		private set;
	}

	public int SellValue
	{
		get { return m_sell_value; }
	}
	
	/// <summary>
	/// Higher weight rarely leads to more common result.
	/// Takes into account the weights of other prizes in the PrizeGroup to calculate the probability of this prize!
	/// </summary>
	public float Weight
	{
		get
		{
			float orr_modifier = 1.0f; //generic ORR effect modifier always be 1 in series11
			float rpsr_modifier = 1.0f;			

			//Rare Prize Spawn Rate
			if (Rarity == global::Rarity.Rare)
			{
				TimedBoostBonusMode boost_bonus_mode_prize = (TimedBoostBonusMode)BoostManager.get_timed_boost(BoostType.TimedBoostBonusMode);
				if (boost_bonus_mode_prize != null)
				{
					rpsr_modifier = boost_bonus_mode_prize.ActiveFactorRarePrizeSpawnRate;
				}
			}

			// For rare prize spawn rate, only one active boost can be active at a time. But it is always the highest multiplier boost.
			return m_base_weight * orr_modifier * rpsr_modifier;
		}
	}

	#endregion


	#region Public Functions

	public override void Initialize()
	{
		base.Initialize();
		PrizeData = DataManager.GetPrizeDataByID(DataID);
	}

	#endregion
}
