/*
 * Adds three in-game debugger windows, for AB test info, player statistics and cheats, to a
 * GameFramework DebuggerComponent. Start registers them under "Coin Pusher/" menu paths. After
 * that the component calls each window's OnDrawScrollableWindow to draw it with immediate-mode
 * GUILayout. Values are read from the game's singletons and saved data at every redraw, so they
 * stay current. Cheat buttons act directly on those singletons at click time.
 */
using System;
using GameFramework.Debugger;
using UnityEngine;
using UnityEngine.UI;

public sealed class CustomDebugger : MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the inspector; Start dereferences it without a check.
	/// </summary>
	public DebuggerComponent debugerComponent;

	/// <summary>
	/// Window instances are created with the component and registered only once, in Start.
	/// </summary>
	ABTestInfoWindow m_ABTestInfoWindow = new ABTestInfoWindow();

	PlayerBehaviourStaticsticWindow m_PlayerBehaviourStaticsticWindow = new PlayerBehaviourStaticsticWindow();
	CheatOperationWindow m_CheatOperationWindow = new CheatOperationWindow();

	public class ABTestInfoWindow : DebuggerComponent.ScrollableDebuggerWindowBase
	{
		protected override void OnDrawScrollableWindow()
		{
			// Rich-text bold tags in labels rely on the GUI style rendering rich text.
			GUILayout.Label("<b>ABTest Information</b>");
			GUILayout.BeginVertical("box");
			{
				DrawItem("ABTest Version: ", SavedDataManager.playerSave.version);
			}
			GUILayout.EndVertical();
		}
	}

	
	public class CheatOperationWindow : DebuggerComponent.ScrollableDebuggerWindowBase
	{
		/// <summary>
		/// Kept as a field so the typed value survives between GUI redraws.
		/// </summary>
		int levelIncreament = 1;
		
		protected override void OnDrawScrollableWindow()
		{
			GUILayout.Label("<b>Cheat Operation</b>");		
			GUILayout.BeginVertical("box");
			{
			
				GUILayout.BeginHorizontal();
				
					// The text field is re-read each redraw and parsed straight into the field. A
					// result below 1 is raised to 1, and text that fails to parse (empty,
					// non-numeric or out of int range) resets it to 1, so "0", "" and "abc" all
					// become 1.
					if (int.TryParse(GUILayout.TextField(levelIncreament.ToString(), GUILayout.Width(60f)), out levelIncreament))
					{
						levelIncreament = levelIncreament < 1 ? 1 : levelIncreament;
					}
					else
					{
						levelIncreament = 1;
					}

					// An empty label sits between the caption and the fixed-width button, the same
					// pattern every row below uses.
					GUILayout.Label(string.Empty);
					if (GUILayout.Button("Increase Level", GUILayout.Width(100f)))
					{
						Progression.Instance.DebugIncreaseLevel(levelIncreament);
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Clear Currency");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						// Clears each balance by adding the negative of its current saved amount,
						// e.g. 1500 coins leads to AddAmount(-1500). The change is tagged as
						// Debug.
						PlayerStats.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, -SavedDataManager.playerCoreData.primaryCurrencyAmount, PlayerResourceChangeType.Debug);
						PlayerStats.Instance.AddAmount(PlayerResourceType.PremiumCurrency, -SavedDataManager.playerCoreData.premiumCurrencyAmount, PlayerResourceChangeType.Debug);
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Timed Boost");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						// Spawns the coin with this data ID in front of the machine, and does
						// nothing if the current machine has no prefab for it.
						SpawnSpecialficCoin("1027", new Vector3(0.795f,0f,-2.4f));
					}
				
				GUILayout.EndHorizontal();
			
				
			}
			GUILayout.EndVertical();
			
			GUILayout.Label("<b>Spawn Prize</b>");
			GUILayout.BeginVertical("box");
			{
				// Each call draws one row whose button spawns prizes for that collection ID.
				DrawCollectionSpawnButton("Headphone");
				DrawCollectionSpawnButton("Skateboard");
				DrawCollectionSpawnButton("BoxingGloves");
				DrawCollectionSpawnButton("Cellphone");
				DrawCollectionSpawnButton("Switch");
			}
			GUILayout.EndVertical();

			GUILayout.Label("<b>Skill</b>");
			GUILayout.BeginVertical("box");
			{
				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Giant Coin");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						CoinEffectDropGiant.Instance.apply();
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Coin Shower");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						CoinEffectShower.Instance.apply();
					}
				
				GUILayout.EndHorizontal();
				
				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Coin Wall");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						// Acts on whatever machine MachineManager currently reports.
						MachineManager.CurrentMachine.raise_walls();
					}
				
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();
			
			GUILayout.Label("<b>Drop Special Coin</b>");
			GUILayout.BeginVertical("box");
			{
				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Coin Tower");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						// Each special coin uses a fixed spawn point; the points differ only in x,
						// and the same ID always uses the same point.
						SpawnSpecialficCoin("1017", new Vector3(-0.146f, 0f,-2.4f));
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Giant Coin Shower");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						SpawnSpecialficCoin("1002",new Vector3(-0.607f,0f,-2.4f));
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Jackport");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						SpawnSpecialficCoin("1006", new Vector3(0.329f,0f,-2.4f));
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Mega Push");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						SpawnSpecialficCoin("1007",new Vector3(0.795f,0f,-2.4f));
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("All Trigger");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						// Spawns the same four coins at the same points as the individual buttons
						// above; a missing prefab skips only that coin.
						SpawnSpecialficCoin("1017",new Vector3(-0.146f,0f,-2.4f));
						SpawnSpecialficCoin("1002",new Vector3(-0.607f,0f,-2.4f));
						SpawnSpecialficCoin("1006", new Vector3(0.329f,0f,-2.4f));
						SpawnSpecialficCoin("1007",new Vector3(0.795f,0f,-2.4f));
					}
				
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();

			GUILayout.Label("<b>Coin Drop Bonus</b>");
			GUILayout.BeginVertical("box");
			{
				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Special Offer");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						// Opens the offer dialog with a specific pack object from
						// OfferPackManager.
						GUIManager.OfferPackDialog.Show(OfferPackManager.SkillPack);
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("Welcome Pack");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						GUIManager.OfferPackDialog.Show(OfferPackManager.WelcomePack);
					}
				
				GUILayout.EndHorizontal();

			}
			GUILayout.EndVertical();
			
			GUILayout.Label("<b>Daily Quest</b>");
			GUILayout.BeginVertical("box");
			{
				GUILayout.BeginHorizontal();
				
					GUILayout.Label("完成所有任务");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						// The three daily-quest rows call the quest manager's debug entry points
						// directly.
						DailyQuestManager.Instance.DebugForceAllQuestComplete();
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("刷新新任务");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						DailyQuestManager.Instance.DebugGenerateNewQuest();
					}
				
				GUILayout.EndHorizontal();

				GUILayout.BeginHorizontal();
				
					GUILayout.Label("增加80点DailyDashPoint");
					GUILayout.Label(string.Empty);

					if (GUILayout.Button("Trigger", GUILayout.Width(100f)))
					{
						DailyQuestManager.Instance.DebugAddDashPoint();
					}
				
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();
		}
	}

	public class PlayerBehaviourStaticsticWindow : DebuggerComponent.ScrollableDebuggerWindowBase
	{
		protected override void OnDrawScrollableWindow()
		{
			GUILayout.Label("<b>Player Behavioue Staticstic Info</b>");
			GUILayout.BeginVertical("box");
			{
				// Play time is measured from application start with unscaled real time, so pauses
				// and time scale do not affect it.
				DrawItem("游戏时长：", DateTimeUtilities.get_formatted_time_span(Time.realtimeSinceStartup));
				DrawItem("投币数量：", PerformanceTracker.Instance.coinDropCount.ToString());
				
				DrawItem("金币收集数量：", PerformanceTracker.Instance.goldCoinCollectCount.ToString());

				DrawItem("金币雨触发数量：", PerformanceTracker.Instance.coinShowerCount.ToString());
				DrawItem("墙触发数量：", PerformanceTracker.Instance.coinWallCount.ToString());
				
				DrawItem("大金币触发数量：", PerformanceTracker.Instance.giantCoinCount.ToString());
				DrawItem("大金币收集数量：", PerformanceTracker.Instance.giantCoinCollectCount.ToString());
				
				DrawItem("银币触发数量：", PerformanceTracker.Instance.silverCoinCreateCount.ToString());
				DrawItem("银币收集数量：", PerformanceTracker.Instance.silverCoinCollectCount.ToString());
				
				DrawItem("玩具掉落数量：", PerformanceTracker.Instance.prizeCreateCount.ToString());
				DrawItem("玩具收集数量：", PerformanceTracker.Instance.prizeCollectCount.ToString());
				
				DrawItem("特殊掉落触发次数：", PerformanceTracker.Instance.specialOccurCount.ToString());
				DrawItem("神秘礼盒触发次数：", PerformanceTracker.Instance.mysteryBoxOccurCount.ToString());
				DrawItem("现金掉落触发次数：", PerformanceTracker.Instance.cashOccurCount.ToString());
				
				DrawItem("获得经验值：", PerformanceTracker.Instance.xpCount.ToString());
				
				// Current shake points come from ShakeSystem; every other row here reads a counter
				// on PerformanceTracker.
				DrawItem("当前Shake点数：", ShakeSystem.Instance.CurrentShakePoints.ToString());
				DrawItem("Shake1使用次数：", PerformanceTracker.Instance.shakeSmallCount.ToString());
				DrawItem("Shake2使用次数：", PerformanceTracker.Instance.shakeMidCount.ToString());
				DrawItem("Shake3使用次数：", PerformanceTracker.Instance.shakeLargeCount.ToString());
			}
			GUILayout.EndVertical();
		}
	}

	/// <summary>
	/// Static helper shared by the cheat window, so it takes no window state.
	/// </summary>
	static void DrawCollectionSpawnButton(string collectionID)
	{
		GUILayout.BeginHorizontal();
		
			GUILayout.Label(collectionID);
			GUILayout.Label(string.Empty);

			if (GUILayout.Button("Spawn", GUILayout.Width(100f)))
			{
				PrizeManager.Instance.DebugSpawnPrizes(collectionID);
			}
		
		GUILayout.EndHorizontal();
	}
	
	/// <summary>
	/// Looks up the prefab by data ID on the current machine and spawns it with identity rotation
	/// and the RewardedChest spawn type.
	/// </summary>
	static void SpawnSpecialficCoin(string dataID, Vector3 pos)
	{
		var prefab = MachineManager.CurrentMachine.GetCoinPrefabByID(dataID);

		if (prefab == null)
		{
			return;
		}
		var coin = Coin.spawn(prefab, pos, Quaternion.identity, Coin.CoinSpawnType.RewardedChest);
		var collectable = coin.GetComponent<ItemCollectable>();
	}

	/// <summary>
	/// Registers each window under its menu path; the component then owns drawing them.
	/// </summary>
	void Start()
	{
		debugerComponent.RegisterDebuggerWindow("Coin Pusher/AB Test", m_ABTestInfoWindow);
		debugerComponent.RegisterDebuggerWindow("Coin Pusher/Player Behaviour", m_PlayerBehaviourStaticsticWindow);
		debugerComponent.RegisterDebuggerWindow("Coin Pusher/Cheat", m_CheatOperationWindow);
	}
}
