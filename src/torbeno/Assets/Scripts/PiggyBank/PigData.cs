/*
 * Row of piggy-bank data. Initialzie resolves the chest to its reward list and initializes each
 * reward; Rewards stays null until it runs.
 */
using System.Collections.Generic;

public class PigData
{
	public string id;
	public string dollor_price;
	public string product_id;
	public string chest_id;
	/// <summary>
	/// Multiplied by the level's pig_gold to get the cap of a coin pig.
	/// </summary>
	public float gold;
	public int cash;

	public List<ChestRewardData> Rewards { get; private set; }

	public void Initialzie () {
		ChestData chestData= DataManager.GetChestDataByID (chest_id);

		Rewards = DataManager.GetChestRewardDataListByChestGroupID (chestData.rewards_group_id);

		for (int i = 0; i < Rewards.Count; i++) {
			Rewards[i].Initialize();		
		}

	}

	public override string ToString ()
	{
		return string.Format("{0} - {1} - {2} - {3} - {4}", id, dollor_price, product_id, chest_id,gold);
	}
}
