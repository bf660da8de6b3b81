/*
 * Plays an earthquake. Every collectable on the field gets its own coroutine that may add a small
 * +Y, −Z velocity kick after a delay set by its Z position. A separate coroutine jolts the camera
 * over four frames. IsEarthquakeInProgress stays true from the start until the camera coroutine
 * finishes its one-second pause, and then CoinEffectGiant.spawn_coins_after_earthquake is called.
 * The camera's starting local rotation is captured at initialization and restored after the shake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム落下物の速度に影響を与え、
/// また、カメラ演出等を用いるアクション等を実行する。
/// </summary>
public class EarthquakeSystem : Module<EarthquakeSystem>
{
  /// <summary>
  /// アイテム落下物の速度を変更すべき最小Z座標
  /// </summary>
  private const float MIN_Z_FOR_QUAKE = -2.1f;

  /// <summary>
  /// アイテム落下物の速度を変更すべき最大Z座標
  /// </summary>
  private const float MAX_Z_FOR_QUAKE = 0.3f;

  /// <summary>
  /// 地震エフェクトを利用した時に、ギガコインが表示されるまでの時間。
  /// </summary>
  private const float EARTHQUAKE_PAUSE_BEFORE_COIN_SPAWN = 1f;

  /// <summary>
  /// Seconds of delay per unit of Z between an item and MAX_Z_FOR_QUAKE.
  /// </summary>
  private const float EARTHQUAKE_CONVERT_Z_DISTANCE_TO_DELAY = 0.15f;
  private const float EARTHQUAKE_TOP_LAYER_TY_THRESHOLD = 0.12f;

  [SerializeField]
  private Camera m_camera_to_shake;
  /// <summary>
  /// カメラのシェイクアクションの各段階のカメラ回転
  /// </summary>
  private readonly static Vector3[] EARTHQUAKE_CAMERA_SHAKE_STAGES = new Vector3[4] {
    new Vector3( 1.0f,  1.0f,  0.0f),
    new Vector3(-2.0f,  0.0f,  0.0f),
    new Vector3( 2.0f, -2.0f,  0.0f),
    new Vector3(-2.0f,  0.0f,  0.0f),
  };

  /// <summary>
  /// 床に落下するアイテムの速度修正
  /// </summary>
  private readonly static Vector3 EARTHQUAKE_VELOCITY_FLOOR
      = new Vector3(0f, 2.25f, -1.0f);

  /// <summary>
  /// 土台以外に優先で落下している物の速度修正
  /// </summary>
  private readonly static Vector3 EARTHQUAKE_VELOCITY_TOP_LAYERS
      = new Vector3(0f, 3f, -1.50f);

  /// <summary>
  /// 落下している全てのアイテムへの速度修正
  /// </summary>
  private readonly static Vector3 EARTHQUAKE_VELOCITY
      = new Vector3(0f, 0.18f, -0.08f);

  private Transform m_camera_transform;

  private Vector3 m_starting_camera_rotation = Vector3.zero;

  public bool IsEarthquakeInProgress { get; private set; }

  protected override void AttemptToInitialize()
  {
    base.AttemptToInitialize();
    // m_camera_to_shake must be assigned in the inspector before initialization runs.
    this.m_camera_transform = m_camera_to_shake.transform;
    this.m_starting_camera_rotation = this.m_camera_transform.localEulerAngles;
  }

  /// <summary>
  /// 地震演出を開始する。
  /// </summary>
  public void do_earthquake_effect()
  {
    // The flag is set before any coroutine starts, and only the camera coroutine clears it.
    IsEarthquakeInProgress = true;

    // フィールド上のアイテムの速度を増加
		foreach (var item in MSingletonMonoBehaviour<ItemStorage>.Instance.CollectablesOnField) {
      Badge badge = item as Badge;
      if (badge != null)
        this.StartCoroutine(apply_earthquake_velocity_coroutine(badge.gameObject));
      else if (item != null)
        this.StartCoroutine(apply_earthquake_velocity_coroutine(item.gameObject));
		}

		// カメラ揺れを地震風にするためのコルーチンを動かす。
		StartCoroutine(this.earthquake_camera_shake_coroutine());
	}

	/// <summary>
	/// 地震エフェクトを適用するための
	/// カメラを地震風に見せ掛けるためのコルーチン実装
	/// </summary>
	private IEnumerator earthquake_camera_shake_coroutine()
	{
    if (SavedDataManager.playerSave.vibrationON) {
      Handheld.Vibrate();
    }

    // The four rotations sum to (−1, −1, 0) degrees and are applied one per frame in the camera's
    // local space. The reset below removes that net tilt.
    this.m_camera_transform.Rotate(EARTHQUAKE_CAMERA_SHAKE_STAGES[0]);
    yield return new WaitForEndOfFrame();
		this.m_camera_transform.Rotate(EARTHQUAKE_CAMERA_SHAKE_STAGES[1]);
    yield return new WaitForEndOfFrame();
    this.m_camera_transform.Rotate(EARTHQUAKE_CAMERA_SHAKE_STAGES[2]);
    yield return new WaitForEndOfFrame();
    this.m_camera_transform.Rotate(EARTHQUAKE_CAMERA_SHAKE_STAGES[3]);
    yield return new WaitForEndOfFrame();

    // 再度カメラの傾きをリセットする。
    this.m_camera_transform.localEulerAngles = m_starting_camera_rotation;

    // Coins are spawned only after this one-second pause, which follows the camera reset.
    yield return new WaitForSeconds(EARTHQUAKE_PAUSE_BEFORE_COIN_SPAWN);

    this.IsEarthquakeInProgress = false;
    CoinEffectGiant.Instance.spawn_coins_after_earthquake();
	}

	private IEnumerator apply_earthquake_velocity_coroutine(GameObject target)
	{
	  if (target == default(GameObject)) {
	    yield break;
    }

    Transform target_transform = target.transform;
    Rigidbody target_rigid_body = target.GetComponent<Rigidbody>();

    // For example, an item at z = −0.7 is 1.0 from MAX_Z_FOR_QUAKE and waits 0.15 s.
    float distance_from_coin_drop_area
        = MAX_Z_FOR_QUAKE - target_transform.position.z;

    // Only items with z above −2.1 are affected; items at or behind that line get no kick.
    if (target_transform.position.z - MIN_Z_FOR_QUAKE > 0) {
      yield return new WaitForSeconds(
        distance_from_coin_drop_area * EARTHQUAKE_CONVERT_Z_DISTANCE_TO_DELAY
      );

      if (target_rigid_body == default(Rigidbody)) {
        yield break;
      }

      // The same test repeats after the wait because the item may have moved in the meantime. The
      // kick is scaled by the MegaCoinHitPower upgrade but never below 1×, so a value of 2.5 gives
      // (0, 0.45, −0.2).
      if (target_transform.position.z + (-MIN_Z_FOR_QUAKE) > 0) {
        // 地震アクション発生時のコイン加速処理
        target_rigid_body.velocity += EARTHQUAKE_VELOCITY * Mathf.Max(1.0f, MSingletonMonoBehaviour<Progression>.Instance.GetUpgradePropertyByType(UpgradeType.MegaCoinHitPower));
      }
    }
	}
}
