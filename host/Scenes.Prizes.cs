// Scene "Main": the prize lines (PrizeManager's collections with their prize prefabs and display models), the rows of
// the prize collection page, the prize offer dialog's slots, the reward box and the premium item that spawns a line.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The prize lines of CollectionData, each with its four PrizeData ids, in the page's order.
	static readonly (string line, int firstPrize, int sortPriority)[] PrizeLines = { ("Camera", 2001, 3), ("Car", 2005, 2), ("Ring", 2009, 1) };

	static partial void SetUpPrizes(GameObject gui)
	{
		PrizeManager prizes = Object.FindObjectOfType<PrizeManager>();
		Set(prizes, "m_collections", PrizeLines.Select(line => PrizeLine(prizes, line.line, line.firstPrize, line.sortPriority)).ToArray());

		// The page's first row is the template the others are cloned from, in the page's grid.
		PrizeCollectionPage page = gui.GetComponentInChildren<PrizeCollectionPage>(true);
		GUIPrizeCollectionItem row = SceneChild<GUIPrizeCollectionItem>(page.GetComponentInChildren<UIGrid>(true), "collectionItem");
		Set(page, "collectionItemTemplate", row);
		// A toy of the row is sold by a tap on it.
		foreach (GUIPrizeSubquestItem toy in Items<GUIPrizeSubquestItem>(row, "prizes", 4))
			toy.gameObject.AddComponent<BoxCollider>();
		Items<UISprite>(row, "stars", 3);
		// The star that flies to the row on a tier upgrade.
		GameObject star = EngineHost.CreatePrefab("UpgradeStar");
		Child(star, "Graphic");
		Set(row.GetComponentInChildren<PrizeUpgradeEffect>(true), "starPrefab", star);

		PrizeOfferDialog offer = gui.GetComponentInChildren<PrizeOfferDialog>(true);
		foreach (GUIPrizeRewardItem item in Items<GUIPrizeRewardItem>(offer, "items", 4))
			item.gameObject.SetActive(false);

		// The box the bought prizes fly into, one slot a prize.
		Items<Transform>(Object.FindObjectOfType<RewardBoxManager>().GetComponentInChildren<RewardBoxBehaviour>(true), "enterLcoation", 4);

		// The machine's spawn points: where a prize drops in, and the places a prize line lands on.
		GameObject machine = MachinePrefab;
		SpawnPoint(machine, "TrinketSpawnTransform", new Vector3(0.19f, 0.28f, -1.35f), false);
		for (int i = 0; i < 3; i++)
			SpawnPoint(machine, "PrizeSpawnPoint" + i, new Vector3(i * 0.4f - 0.4f, 0.3f, -1.2f), true);

		// The mystery box that spending coins brings onto the board (src/Resources/MysteryBox/MysteryBox.prefab).
		Set(Object.FindObjectOfType<MysteryBoxManager>(), "m_mystery_box_resource_id", new ResourceID { ID = "MysteryBox/MysteryBox" });

		// The chest dialog's list of all rewards once the chest is empty.
		Items<RewardItem>(gui.GetComponentInChildren<ChestRewardDialog>(true), "finalRewardItems", 4);


	}

	static void SpawnPoint(GameObject machine, string name, Vector3 position, bool random)
	{
		GameObject point = Child(machine, name);
		point.transform.localPosition = position;
		NamedTransform named = point.AddComponent<NamedTransform>();
		Set(named, "m_name", name);
		Set(named, "m_add_to_random_transform_list", random);
	}

	static Collection PrizeLine(PrizeManager prizes, string line, int firstPrize, int sortPriority)
	{
		Collection collection = Child(prizes.gameObject, line).AddComponent<Collection>();
		Set(collection, "m_prize_line_identifier", line);
		Set(collection, "m_sort_priority", sortPriority);
		Set(collection, "m_item_prefabs", Enumerable.Range(0, 4).Select(i => PrizePrefab(line, (firstPrize + i).ToString(), SellValues[i])).ToArray());
		Set(collection, "display_prefabs", Enumerable.Range(firstPrize, 4).Select(id => EngineHost.CreatePrefab("PrizeDisplay" + id, typeof(MeshRenderer), typeof(Animation))).ToArray());
		return collection;
	}

	// What a toy sells for: the two common ones, the uncommon one, the rare one of a line.
	static readonly int[] SellValues = { 5, 5, 10, 20 };

	static Prize PrizePrefab(string line, string id, int sellValue)
	{
		GameObject prefab = EngineHost.CreatePrefab("Prize" + id, typeof(Rigidbody), typeof(BoxCollider), typeof(Prize));
		prefab.layer = ItemLayer;
		Prize prize = prefab.GetComponent<Prize>();
		Set(prize, "m_data_id", id);
		Set(prize, "m_system_id", "Prize");
		Set(prize, "m_group_id", line);
		Set(prize, "m_item_id", id);
		Set(prize, "m_sell_value", sellValue);
		Rewards(prefab);
		return prize;
	}
}
