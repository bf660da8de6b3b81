/*
 * Builds, animates, collapses and pays out a tower of coin physics objects, driven by a
 * CoinTowerState value that is also kept in PlayerPrefs. DisplayCoinTower either queues a request
 * in a persisted pending count or calls CreateTower. CreateTower lays out the tower below the
 * floor, and DisplayCoinTower then tweens it up into place and hands it to physics as Intact.
 * Update watches the tower pass a z threshold and tilt, and CollapseCoinTower frees the coins. A
 * 1.5 second timer then pays for coins that fell below y = 0 and starts any queued tower, while
 * the before-save handler and the loader carry the state across sessions.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoinTowerCreator : Module<CoinTowerCreator> {
    public enum CoinTowerState
    {
        NoCoinTower = 1,
        Generating = 2,
        Intact = 3,
        EnterCollapseZone = 4,
        Collapse = 5
    }

    public static event Action<int> on_coin_tower_collected_event;

    /// <summary>
    /// COIN_RADIUS and COIN_HEIGHT set the ring spacing and the layer spacing used by CreateTower.
    /// </summary>
    const float COIN_RADIUS = 0.158f;
    const float COIN_HEIGHT = 0.07f;
    /// <summary>
    /// The tower rests at y = 0.05 and z = -1.55; the rise tween, the overlap sphere and the load
    /// defaults all use these.
    /// </summary>
    const float FINAL_Y_OFFSET = 0.05f;
    /// <summary>
    /// Radius of the sphere searched for layer-9 items before the tower rises.
    /// </summary>
    const float DOOR_RADIUS = 0.5f;
    const float DOOR_Z_OFFSET = -1.55f;
    const int COIN_COUNT_PER_STACK = 5;
    const int COIN_STACK_COUNT = 20;
    const float COLLAPSE_ANGLE = 17f;

    const string CoinTowerStateSaveKey = "CoinTowerState";

    [SerializeField]
    private GameObject coinPrefab;

    [SerializeField]
    private PhysicMaterial coinTowerPhysicMaterial;

    /// <summary>
    /// Degrees each layer is turned relative to the one below; with 5, layer 10 is turned 50
    /// degrees.
    /// </summary>
    [SerializeField]
    private float angleBetweenLayer = 5f;

    /// <summary>
    /// Platform under the tower, raised and spun together with it.
    /// </summary>
    [SerializeField]
    private Transform baseItem;

    public CoinTowerState CurrentState { get { return currentSate; } }
    /// <summary>
    /// True from Generating through EnterCollapseZone; false with no tower and during Collapse.
    /// </summary>
    public bool CurrentHasCoinTower
    {
        get
        {
            return currentSate == CoinTowerState.EnterCollapseZone || currentSate == CoinTowerState.Generating || currentSate == CoinTowerState.Intact;
        }
    }
    Vector3 forcePosGizmos = Vector3.zero;
    /// <summary>
    /// Coin rigidbodies kept across towers: created on the first build and reused by later builds
    /// in the same index order.
    /// </summary>
    List<Rigidbody> coinList = null;
    GameObject currentCoinTower = null;
    CoinTowerState currentSate = CoinTowerState.NoCoinTower;

    /// <summary>
    /// Counts collected "1008" coins above level 8, capped at 3, and persisted.
    /// </summary>
    int premiumCurrencyCollectCounter = 0;

    /// <summary>
    /// Colliders moved off layer 9, kept so ResetOverlapColliderLayer can move them back.
    /// </summary>
    List<Collider> overlapItems;
    /// <summary>
    /// Pending payout timer after a collapse; cancelled when the payout has to happen early.
    /// </summary>
    AK.Timer coinTowerTimer = null;

    /// <summary>
    /// Tilt window on eulerAngles.x, which Unity reports in 0 to 360: values between 2 and 358 mean
    /// tipped more than 2 degrees either way.
    /// </summary>
    float collapseRotBound_01 = 358f;
    float collapseRotBound_02 = (1f + 1f);
    /// <summary>
    /// z = -1.65, 0.1 beyond the door line.
    /// </summary>
    float collapsePosZ = (DOOR_Z_OFFSET - 0.1f);
    /// <summary>
    /// Makes the tip-over push in Update happen once per tower; CreateTower clears it.
    /// </summary>
    bool deactiveCapsuleCollider = false;

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();

        AppMain.on_before_save_event += SaveCoinTowerOnFiled;
        CoinManager.on_coin_collected_event += on_coin_collected_listener;

        LoadCoinTowerOnFiled();
    }

    private void LoadCoinTowerOnFiled()
    {
        // A missing key reads as NoCoinTower.
        currentSate = (CoinTowerState)PlayerPrefs.GetInt(CoinTowerStateSaveKey, (int)CoinTowerState.NoCoinTower);
        if (currentSate == CoinTowerState.Intact)
        {
            // The defaults put the tower at its resting spot in front of the door.
            Vector3 pos = new Vector3(
                PlayerPrefs.GetFloat("CoinTowerStateX", 0),
                PlayerPrefs.GetFloat("CoinTowerStateY", FINAL_Y_OFFSET),
                PlayerPrefs.GetFloat("CoinTowerStateZ", DOOR_Z_OFFSET)
                );
            // CreateTower leaves the tower below the floor and kinematic; the saved position, an
            // upright rotation and dynamic physics replace that, skipping the rise animation.
            if (CreateTower() == true)
            {
                currentCoinTower.transform.position = pos;
                currentCoinTower.transform.rotation = Quaternion.identity;
                currentCoinTower.GetComponent<Rigidbody>().isKinematic = false;
            }
        }
        else if (currentSate == CoinTowerState.Generating)
        {
            // A rise interrupted by a save is restarted from the beginning; the state is reset
            // first because DisplayCoinTower would otherwise only queue.
            currentSate = CoinTowerState.NoCoinTower;
            DisplayCoinTower();
        }
        else
        {
            // With no tower to restore, one queued tower, if any, is started.
            HandlePendingTower();
        }

        premiumCurrencyCollectCounter = PlayerPrefs.GetInt("CoinTower::PremiumCurrencyCounter", 0);
    }

    private void SaveCoinTowerOnFiled()
    {
        // A collapse in progress is settled right away: the payout runs now, and ItemStorage then
        // saves the collectables on the field.
        if (currentSate == CoinTowerState.Collapse)
        {
            if (coinTowerTimer.isCompleted == false)
            {
                coinTowerTimer.Cancel();
            }
            HandleCoinTowerReward();
            currentSate = CoinTowerState.NoCoinTower;

            MSingletonMonoBehaviour<ItemStorage>.Instance.save_collectables_on_field();
        }

        // A tower that is standing or sliding out is stored as Intact with its position, in memory
        // too; if it is still past z -1.6, Update puts it back into EnterCollapseZone on the next
        // frame.
        if (currentSate == CoinTowerState.Intact || currentSate == CoinTowerState.EnterCollapseZone)
        {

            if (currentCoinTower != null)
            {
                Vector3 pos = currentCoinTower.transform.position;
                PlayerPrefs.SetFloat("CoinTowerStateX", (pos.x));
                PlayerPrefs.SetFloat("CoinTowerStateY", (pos.y));
                PlayerPrefs.SetFloat("CoinTowerStateZ", (pos.z));
                currentSate = CoinTowerState.Intact;
            }

        }


        PlayerPrefs.SetInt(CoinTowerStateSaveKey, (int)currentSate);
        PlayerPrefs.SetInt("CoinTower::PremiumCurrencyCounter", premiumCurrencyCollectCounter);
    }

    /// <summary>
    /// Stored only in PlayerPrefs, so each ++ or -- reads and then writes the key.
    /// </summary>
    public int PendingCoinTowerCount
    {
        get { return PlayerPrefs.GetInt("CoinTower::PendingTowerCount", 0); }
        private set { PlayerPrefs.SetInt("CoinTower::PendingTowerCount", value); }
    }


    public void DisplayCoinTower(Action onDisplayComplete = null)
    {
        // While a tower is generating, standing or in the collapse zone, the request is only
        // queued.
        if (currentSate != CoinTowerState.NoCoinTower && currentSate != CoinTowerState.Collapse)
        {
            ++PendingCoinTowerCount;
            return;
        }
        else
        {
            // A collapsing tower is paid out immediately instead of waiting for its timer; the
            // pending queue is not consumed here.
            if (currentSate == CoinTowerState.Collapse)
            {
                if (coinTowerTimer.isCompleted == false)
                {
                    coinTowerTimer.Cancel();
                }
                HandleCoinTowerReward();
            }
        }

        if (CreateTower() == true)
        {
            currentSate = CoinTowerState.Generating;
            // The base starts at the tower's start height, y = -3.4, and rises to 0 with it.
            baseItem.SetPosY(currentCoinTower.transform.position.y);
            baseItem.gameObject.SetActive(true);
            MachineManager.CurrentMachine.CurrentCoinTowerDoor.OpenCoinTowerDoor();
            // Layer-9 items around the resting spot are moved to layer 26 while the door opens.
            bool isOverlapItemChanged = ChangeOverlapColliderLayer(DOOR_RADIUS);
            Sequence sequence = DOTween.Sequence();

            // When items were moved, the sequence waits 2 seconds first; the restore callback is
            // appended after that interval and before the rise, so with no items moved it runs at
            // once.
            if(isOverlapItemChanged)
                sequence.PrependInterval(2);
            sequence.AppendCallback(ResetOverlapColliderLayer);
            // The rise, the base move and both 360 degree spins all last 2 seconds and run
            // together.
            sequence.Append(currentCoinTower.transform.DOMoveY(FINAL_Y_OFFSET, 2));
            sequence.Join(baseItem.transform.DOMoveY(0, 2));
            sequence.Join(baseItem.transform.DORotate(new Vector3(0, 360, 0), 2, RotateMode.WorldAxisAdd));
            // OnComplete of the last joined tween ends the rise: physics takes over, the door
            // resets, the state becomes Intact and layers are restored again before the caller's
            // callback.
            sequence.Join(currentCoinTower.transform.DORotate(new Vector3(0, 360, 0), 2, RotateMode.WorldAxisAdd).OnComplete(() =>
            {
                currentCoinTower.GetComponent<Rigidbody>().isKinematic = false;
                MachineManager.CurrentMachine.CurrentCoinTowerDoor.ResetTowerDoor();
                currentSate = CoinTowerState.Intact;
                ResetOverlapColliderLayer();
                if(null != onDisplayComplete)
                    onDisplayComplete();
            }));
        }

        // Logged for every tower built or attempted above level 8, but not for queued requests,
        // which return earlier.
        if (MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel > 8)
        {
            MSingletonNormal<FlurryAnalysis>.Instance.LogFirstTimeTriggerCoinTower(MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel);
        }
    }

    private bool ChangeOverlapColliderLayer(float radius)
    {
        bool isOverlapItemChange = false;
        // The sphere is centred where the tower will rest.
        Vector3 position = new Vector3(0, FINAL_Y_OFFSET, DOOR_Z_OFFSET);
        Collider[] items = Physics.OverlapSphere(position, radius);

        // The list is reused, and each call replaces the previous record.
        if (null == overlapItems) overlapItems = new List<Collider>();
        else overlapItems.Clear();

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].gameObject.layer == 9)
            {
                overlapItems.Add(items[i]);
                items[i].gameObject.layer = 26;
                isOverlapItemChange = true;
            }
        }

        return isOverlapItemChange;
    }

    private void ResetOverlapColliderLayer()
    {
        if (null == overlapItems) return;

        for (int i = 0; i < overlapItems.Count; i++)
        {
            // Items destroyed since being recorded compare equal to null and are skipped; the list
            // is not cleared, so calling this twice is harmless.
            if (overlapItems[i] != null)
            {
                overlapItems[i].gameObject.layer = 9;
            }
        }
    }

    private bool CreateTower()
    {
        // Five coins per layer and 20 layers give 100 coins.
        int angleCount_perStack = 5;
        int stackCount = 20;
        // stackAngle is half the angle between neighbours: pi/5, or 36 degrees, so neighbours sit
        // 72 degrees apart.
        float stackAngle = Mathf.PI / angleCount_perStack;
        // Ring radius 0.158 / sin 36° ≈ 0.269 puts neighbouring centres 2 × 0.269 × sin 36° =
        // 0.316 apart, exactly twice COIN_RADIUS, so the five coins touch.
        float radius = COIN_RADIUS / Mathf.Sin(stackAngle);
        // Height 0.07 × 20 = 1.4; width (0.269 + 0.158) × 2 ≈ 0.854.
        float tower_height = COIN_HEIGHT * stackCount;
        float tower_width = (radius + COIN_RADIUS) * 2f;
        // Start y is -1.4 - 2 = -3.4, so the top of the tower begins 2 units below the floor.
        Vector3 startPos = new Vector3(0, (-tower_height - 2), DOOR_Z_OFFSET);

        // Create a parent for every coin
        if (currentCoinTower == null)
        {
            // The parent and its components are created only once and reused by every later tower.
            currentCoinTower = new GameObject("Coin Tower");

            // Added a "Box" Collider
            BoxCollider towerCollider = currentCoinTower.AddComponent<BoxCollider>();
            towerCollider.sharedMaterial = coinTowerPhysicMaterial;
            // Box centre y = 0.7 - 0.035 = 0.665, half the height less half of COIN_HEIGHT.
            towerCollider.center = new Vector3(0, tower_height / 2 - 0.035f, 0);
            towerCollider.size = new Vector3(tower_width, tower_height, tower_width);
            // Layer 25 is the layer CoinTowerCollapseTrigger reacts to.
            currentCoinTower.layer = 25;

            // Added a "Rigidbody" to control the collapse
            currentCoinTower.AddComponent<Rigidbody>();
            CoinTower coinTower = currentCoinTower.AddComponent<CoinTower>();

            // Added a "Capsule" Collider for the door
            GameObject colliderObject = new GameObject("Capsule Collider");
            colliderObject.transform.SetParent(currentCoinTower.transform);
            CapsuleCollider capsule = colliderObject.AddComponent<CapsuleCollider>();
            capsule.sharedMaterial = coinTowerPhysicMaterial;
            // Capsule radius ≈ 0.427 and height 1.4 + 0.854 ≈ 2.254, so its rounded ends reach
            // past the box.
            capsule.radius = radius + COIN_RADIUS;
            capsule.height = tower_height + (radius + COIN_RADIUS) * 2;
            capsule.center = new Vector3(0, tower_height / 2 - 0.035f, 0);
            colliderObject.layer = 28;

            // Stored on the CoinTower component so Update and CollapseCoinTower can switch it off.
            coinTower.capsuleCollider = capsule;
        }

        {
            // If any required component is gone, the tower object is destroyed and the caller gets
            // false; the next call starts a new one.
            BoxCollider towerCollider = currentCoinTower.GetComponent<BoxCollider>();
            if (towerCollider == null)
            {
                GameObject.Destroy(currentCoinTower);
                currentCoinTower = null;
                return false;
            }
            towerCollider.enabled = true;

            CoinTower coinTower = currentCoinTower.GetComponent<CoinTower>();
            if (coinTower == null)
            {
                GameObject.Destroy(currentCoinTower);
                currentCoinTower = null;
                return false;
            }

            coinTower.capsuleCollider.enabled = true;
            deactiveCapsuleCollider = false;

            Rigidbody rigid = currentCoinTower.GetComponent<Rigidbody>();
            if (rigid == null)
            {
                GameObject.Destroy(currentCoinTower);
                currentCoinTower = null;
                return false;
            }
            // Kinematic until the rise finishes or a loaded tower is placed.
            rigid.isKinematic = true;

            // The centre of mass sits about 0.427 toward -z, the side the tower must move to pass
            // z -1.6 in Update.
            rigid.centerOfMass = new Vector3(0, 0, -tower_width / 2);
            // All rotation is frozen while standing; Update frees X and Z once the tower enters
            // the collapse zone.
            rigid.constraints = RigidbodyConstraints.FreezeRotationX |
                                RigidbodyConstraints.FreezeRotationY |
                                RigidbodyConstraints.FreezeRotationZ;

            currentCoinTower.transform.position = startPos;
            currentCoinTower.transform.rotation = Quaternion.identity;
        }

        // Instantiate gameobject
        if (ReferenceEquals(coinList, null))
        {
            coinList = new List<Rigidbody>(stackCount * angleCount_perStack);
        }

        for (int i = 0; i < stackCount; ++i)
        {
            for (int angleCount = 0; angleCount < angleCount_perStack; ++angleCount)
            {
                // Coin k of layer i sits at 72k degrees plus angleBetweenLayer × i; layer 2, coin
                // 1 with the default 5 gives 72 + 10 = 82 degrees.
                float angle = 2 * stackAngle * angleCount + angleBetweenLayer * i * Mathf.Deg2Rad;
                Vector3 position = startPos + Vector3.up * COIN_HEIGHT * (float)i + new Vector3(radius * Mathf.Cos(angle), 0, radius * Mathf.Sin(angle));
                // Flat index i × 5 + k follows the order coins were first added, so each slot maps
                // to the same list entry on reuse.
                int index = i * angleCount_perStack + angleCount;
                if (index >= coinList.Count)
                {
                    // Fill new gameobject only when coinList length not enough.
                    GameObject coin = GameObject.Instantiate(
                        coinPrefab,
                        position,
                        Quaternion.identity) as GameObject;
                    coinList.Add(coin.GetComponent<Rigidbody>());
                }
                // Reused coins were hidden by the payout, so they are switched back on and reset
                // like new ones.
                coinList[index].gameObject.SetActive(true);
                coinList[index].Sleep();

                // Setting the coin's parent, and clean it's rigidbody.
                coinList[index].gameObject.transform.SetParent(currentCoinTower.transform);
                coinList[index].gameObject.GetComponent<Collider>().enabled = false;
                coinList[index].gameObject.rigidbody.isKinematic = true;

                // Setting the gameObject transform
                coinList[index].gameObject.transform.position = position;
                coinList[index].gameObject.transform.rotation = Quaternion.identity;

            }
        }


        return true;
    }

    public void CollapseCoinTower(Vector3? hitPos = null)
    {
        // Only a tower in the collapse zone can collapse; calls in any other state, including
        // repeated hits, do nothing.
        if (currentSate != CoinTowerState.EnterCollapseZone) return;
        currentSate = CoinTowerState.Collapse;
        currentCoinTower.GetComponent<CoinTower>().capsuleCollider.enabled = false;

        // Without a hit point, the explosion origin is 0.4 along the tower's local z from the box
        // centre, converted to world space.
        var pos = hitPos.HasValue ? hitPos.Value : currentCoinTower.transform.TransformPoint(currentCoinTower.GetComponent<BoxCollider>().center + new Vector3(0, 0, 0.4f));
        forcePosGizmos = pos;
        // Every coin becomes a free physics object and is pushed outward from that point, then
        // toward -z by 5 and downward by 8.
        for (int i = 0; i < coinList.Count; ++i)
        {
            coinList[i].gameObject.rigidbody.isKinematic = false;
            coinList[i].gameObject.GetComponent<Collider>().enabled = true;
            coinList[i].AddExplosionForce(5f, pos, 0.5f);
            coinList[i].AddForce(Vector3.back * 5);
            coinList[i].AddForce(Vector3.down * 8);
        }

        // After 1.5 seconds the coins are paid out and a queued tower, if any, is shown;
        // DisplayCoinTower and the save handler cancel this timer when they pay out first.
        coinTowerTimer = AK.Timer.Register(1.5f, () =>
        {
            HandleCoinTowerReward();

            HandlePendingTower();
        });

        // The empty parent is held in place while its coins fall.
        currentCoinTower.rigidbody.isKinematic = true;
    }

    private void HandleCoinTowerReward()
    {
        // Nothing to pay before the first tower is built.
        if (coinList == null) return;

        GameObject defaultCoinPrefab = MachineManager.CurrentMachine.get_default_coin_prefab();

        int coinCount = 0;
        for (int i = 0; i < coinList.Count; ++i)
        {
            if (coinList[i] != null)
            {
                coinList[i].isKinematic = true;
                // Each tower coin is hidden and kept in coinList for the next tower.
                coinList[i].gameObject.SetActive(false);
                // Coins still above y = 0 are respawned as ordinary coins from the default prefab,
                // and those at or below 0 are counted. With 60 of 100 below, the player gets 60
                // primary currency and 60 XP and the popup shows +60.
                if (coinList[i].transform.position.y > 0)
                {
                    Coin.spawn(defaultCoinPrefab, coinList[i].transform.position, coinList[i].transform.rotation, Coin.CoinSpawnType.DEBUG, false, null, -1, false);
                }
                else
                {
                    ++coinCount;
                }
            }
        }
        // Resetting here lets DisplayCoinTower build again.
        currentSate = CoinTowerState.NoCoinTower;

        GUIManager.PopupNumberManager.CreateNewPopup(new Vector3(0.0f, -521.0f, 0.0f), "+" + coinCount.ToString(), new Color(0f, 0.99f, 0.255f), 0f);

        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.PrimaryCurrency, coinCount,
                                        PlayerResourceChangeType.CoinTower, null, null);
        MSingletonMonoBehaviour<Progression>.Instance.add_xp(coinCount, false);

        if (on_coin_tower_collected_event != null)
        {
            on_coin_tower_collected_event(coinCount);
        }
    }

    private void HandlePendingTower()
    {
        if (PendingCoinTowerCount > 0)
        {
            // Only one queued tower is started per call; the rest wait for the next payout or
            // load.
            --PendingCoinTowerCount;
            DisplayCoinTower();
        }
    }

    private void on_coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
    {
        // All of this runs only above level 8.
        if (MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel > 8)
        {
            if (coin.DataID == "1008")
            {
                // Each "1008" coin raises the counter by one, up to 3.
                premiumCurrencyCollectCounter = (premiumCurrencyCollectCounter >= 3) ? 3 : premiumCurrencyCollectCounter + 1;
            }
            // Converting needs no tower, a full counter, a coin whose DataID is none of the five
            // listed, and under 30 primary currency. The coin that fills the counter is a "1008"
            // coin, so it cannot trigger the conversion itself.
            if (currentSate == CoinTowerState.NoCoinTower && premiumCurrencyCollectCounter == 3 && coin.DataID != "1005"
                && coin.DataID != "1010" && coin.DataID != "1001" && coin.DataID != "1008" && coin.DataID != "1016" && MSingletonMonoBehaviour<PlayerStats>.Instance.GetAmount(PlayerResourceType.PrimaryCurrency) < 30)
            {
                // The counter restarts before one random coin is converted into the "1017" special
                // coin.
                premiumCurrencyCollectCounter = 0;
                var specialPrefab = MachineManager.CurrentMachine.GetCoinPrefabByID("1017");
                CoinConverter.convert_random_coin_to_specific_special(specialPrefab, true, Coin.CoinSpawnType.Normal, true);
            }
        }
    }

    void Update()
    {

        // A standing tower past z -1.6, 0.05 beyond its resting spot, enters the collapse zone and
        // may now tip on X and Z; the tilt check waits for the next frame.
        if (currentSate == CoinTowerState.Intact && currentCoinTower != null)
        {
            if (currentCoinTower.transform.position.z < -1.6f)
            {
                currentSate = CoinTowerState.EnterCollapseZone;
                currentCoinTower.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY;
                return;
            }
        }

        if (currentSate == CoinTowerState.EnterCollapseZone && currentCoinTower != null && deactiveCapsuleCollider == false)
        {
            // A tilt of more than 2 degrees on X, or a position beyond z -1.65, drops the capsule
            // and adds a torque about -X, once per tower.
            if ((currentCoinTower.transform.eulerAngles.x < collapseRotBound_01 && currentCoinTower.transform.eulerAngles.x > collapseRotBound_02) || currentCoinTower.transform.position.z < collapsePosZ)
            {
                deactiveCapsuleCollider = true;
                currentCoinTower.GetComponent<CoinTower>().capsuleCollider.enabled = false;
                currentCoinTower.rigidbody.AddTorque(Vector3.left * 10);
            }
        }
    }
}
