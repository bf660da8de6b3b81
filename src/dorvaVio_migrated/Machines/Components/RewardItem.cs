/*
 * Fills one reward slot for a chest reward. PlayerResource rewards use the icon sprite. Coins,
 * prizes and badges are placed under their matching location transforms. The description label
 * shows either the text or the spawn count. IsActuted makes Actuate and Deactuate one-shot
 * toggles, so repeated calls do nothing until the opposite call runs. Deactuate undoes each
 * placement: it returns the coin display to its coin, re-enables physics and pools the coin,
 * despawns the prize and destroys the key and badge objects.
 */
using System;

using UnityEngine;

public class RewardItem : MonoBehaviour
{
	#region Property

	[SerializeField] private UISprite sprite_Icon;

	[SerializeField] private UILabel label_Description;

	[SerializeField] private Transform normalCoinLocation;

	[SerializeField] private Transform giantCoinLocation;

	[SerializeField] private Transform prizeLocation;

	[SerializeField] private Transform keyLocation;

	[SerializeField] private Transform badgeLocation;

	#endregion Property

	#region Process

	private Coin coinObject;

	private GameObject coinDisplayObject;

	private GameObject prizeObject;

	private GameObject keyObject;

	private GameObject badgeObject;

  [SerializeField] private bool showDetailDescription = true;

  public bool IsActuted
  {
    get; private set;
  }

	public virtual void Actuate(ChestRewardData rewardData)
  {
		// Returns early if already filled, so a second call does not spawn a second object into
		// the same slot.
		if (IsActuted == true)
		{
			return;
		}

    // The icon is hidden first. Only the PlayerResource case turns it back on.
    sprite_Icon.gameObject.SetActive(false);

    switch (rewardData.reward_type)
		{
			case ChestRewardType.PlayerResource:
        
				sprite_Icon.gameObject.SetActive(true);
				sprite_Icon.spriteName = rewardData.Icon;
				sprite_Icon.MakePixelPerfect();
				break;
			case ChestRewardType.Coin:

				var prefab = MachineManager.CurrentMachine.GetCoinPrefabByID(rewardData.RewardID);
        // Reward ID "1001" uses the giant coin location. Every other coin ID uses the normal
        // location.
        var parent = (rewardData.RewardID == "1001" 
          ? giantCoinLocation : normalCoinLocation);
				
				coinObject = Coin.instantiate_coin(
									prefab,
									parent.position,
									parent.rotation);
				// The coin is made kinematic so physics does not move it away from its display
				// location.
				coinObject.GetComponent<Rigidbody>().isKinematic = true;

        bool change_layer = 
          rewardData.RewardID == "1001" ||
          rewardData.RewardID == "1005"
          || rewardData.RewardID == "1010"
          || rewardData.RewardID == "1008";

				// The listed coin IDs get layer 5 on their display children. All other coins get
				// layer 18.
				GameHelper.ChangeChildLayer(coinObject.DisplayObject, change_layer ? 5 : 18);

				// Only the display child is moved under the location. The coin root keeps its
				// spawned position until Deactuate puts the display back under it.
				coinObject.DisplayObject.SetParent(parent);
				coinObject.DisplayObject.transform.reset_locals();
        break;

			case ChestRewardType.Prize:

				var prizePrefab = PrizeManager.Instance.GetPrizePrefabForDisplay(rewardData.RewardID);
				prizeObject = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(prizePrefab, true) as GameObject;
				prizeObject.transform.SetParent(prizeLocation);
				prizeObject.transform.reset_locals();
				break;

			case ChestRewardType.Badge:

				var badgePrefab = BadgeManager.Instance.ThemeSet.GetBadgePrefabByDataID(rewardData.RewardID).gameObject;
				badgeObject = UnityEngine.Object.Instantiate(badgePrefab) as GameObject;
				badgeObject.GetComponent<Rigidbody>().isKinematic = true;
				GameHelper.ChangeChildLayer(badgeObject.transform, 18);

				badgeObject.transform.SetParent(badgeLocation);
				badgeObject.transform.reset_locals();
				break;

    		default:
        		break;
		}

		if (label_Description != null)
		{
			// A Prize with a SpawnNum of 1 hides the label. Every other reward shows it, with
			// either the description or the count, depending on showDetailDescription.
			if (rewardData.reward_type == ChestRewardType.Prize
				&& rewardData.SpawnNum == 1)
			{
				label_Description.gameObject.SetActive(false);
			}
			else
			{
				label_Description.gameObject.SetActive(true);

				if (showDetailDescription == true)
				{
					label_Description.text = rewardData.Description;
				}
				else
				{
					label_Description.text = rewardData.SpawnNum.ToString();
				}
			}
		}
		
		IsActuted = true;
	}

	public virtual void Deactuate()
	{
    if (IsActuted == false)
    {
      return;
    }

    sprite_Icon.gameObject.SetActive(false);

    if (coinObject != null)
    {
    	// This reverses the coin setup from Actuate before pooling: it sets layer 14, moves the
    	// display back under the coin, resets its locals and turns physics back on.
    	GameHelper.ChangeChildLayer(coinObject.DisplayObject, 14);
      coinObject.DisplayObject.SetParent(coinObject.transform);
      coinObject.DisplayObject.transform.reset_locals();
      coinObject.transform.GetComponent<Rigidbody>().isKinematic = false;
      Coin.send_coin_to_pool(coinObject.gameObject);
			coinObject = null;
		}

		if (prizeObject != null)
		{
			MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Despawn(prizeObject);
			prizeObject = null;
		}
		
		if (keyObject != null)
		{
			Destroy(keyObject);
		}

		if (badgeObject != null)
		{
			Destroy(badgeObject);
		}

    IsActuted = false;
  }

	#endregion Process
}
