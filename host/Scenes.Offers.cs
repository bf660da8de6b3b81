// Scene "Main": the rewarded-video reward dialog, the bonus offers (the BonusTest rules on the machine, their slide-in
// buttons on the main page and the premium items they sell) as the scene and the machine prefab hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The premium items of BonusItemsManager: identifier (the offer that sells it), class, video placement.
	static readonly (string id, Type type, IncentVideoPlacement placement)[] PremiumItems =
	{
		("GiantCoinVideo", typeof(GiantCoinPremiumItem), IncentVideoPlacement.SkillToast),
		("CoinWallVideo", typeof(CoinWallsPremiumItem), IncentVideoPlacement.SkillToast),
		("CoinShowerVideo", typeof(CoinShowerPremiumItem), IncentVideoPlacement.SkillToast),
		("FreeCoins", typeof(FreeCoinPremiumItem), IncentVideoPlacement.FreePrimary),
		("FreePremiumCurrency", typeof(FreePremiumCurrencyPremiumItem), IncentVideoPlacement.FreePremium),
		("PrizeBox", typeof(PrizeBoxPremiumItem), IncentVideoPlacement.Toast),
		("PrizeBoxVideo", typeof(PrizeBoxPremiumItem), IncentVideoPlacement.Toast),
		(ImpulseSavePremiumItem.IDENTIFIER, typeof(ImpulseSavePremiumItem), IncentVideoPlacement.Toast),
		(ImpulseSpawnPremiumItem.IDENTIFIER, typeof(ImpulseSpawnPremiumItem), IncentVideoPlacement.Toast),
		(PrizelineSpawnPremiumItem.IDENTIFIER, typeof(PrizelineSpawnPremiumItem), IncentVideoPlacement.PrizelineSpawn),
		("AnyPuzzlePrize", typeof(AnyPuzzlePrizePremiumItem), IncentVideoPlacement.BonusDialog),
	};

	// The slide-in offers of the main page and the text of their toast: one per rule that sells or opens something (not
	// FreeToy, switched off by its rule, nor PrizelineUnlocked, Upgrade and DailyQuests). Video offers have a watch-video
	// button, the prize box a purchase button; the skill offers turn their skill button to its video state; the other
	// offers open a screen (BonusButtonClickListener).
	static readonly (BonusTestType type, string text)[] SlideIns =
	{
		(BonusTestType.FreeCoins, "20 free coins for a video"),
		(BonusTestType.FreePremiumCurrency, "Free cash for a video"),
		(BonusTestType.PrizeBoxVideo, "A prize box for a video"),
		(BonusTestType.PrizeBox, "A prize box for " + ABVariables.PREMIUM_CURRENCY_COST_PRIZE_BOX.Value + " cash"),
		(BonusTestType.GiantCoinVideo, "A giant coin for a video"),
		(BonusTestType.CoinWallVideo, "Coin walls for a video"),
		(BonusTestType.CoinShowerVideo, "A coin shower for a video"),
		(BonusTestType.FreeCoins_Shop, "Free coins in the shop"),
		(BonusTestType.Piggy_Bank, "Your piggy bank is full"),
		(BonusTestType.BadgeSpawn, "Spawn a badge now"),
		(BonusTestType.SpecialOffer, "Skill pack offer"),
		(BonusTestType.WelcomePack, "Welcome pack offer"),
	};

	static partial void SetUpOffers(GameObject gui)
	{
		// The reward dialog after a video: two reward slots (the second for a doubled reward), two chest-reward slots.
		IncentiveRewardDialog reward = gui.GetComponentInChildren<IncentiveRewardDialog>(true);
		Items<RewardItemNormal>(reward, "rewardItemNormal", 2);
		Items<RewardItem>(reward, "rewardItem", 2);

		// The exit dialog with free coins: each amount label sits on its button (free coins, or coins for a video).
		ExitDialogWithFreeCoin exit = gui.GetComponentInChildren<ExitDialogWithFreeCoin>(true);
		Get<UILabel>(exit, "label_freeCoinAmount").transform.SetParent(Get<UIButton>(exit, "btn_FreeCoin").transform, false);
		Get<UILabel>(exit, "label_freeCoinVideoAmount").transform.SetParent(Get<UIButton>(exit, "btn_FreeCoinVideo").transform, false);

		GameObject items = UnityEngine.Object.FindObjectOfType<BonusItemsManager>().gameObject;
		foreach (var premium in PremiumItems)
		{
			Component item = Child(items, premium.id).AddComponent(premium.type);
			Set(item, "m_identifier", premium.id);
			Set(item, "placement", premium.placement);
		}

		// The rules on the machine: each named after its offer. With no confirmation dialog, a rule does not wait for one.
		// (The machine prefab is not active in a scene: its timers' rules are found with includeInactive.)
		Machine machine = MachinePrefab.GetComponent<Machine>();
		foreach (BonusTestTimer timer in machine.GetComponentsInChildren<BonusTestTimer>(true))
			Set(timer, "bonusTests", timer.GetComponentsInChildren<BonusTest>(true));
		foreach (BonusTest test in machine.GetComponentsInChildren<BonusTest>(true))
		{
			Set(test, "m_identifier", OfferId(Get<BonusTestType>(test, "bonusTestType")));
			Set(test, "m_wait_for_purchased", false);
		}
		// Trigger volumes by the side gutters (coin walls offer) and by the plow (coin shower offer).
		Set(machine.GetComponentInChildren<BonusTestCoinWallVideo>(true), "m_item_colliders", new[] { ItemTracker(machine, "GutterTrackerLeft"), ItemTracker(machine, "GutterTrackerRight") });
		Set(machine.GetComponentInChildren<BonusTestCoinShowerVideo>(true), "m_item_colliders", new[] { ItemTracker(machine, "PlowTracker") });

		// The first-play special coins (the game's FTUESpawnSystem.SpecialCoinScript: coin, x, z): its first, a wall coin, is
		// the skill coin that unlocks the skill buttons, which the offers wait for.
		var ftueCoins = new Dictionary<string, string> { { "Teal", "m_wall_coin_prefab" }, { "Red", "m_reward_giant_prefab" }, { "Silver", "m_silver_coin_prefab" }, { "Blue", "m_shower_coin_prefab" }, { "Dollar", "m_premium_coin_prefab" } };
		string[] script = ABVariables.FTUE_SPECIAL_COIN_SCRIPT.Value.Split(',');
		Set(UnityEngine.Object.FindObjectOfType<FTUESpawnManager>(), "m_coin_list", Enumerable.Range(0, script.Length / 3)
			.Select(i => new FTUECoinSpawn(Get<Coin>(machine, ftueCoins[script[i * 3]]), new Vector3(float.Parse(script[i * 3 + 1], System.Globalization.CultureInfo.InvariantCulture), 0.0913f, float.Parse(script[i * 3 + 2], System.Globalization.CultureInfo.InvariantCulture)))).ToList());

		// The slide-in buttons, on the left or right of the main page as their rule's timer.
		MainPage main = gui.GetComponentInChildren<MainPage>(true);
		foreach (BonusItemSlideInButton old in main.BonusButtons)
			UnityEngine.Object.DestroyImmediate(old.gameObject);
		var placements = machine.GetComponentsInChildren<BonusTestTimer>(true)
			.SelectMany(timer => Get<BonusTest[]>(timer, "bonusTests").Select(test => (test.Identifier, timer.ToastPlacement)))
			.ToDictionary(p => p.Identifier, p => p.ToastPlacement);
		var buttons = new List<BonusItemSlideInButton>();
		foreach (var offer in SlideIns)
		{
			string id = OfferId(offer.type);
			Transform side = placements[id] == BonusToastPlacement.Left ? Get<Transform>(main, "leftBonusButtons") : Get<Transform>(main, "rightBonusButton");
			buttons.Add(SlideIn(side.gameObject, offer.type, placements[id], offer.text, main.SkillButtonManager));
		}
		Set(main, "bonusButtons", buttons.ToArray());
	}

	static BonusItemSlideInButton SlideIn(GameObject side, BonusTestType type, BonusToastPlacement placement, string text, SkillButtonManager skills)
	{
		string id = OfferId(type);
		GameObject go = Child(side, id);
		GameObject toast = Child(go, "m_button");
		TweenPosition slide = toast.AddComponent<TweenPosition>();
		slide.from = new Vector3(placement == BonusToastPlacement.Left ? -200f : 200f, 0f, 0f);
		slide.duration = 0.5f;
		slide.enabled = false;
		Set(toast.AddComponent<ToastBase>(), "m_identifier", id);
		Set(toast.GetComponent<ToastBase>(), "m_tweens", new UITweener[] { slide });
		Child(toast, "label_Offer").AddComponent<UILabel>().text = text;
		toast.SetActive(false);

		BonusItemSlideInButton button = go.AddComponent<BonusItemSlideInButton>();
		Set(button, "m_identifier", id);
		Set(button, "m_button", toast.GetComponent<ToastBase>());
		Set(button, "m_toast_placement", placement);
		Set(button, "m_confirmation_dialog_info", new BonusItemConfirmationInfo { button_resource_id = new ResourceID() });
		SkillButton skill = type == BonusTestType.GiantCoinVideo ? skills.SkillDropGiant : type == BonusTestType.CoinWallVideo ? skills.SkillRaiseWall : type == BonusTestType.CoinShowerVideo ? skills.SkillCoinShower : null;
		Set(button, "button_skill", skill);
		Set(button, "button_purchase", type == BonusTestType.PrizeBox ? Child(toast, "button_purchase").AddComponent<UIButton>() : null);
		Set(button, "button_watchVideo", id.EndsWith("Video") && skill == null || type == BonusTestType.FreeCoins || type == BonusTestType.FreePremiumCurrency ? Child(toast, "button_watchVideo").AddComponent<UIButton>() : null);
		if (PremiumItems.Any(p => p.id == id))
			Set(button, "m_premium_item_identifier", id);
		else
		{
			BonusButtonClickListener screen = go.AddComponent<BonusButtonClickListener>();
			screen.type = type;
			Set(screen, "button", Child(toast, "button").AddComponent<UIButton>());
		}
		EngineHost.Fill(toast);
		return button;
	}

	// An offer's identifier, by which the game shows and hides it: its type's name without the underscore ("FreeCoinsShop",
	// "PiggyBank", as ShopDialog and PiggyBankManager hide them).
	static string OfferId(BonusTestType type)
	{
		return type.ToString().Replace("_", "");
	}

	static ItemCollisionTracker ItemTracker(Machine machine, string name)
	{
		GameObject tracker = Child(machine.gameObject, name);
		tracker.AddComponent<BoxCollider>().isTrigger = true;
		tracker.AddComponent<Rigidbody>().isKinematic = true;
		return tracker.AddComponent<ItemCollisionTracker>();
	}
}
