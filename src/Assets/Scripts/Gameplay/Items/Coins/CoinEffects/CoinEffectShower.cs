/*
 * Rains coins onto the current machine in repeated passes over a 3×3 grid with the centre cell
 * left empty, placing one coin every 0.1 seconds. Each apply call starts a named coroutine through
 * CoroutineManager and queues its name. When the machine closes, on_machine_close_listener stops
 * every queued name; init must be called once to subscribe that listener. An optional callback
 * fires once, as soon as the number of coins still to spawn drops to a given threshold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 複数コインの降り注ぎエフェクトを再生するクラス。
/// </summary>
public class CoinEffectShower : MSingletonNormal<CoinEffectShower>
{
	//==============================================================================
	// 定数

	/// <summary>
	/// コインの行数、1行のコイン数
	/// </summary>
	private const int COIN_ROWS_PER_SHOWER = 3;
	private const int COINS_PER_SHOWER_ROW = 3;

	/// <summary>
	/// 基本画面を埋めるための基本コイン数
	/// </summary>
	private const int BONUS_COIN_SHOWER_BASE_COUNT = COIN_ROWS_PER_SHOWER * COINS_PER_SHOWER_ROW - 1;

  /// <summary>
  /// 各候補の生成時間ずらし
  /// </summary>
  private const float COIN_SHOWER_SPAWN_STAGGER_X = 0.25f;

  /// <summary>
  /// 次回コイン生成までの時間
  /// </summary>
  private const float COIN_SHOWER_INTERVAL = 0.1f;
  private const float COIN_SHOWER_BONUS_INTERVAL = 0.2f;

  /// <summary>
  /// コインが表示される位置
  /// </summary>
  private readonly static Vector3 COIN_SHOWER_SPAWN_OFFSET = new Vector3(0.31f, 1.4f, 2.6f);
  /// <summary>
  /// Spacing between grid cells: columns are 0.46 apart in X and rows 0.25 apart in Z, which puts
  /// the columns at +0, +0.46 and +0.92.
  /// </summary>
  private readonly static Vector3 COIN_SHOWER_SPAWN_STRIDE = new Vector3(0.46f, 0f, 0.25f);

  /// <summary>
  /// コインが飛び出してくる方向
  /// </summary>
  private readonly static Vector3 COIN_SHOWER_VELOCITY_MODIFIER = new Vector3(0f, 0f, 0.1f);

  private readonly static Vector3 COIN_SHOWER_BONUS_OFFSET_MODIFIER_MAX = new Vector3(0.92f, 0f, 0.5f);

  //==============================================================================
  // インスタンスメンバ変数

	/// <summary>
	/// 降り注ぎエフェクトのコルーチンに割り当てる名前接尾辞のカウンタ
	/// </summary>
  private uint m_coroutine_counter = 0;

	/// <summary>
	/// アプリケーション側で止めたとき（ex:マシンを閉じるなど）のためのキュー
	/// </summary>
  private Queue<string> m_coroutine_queue = new Queue<string>();

  /// <summary>
  /// Raised once per accepted apply call, after the shower coroutine has started. Calls rejected
  /// for lack of a machine raise nothing.
  /// </summary>
  public static event System.Action OnCoinShowerApplyEvent;

	//==============================================================
	// アプリケーションインターフェース。

  public void init()
  {
    MachineManager.onMachineCloseEvent += this.on_machine_close_listener;
  }

	/// <summary>
	/// コイン大量生成演出を開始する。
	/// </summary>
  public void apply(int? specific_num_coins = null, Action callback = null, int coins_remaining_or_less_at_which_to_call_it = 0, GameObject coin_prefab = null)
  {
    // マシンがない場合は適用しない。
    if (!MachineManager.HasCurrentMachine) {
      return;
    }

    // コインの種類が指定されていない場合はmachineで定義されているデフォルトの物を利用する。
    if (coin_prefab == null) {
      coin_prefab = MachineManager.CurrentMachine.get_default_coin_prefab();
		}
		
		// The counter gives each coroutine a distinct name, so stop_coroutine can target one
		// shower. The third call, for example, is named "coin_shower_coroutine3".
		this.m_coroutine_counter++;

    string coroutine_name = "coin_shower_coroutine" + m_coroutine_counter.ToString();
    m_coroutine_queue.Enqueue(coroutine_name); //実行コルーチンを一つ追加する。

    CoroutineManager.Instance.start_coroutine(
        this,
        coroutine_name,
        this.coin_shower_coroutine(specific_num_coins, callback, coins_remaining_or_less_at_which_to_call_it, coin_prefab)
      );

    // 適用を通知する。
    if(CoinEffectShower.OnCoinShowerApplyEvent != null)
    {
      CoinEffectShower.OnCoinShowerApplyEvent();
    }
  }

	/// <summary>
	/// コイン大量生成演出の本体コルーチン。
	/// </summary>
	private IEnumerator coin_shower_coroutine(int? specific_num_coins, Action callback, int coins_remaining_or_less_at_which_to_call_it, GameObject coin_prefab)
  {
    if (MSingletonMonoBehaviour<AppMain>.Instance.turnOnStatistic) {
      MSingletonMonoBehaviour<PerformanceTracker>.Instance.coinShowerCount++;
    }

    // コイン生成の開始点となるTransform
    Transform initial_item_spawn_transform = MachineManager.CurrentMachine.get_named_transform("InitialItemSpawnTransform");

    Vector3 offset_location = initial_item_spawn_transform.position;
    Coin coin = null;

    offset_location.x += COIN_SHOWER_SPAWN_OFFSET.x;
    offset_location.y += COIN_SHOWER_SPAWN_OFFSET.y;
    offset_location.z += COIN_SHOWER_SPAWN_OFFSET.z;

    bool has_callback_been_called = false;

    // スポーン数を設定する。
    int coin_index = 0;
    // With no explicit count, the total comes from the CoinShowerExtraCoin upgrade value,
    // truncated to int. A count of zero or less spawns nothing and never calls the callback.
    int num_coins = specific_num_coins == null ? (int)MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.CoinShowerExtraCoin) : specific_num_coins.Value;
    // Each outer pass walks the grid once and places up to eight coins. For example, 10 coins fill
    // one full pass and then row 0, columns 0 and 1, of a second pass.
    while (coin_index < num_coins) {
      Vector3 new_position = offset_location;

      for (int row = 0; row < COIN_ROWS_PER_SHOWER && coin_index < num_coins; row++) {
        for (int col = 0; col < COINS_PER_SHOWER_ROW && coin_index < num_coins; col++) {
          // Skipping the centre cell leaves 8 cells per pass, which matches
          // BONUS_COIN_SHOWER_BASE_COUNT.
          if (row == 1 && col == 1)
            continue;

          new_position = offset_location;

          new_position.x += col * COIN_SHOWER_SPAWN_STRIDE.x;

          // 中間レーンにはcol 0と2をスタガーする
          if (row == 1) {
            if (col == 0) {
              new_position.x += CoinEffectShower.COIN_SHOWER_SPAWN_STAGGER_X;
            } else if (col == 2) {
              new_position.x -= CoinEffectShower.COIN_SHOWER_SPAWN_STAGGER_X;
            }
          }

          new_position.z += row * COIN_SHOWER_SPAWN_STRIDE.z;

					coin = Coin.spawn(
              coin_prefab,
              new_position,
              initial_item_spawn_transform.rotation,
              Coin.CoinSpawnType.ShowerEffect
            );

          // When Coin.spawn returns null, the velocity nudge and arrive_from_shower are skipped,
          // but the coin still counts toward num_coins.
          if (coin != default(Coin)) {
            coin.GetComponent<Rigidbody>().velocity += COIN_SHOWER_VELOCITY_MODIFIER;
            coin.arrive_from_shower();
          }

          coin_index++;

          // 残りコイン数が指定数以下になったらコールバックを呼ぶ。
          if (callback != null && !has_callback_been_called) {
            // With 10 coins and a threshold of 3, the callback runs right after the 7th coin. The
            // default threshold of 0 makes it run after the last coin.
            int coins_remaining = num_coins - coin_index;
            if (coins_remaining <= coins_remaining_or_less_at_which_to_call_it) {
              callback();
              has_callback_been_called = true;
            }
          }

          // Each coin waits 0.1 s and each finished pass adds another 0.1 s, so a full pass of 8
          // coins takes about 0.9 s.
          yield return new WaitForSeconds(CoinEffectShower.COIN_SHOWER_INTERVAL);
        }
      }
      yield return new WaitForSeconds(CoinEffectShower.COIN_SHOWER_INTERVAL);
    }
    // When a shower finishes normally, this removes one name from the front of the queue, keeping
    // the queue length equal to the number of showers still running.
    m_coroutine_queue.Dequeue();
		yield break;
  }

  //============================================================================
  // EVENT LISTENERS

  private void on_machine_close_listener()
  {
    // A shower stopped by name never reaches its own Dequeue, so emptying the queue here keeps
    // that count consistent.
    while (m_coroutine_queue.Count > 0) {
      string coroutine_name = this.m_coroutine_queue.Dequeue();
      CoroutineManager.Instance.stop_coroutine(this, coroutine_name);
    }
  }
}
