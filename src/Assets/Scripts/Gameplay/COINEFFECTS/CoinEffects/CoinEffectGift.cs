/*
 * Spawns the four coins of a gift effect at GiantItemSpawnTransform, each shifted by its entry in
 * GIFT_COIN_EFFECT_COIN_OFFSETS. While m_ftue_item_index points into m_ftue_items, coins come from
 * that scripted list in order. After that, each coin is either a silver coin or a special coin.
 * The index is loaded from player save on initialization and written back whenever AppMain raises
 * its before-save event, so the scripted sequence carries on across sessions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレゼントのコインエフェクトを処理する。
/// </summary>
public class CoinEffectGift : Module<CoinEffectGift>
{
  private const int NUM_OF_COINS_PER_GIFT_COIN_EFFECT = 4;
  private const int MIN_NUM_SILVER_COINS_PER_GIFT_COIN_EFFECT = 2;
  private const string FTUE_ITEM_INDEX_SAVE_KEY = "CoinEffectGift::FTUEItemIndex";

	/// <summary>
	/// Each Vector2 holds an X and Z shift from the spawn point, with the Y component applied to Z.
	/// Coin 0, for example, lands at x−1.00, z+0.55.
	/// </summary>
	private readonly static Vector2[] GIFT_COIN_EFFECT_COIN_OFFSETS = new Vector2[4] {
		new Vector2(-1.00f, 0.55f),
		new Vector2(-0.35f, 0.10f),
		new Vector2( 0.35f, 0.10f),
		new Vector2( 1.00f, 0.55f),
	};

	// FTUEを走らせるときに代わりに利用するアイテム。
	[SerializeField]
	private ItemCollectableID[] m_ftue_items;
	/// <summary>
	/// Index of the next scripted item. It only grows, by one for each coin drawn from
	/// m_ftue_items.
	/// </summary>
	private int m_ftue_item_index;

	//===============================================================
	// 基本動作

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();

		this.load();
		// The saved index is loaded before the save listener is attached, so the first save writes
		// back the restored value rather than 0.
		AppMain.on_before_save_event += this.on_before_save_listener;
	}

	//===============================================================
	// アプリケーションインターフェース

	/// <summary>
	/// コインエフェクトを適用する。
	/// </summary>
	public void apply()
	{
		// マシンがなければ適用しない。
		if (!MachineManager.HasCurrentMachine) {
			return;
		}

		List<int> lucky_item_index = null;
		// Coin positions come from GiantItemSpawnTransform, but every coin's rotation comes from
		// this ItemSpawnTransform.
		Transform spawn_transform = MachineManager.CurrentMachine.get_named_transform("ItemSpawnTransform");
		List<GameObject> special_coins = new List<GameObject>();

    for (int i = 0; i < NUM_OF_COINS_PER_GIFT_COIN_EFFECT; i++) {
			Vector3 position = MachineManager.CurrentMachine.get_named_transform("GiantItemSpawnTransform").position;
			position.x += GIFT_COIN_EFFECT_COIN_OFFSETS[i].x;
			position.z += GIFT_COIN_EFFECT_COIN_OFFSETS[i].y;

			if (m_ftue_items.is_index_valid(m_ftue_item_index)) {
			  // FTUEコインを出す。
			  GameObject coin_prefab = MachineManager.CurrentMachine.get_coin_prefab(this.m_ftue_items[this.m_ftue_item_index++]);
				Coin.spawn(coin_prefab, position, spawn_transform.rotation, Coin.CoinSpawnType.GiftEffect);
			} else {
			  // シルバーコインorスペシャルコインを出す。
			  if (lucky_item_index == null) {
          // This list is drawn once per apply, and only when a non-scripted coin is needed. The
          // call asks with 2, 0 and 3, and the results are matched against the coin index below.
          lucky_item_index = Utility.get_random_unique_numbers_from_range(MIN_NUM_SILVER_COINS_PER_GIFT_COIN_EFFECT, 0, NUM_OF_COINS_PER_GIFT_COIN_EFFECT - 1);
        }

        bool is_lucky = false;
        foreach(var lucky_index in lucky_item_index) {
          if (lucky_index == i) {
            is_lucky = true;
            break;
          }
        }

        // Coins whose index appears in that list get the silver prefab; the rest get a special
        // coin.
        GameObject default_coin_prefab = MachineManager.CurrentMachine.get_coin_prefab_from_type("Silver").gameObject;
        if (default_coin_prefab == null)
          is_lucky = false;

		    GameObject selected_coin_prefab = default_coin_prefab;
		    if (is_lucky == false) {
          // Up to ten draws look for a special prefab not yet used in this apply. If all ten
          // repeat, the last draw is spawned anyway, so duplicates are still possible.
          for (int j = 0; j < 10; j++) {
            selected_coin_prefab
                = MachineManager.CurrentMachine.get_random_special_coin_prefab().gameObject;
            if (!special_coins.Contains(selected_coin_prefab)) {
              special_coins.Add(selected_coin_prefab);
              break;
            }
          }
        }

        Coin.spawn(selected_coin_prefab, position, spawn_transform.rotation, Coin.CoinSpawnType.GiftEffect);
      }
    }
  }

	/// <summary>
	/// ローカルデータに保存する。
	/// </summary>
	private void save()
	{
		SavedDataManager.playerSave.set_int(CoinEffectGift.FTUE_ITEM_INDEX_SAVE_KEY, m_ftue_item_index);
	}

	/// <summary>
	/// ローカルデータから読み込む。
	/// </summary>
	private void load()
	{
		// A missing key starts the scripted sequence at 0.
		m_ftue_item_index = SavedDataManager.playerSave.get_int(CoinEffectGift.FTUE_ITEM_INDEX_SAVE_KEY, 0);
	}

	//===============================================================
	// リスナー

	private void on_before_save_listener()
	{
		this.save();
	}

	//===============================================================
	// 条件リスト

  [System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (GIFT_COIN_EFFECT_COIN_OFFSETS.Length != NUM_OF_COINS_PER_GIFT_COIN_EFFECT) {
		  Debug.LogError("CoinEffectGift: GIFT_COIN_EFFECT_COIN_OFFSETS.Length != NUM_OF_COINS_PER_GIFT_COIN_EFFECT!");
		}
	}
}
