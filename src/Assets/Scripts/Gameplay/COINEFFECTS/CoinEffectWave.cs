/*
 * Replays a recorded arrangement of coins as a tiered coin wave. set_coin_wave_selection takes a
 * snapshot of the position and rotation of each given object that carries a Coin and stores it in
 * m_coin_wave_object_data. activate then runs a coroutine that spawns a fresh coin at each
 * snapshot, holds it with Rigidbody constraints for m_coin_wave_constraint_duration seconds, and
 * then frees it. The machine's CoinWaveLandingTrigger is switched on for the whole run and off at
 * its end. The data list must be filled, by the selection call or in the inspector, before
 * activate runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コインウェーブ時再生される、コインウェーブひな壇演出の処理。
/// 
/// 主要機能は以下の通り。
/// * 指定した座標にコインを生成する。
/// * コインが生成した座標は一定時間、落下しない（始まって1.35秒間までは落ちない）。
/// * 一定時間後にコインを落下させる。
/// </summary>
public sealed class CoinEffectWave : Module<CoinEffectWave>
{
  //==============================================================================

  /// <summary>
  /// 1つのコインの情報を保持する構造体。
  /// ひな壇演出のために並べておいたコインの状況を記録するために利用する。
  /// </summary>
  [Serializable]
  public class CoinWaveObjectData
  {

    /// <summary>
    /// 座標
    /// </summary>
    public Vector3 Position;

    /// <summary>
    /// 回転情報
    /// </summary>
    public Quaternion Rotation;

    public CoinWaveObjectData(Vector3 position, Quaternion rotation)
    {
      this.Position = position;
      this.Rotation = rotation;
    }
  } // class CoinWaveObjectData

  //==============================================================================
  // インスペクター上設定

  /// <summary>
  /// コインがスポーンした状態で止まる時間。
  /// </summary>
  [SerializeField]
  private float m_coin_wave_constraint_duration = 1.35f;

  //==============================================================================
  // インスペクター上設定（だが自動登録される）データ

  [SerializeField]
  public List<CoinWaveObjectData> m_coin_wave_object_data = null;

  //==============================================================================
  // インスタンス変数

  /// <summary>
  /// 今さっき生成したコインインスタンスのリスト（拘束解除用）。
  /// </summary>
  private List<ItemCollectable> tempCoinList = null;

  //==============================================================================

  /// <summary>
  /// コインウェーブひな壇演出を始めるためにセットする。
  /// </summary>
  /// <param name="coin_wave_objects">事前に登録されていたコインのゲームオブジェクト群(nullの場合はスルー)</param>
  public void set_coin_wave_selection(GameObject[] coin_wave_objects)
  {
    if (coin_wave_objects == null || coin_wave_objects.Length == 0) {
      return;
    }

		// A fresh list replaces earlier data only when the array has at least one entry. Entries
		// that are null or lack a Coin are skipped, so the list can end up shorter than the array,
		// or empty.
		m_coin_wave_object_data = new List<CoinWaveObjectData>();
    for (int index = 0; index < coin_wave_objects.Length; ++index) {
      if (coin_wave_objects[index] == null) {
        continue;
      }
      Coin coin_object = coin_wave_objects[index].GetComponent<Coin>();
      if (coin_object == null) {
        continue;
      }
			m_coin_wave_object_data.Add(new CoinWaveObjectData(
          coin_object.transform.position,
          coin_object.transform.rotation
        ));
    }
  }

  /// <summary>
  /// The inspector context-menu entry starts the wave by hand.
  /// </summary>
  [ContextMenu("Excute")]
  public void activate()
  {
    StartCoroutine(this.activate_coroutine());
  }

  /// <summary>
  /// 登録されていたコインを再現するコルーチン。
  /// </summary>
  public IEnumerator activate_coroutine()
  {
    // Without a current machine the coroutine ends before it touches the landing trigger or spawns
    // anything.
    Machine machine = MachineManager.CurrentMachine;
    if (machine == null) {
      yield break;
    }

    // コインウェーブ落下エリアを有効にする。
    machine.CoinWaveLandingTrigger.gameObject.SetActive(true);

    // 登録されていたコインの情報からクローンのコインを生成していく。
    if (tempCoinList == null) {
      tempCoinList = new List<ItemCollectable>();
    } else {
      // tempCoinList is shared between runs, so coins still held by an earlier run are released
      // here before the list is reused for this run's coins.
      for (int index = 0; index < tempCoinList.Count; ++index) {
        if (tempCoinList[index] != null) {
          tempCoinList[index].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
      }
      tempCoinList.Clear();
    }

    for (int i = 0; i < m_coin_wave_object_data.Count; i++) {
      CoinWaveObjectData object_info = m_coin_wave_object_data[i];
      // Every record spawns one coin, so a list of 12 records yields 12 coins in record order.
      ItemCollectable item = machine.CreateItem("Basic", null, false, true);

      item.transform.position = object_info.Position;
      item.transform.rotation = object_info.Rotation;

      // Locking X/Z position and X/Z rotation keeps each coin over its recorded spot and level.
      // Only vertical movement and spin about Y stay free until the release below.
      RigidbodyConstraints constraints = (
        RigidbodyConstraints.FreezePositionX |
        RigidbodyConstraints.FreezePositionZ |
        RigidbodyConstraints.FreezeRotationX |
        RigidbodyConstraints.FreezeRotationZ
      );
      item.GetComponent<Rigidbody>().constraints = constraints;

      // The coin is registered with ItemStorage and also kept in tempCoinList so that the release
      // step can find it.
      MSingletonMonoBehaviour<ItemStorage>.Instance.add_item_collectable(item);
      tempCoinList.Add(item);
    }

    // With the default value of 1.35, the coins stay constrained for 1.35 seconds of scaled game
    // time.
    yield return new WaitForSeconds(m_coin_wave_constraint_duration);

    // 空中で止めていたコインインスタンスを解除する。
    for (int index = 0; index < tempCoinList.Count; ++index) {
      // Coins destroyed during the wait are null here and are skipped.
      if (tempCoinList[index] != null) {
        tempCoinList[index].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
      }
    }

    // コインウェーブ落下エリアを無効にする。
    machine.CoinWaveLandingTrigger.gameObject.SetActive(false);
  }//public IEnumerator activate_coroutine()
} // class CoinEffectWave
