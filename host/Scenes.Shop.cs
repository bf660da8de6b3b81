// Scene "Main", the shop's part: the piggy bank dialog's reward rows; the offer packs that
// OfferPackManager holds (the skill pack for cash, the welcome pack for real money) with their rewards; the offer dialog's
// purchase button (a sprite that scales when pressed).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpShop(GameObject gui)
	{
		Items<RewardItem>(gui.GetComponentInChildren<PiggyBankDialog>(true), "rewardItems", 3);

		OfferPackManager offers = Object.FindObjectOfType<OfferPackManager>();
		NormalPack skillPack = offers.GetComponentInChildren<NormalPack>(true);
		OfferPack(skillPack, OfferPackType.SkillPack, (PlayerResourceType.DropGiantCount, 3), (PlayerResourceType.RaiseWallCount, 3), (PlayerResourceType.CoinShowerCount, 3));
		Set(skillPack, "price", 30);
		RechargePack welcomePack = offers.GetComponentInChildren<RechargePack>(true);
		OfferPack(welcomePack, OfferPackType.WelcomePack, (PlayerResourceType.PrimaryCurrency, 500), (PlayerResourceType.PremiumCurrency, 100));
		Set(welcomePack, "purchaseID", "welcomepack_999");
		Set(offers, "packs", new OfferPack[] { skillPack, welcomePack });
		OfferPackDialog offerDialog = gui.GetComponentInChildren<OfferPackDialog>(true);
		GameObject purchase = offerDialog.transform.Find("button_Purchase").gameObject;
		purchase.AddComponent<UISprite>();
		purchase.AddComponent<UIButtonScale>();
		foreach (GUIOfferPackTemplate template in offerDialog.GetComponentsInChildren<GUIOfferPackTemplate>(true))
			Set(template, "duration", 24 * 3600);
	}

	static void OfferPack(OfferPack pack, OfferPackType type, params (PlayerResourceType type, int amount)[] rewards)
	{
		Set(pack, "offerPackType", type);
		Set(pack, "resetTime", 24);
		var list = new List<OfferPack.OfferPackReward>();
		foreach (var reward in rewards)
			list.Add(new OfferPack.OfferPackReward { rewardType = reward.type, amount = reward.amount });
		Set(pack, "rewards", list);
	}
}
