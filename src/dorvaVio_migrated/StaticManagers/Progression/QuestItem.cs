/*
 * Renders one daily quest row. It shows an icon, the description, a progress bar and its particle
 * bar, and one or two chest objects owned by the quest. The row also handles the chest button and
 * an upgrade effect. Initialize must run once to wire the chest click and the VIP-change listener.
 * UpdateDisplay then sets every visual from the quest, stores it in currentQuest and sets
 * chestButtonAvailable. UpdateChestAnimation, OnChestButtonClick and Deactuate all rely on that
 * stored state, so each call to them assumes UpdateDisplay has already run. Deactuate stops the
 * upgrade coroutine and hides the chests again.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestItem : MonoBehaviour
{
	#region Property

	[SerializeField] private GameObject normalQuestBG;

	[SerializeField] private GameObject advanceQuestBG;

	[SerializeField] private UISprite sprite_QuestIcon;

	[SerializeField] private UISprite sprite_VipIcon;

	[SerializeField] private UILabel label_Description;

	[SerializeField] private UILabel label_QuestProgress;

	[SerializeField] private UISprite sprite_QuestProgress;

	[SerializeField] private UIProgressBar questProgress;

	[SerializeField] private Transform chestPoint_01;

	[SerializeField] private Transform chestPoint_02;

	[SerializeField] private UIButton button_Chest;

	[SerializeField] private UITexture sprite_Mask;

	[SerializeField] private GameObject gameobjet_AvdanceDecoration;

	[SerializeField] private Transform p_xp_bar_container;

	[SerializeField] private ParticleSystem p_xp_bar;

	[SerializeField] private GameObject chestBackground;

	[SerializeField] private Color normalQuestTitleColor;

	[SerializeField] private Color advanceQuestTitleColor;

	[SerializeField] private GameObject fx_QuestUpgrade;
	
	[SerializeField] private Animation anim_QuestUpgrade;

	[SerializeField] private GameObject claimableFX;

	#endregion Property

	#region Process

	private bool chestButtonAvailable = false;

	private QuestBase currentQuest;

	private Coroutine delayUpgrade;

	private GameObject tempUpgradeFX;

	public int SortPriority
	{
		get; private set;
	}

	public void Initialize()
	{
		EventDelegate.Add(button_Chest.onClick, OnChestButtonClick);

		Progression.OnVipLevelChangeEvent += OnVipLevelChangeEvent;
	}

	private void OnVipLevelChangeEvent()
	{
		// Keeps the VIP icon, which is shown only for login quests, in step with the current VIP
		// level.
		sprite_VipIcon.spriteName = MSingletonMonoBehaviour<Progression>.Instance.CurrentVIPData.icon;
	}

	public void UpdateDisplay(QuestBase quest)
	{
		currentQuest = quest;
		//第四优先级 :未完成、普通
		SortPriority = quest.IsClaimed ? 4 : quest.IsComplete ? quest.IsAdvanceQuest ? 0 : 1 : quest.IsAdvanceQuest ? 2 : 3;

		string spriteName = string.Empty;
		float iconScale = 1f;
		float iconOffsetY = 0f;
		float iconOffsetX = 0f;

		// Login quests show the VIP icon instead of the quest icon. Every other type shows the
		// quest icon and hides the VIP icon.
		bool wasLoginQuest = quest.QuestData.quest_type == QuestType.LogInGame;
		sprite_VipIcon.gameObject.SetActive(wasLoginQuest);

		switch (quest.QuestData.quest_type)
		{
			case QuestType.LogInGame:
				sprite_VipIcon.spriteName = Progression.Instance.CurrentVIPData.icon;
				break;
			case QuestType.CollectCoins:
				spriteName = "bx_coin";
				iconOffsetY = 2f;
				break;
			case QuestType.DropCoins:
				spriteName = "bx_coin";
				iconOffsetY = 2f;
				break;
			case QuestType.CollectPrizes:
				spriteName = "daily_prizes";
				iconOffsetY = 2f;
				break;
			case QuestType.CollectMysteryBoxes:
				spriteName = "daily_q";
				iconOffsetY = 2f;
				break;
			case QuestType.ShakeAtFullPower:
				spriteName = "daily_shake_max";
				iconOffsetY = 0f;
				break;
			case QuestType.WatchVideos:
				spriteName = "w_AD";
				break;
			case QuestType.UseBoosts:
				spriteName = "daily_daoJu";
				iconOffsetY = -4f;
				break;
			case QuestType.UseCoinWallBoosts:
				spriteName = "bx_coinWalls";
				iconOffsetY = 2f;
				break;
			case QuestType.UseCoinShowerBoosts:
				spriteName = "bx_shower";
				iconOffsetY = 3f;
				break;
			case QuestType.UseGiantCoinBoosts:
				spriteName = "bx_giantCoin";
				iconOffsetY = 2f;
				break;
			case QuestType.LevelUp:
				spriteName = "bx_level";
				iconOffsetY = 2f;
				break;
			case QuestType.GetCoinAttack:
				spriteName = "daily_coin attack";
				break;
			case QuestType.SpinSlot:
				spriteName = "slot_7_icon";
				iconOffsetY = 0f;
				break;
			case QuestType.CollectRarePrize:
				spriteName = "daily_prizes01";
				iconOffsetY = 3f;
				break;
			case QuestType.UseCash:
				spriteName = "bx_cash";
				iconScale = 0.7f;
				break;
			case QuestType.GameDuration:
				spriteName = "daily_time";
				iconOffsetX = -2f;
				break;
			case QuestType.UpgradeBoosts:
				spriteName = "daily_character";
				iconOffsetY = 3f;
				break;
			case QuestType.Shake:
				spriteName = "daily_shake";
				iconOffsetY = 0f;
				break;
      default:
        break;
		}
		
		sprite_QuestIcon.gameObject.SetActive(!wasLoginQuest);
		if (!wasLoginQuest)
		{
			sprite_QuestIcon.spriteName = spriteName;
			sprite_QuestIcon.MakePixelPerfect();
			// Scaling happens after MakePixelPerfect, so it applies to the sprite's native size.
			// For example, UseCash at 0.7 turns a width of 100 into 70.
			sprite_QuestIcon.width = (int)(sprite_QuestIcon.width * iconScale);
			sprite_QuestIcon.height = (int)(sprite_QuestIcon.height * iconScale);
			sprite_QuestIcon.transform.localPosition = new Vector3(iconOffsetX, iconOffsetY, 0);
		}

		label_Description.text = quest.QuestData.description;
		label_Description.color = quest.IsAdvanceQuest ? advanceQuestTitleColor : normalQuestTitleColor;
		
		// GameDuration progress gets a " min" suffix, such as "12/30 min". All other types show a
		// plain "current/complete".
		if (quest.QuestData.quest_type == QuestType.GameDuration)
		{
			label_QuestProgress.text = string.Format("{0}/{1} min", quest.CurrentValue, quest.CompleteValue);
		}
		else
		{
			label_QuestProgress.text = string.Format("{0}/{1}", quest.CurrentValue, quest.CompleteValue);
		}

		// The ratio is not clamped. A CurrentValue above CompleteValue gives a value over 1, and
		// that value reaches the slider, the particle scale and the emission rate.
		UpdateQuestProgress((float)quest.CurrentValue / (float)quest.CompleteValue);

		// The chest can be claimed only when the quest is complete and not yet claimed. This flag
		// drives the click handler and the claimable effect.
		chestButtonAvailable = quest.IsComplete == true && quest.IsClaimed == false;
		
		sprite_Mask.gameObject.SetActive(quest.IsClaimed == true);
		gameobjet_AvdanceDecoration.SetActive(quest.IsAdvanceQuest == true);
		claimableFX.SetActive(chestButtonAvailable);

		// An advance quest shows two chests: its advance chest at chestPoint_02 and its normal
		// chest, always open, at chestPoint_01. A normal quest puts its normal chest at
		// chestPoint_02.
		if (quest.IsAdvanceQuest == true)
		{
			normalQuestBG.SetActive(false);
			advanceQuestBG.SetActive(true);
			sprite_QuestProgress.spriteName = "D_jiDu01";

			//Show advance chest
			quest.ChestAdvance.ChestObject.gameObject.SetActive(true);
			quest.ChestAdvance.ChestObject.transform.SetParent(chestPoint_02);
			quest.ChestAdvance.ChestObject.transform.reset_locals();
			quest.ChestAdvance.ChestObject.SetChestState(quest.IsClaimed == true ? ChestState.ClipOpen : ChestState.ClipClose);

			if (chestButtonAvailable == true)
			{
        quest.ChestAdvance.ChestObject.PlayCompleteChestAnimation();
			}
			else
			{
				quest.ChestAdvance.ChestObject.PlayInProgressChestAnimation();
			}

			float progress = Mathf.Clamp01((float)quest.QuestData.target / (float)quest.QuestData.advance_quest_target); 

			// Places the chest background along the bar at the target-to-advance-target ratio. For
			// example, with a bar width of 400, a bar x of 0 and a progress of 0.5: 400*0.5 + 0 -
			// 200 = 0, which is the bar's centre. A progress of 0 gives -200, the left edge.
			chestBackground.transform.SetLocalPosX(questProgress.backgroundWidget.width * progress + questProgress.transform.localPosition.x - questProgress.backgroundWidget.width / 2f);
			chestBackground.SetActive(true);

			//Show normal chest
			quest.ChestNormal.ChestObject.gameObject.SetActive(true);
			quest.ChestNormal.ChestObject.transform.SetParent(chestPoint_01);
			quest.ChestNormal.ChestObject.transform.reset_locals();
			quest.ChestNormal.ChestObject.SetChestState( ChestState.ClipOpen);
		}
		else
		{
			chestBackground.SetActive(false);
			normalQuestBG.SetActive(true);
			advanceQuestBG.SetActive(false);
			sprite_QuestProgress.spriteName = "D_jiDu";
			quest.ChestNormal.ChestObject.gameObject.SetActive(true);
			quest.ChestNormal.ChestObject.transform.SetParent(chestPoint_02);
			quest.ChestNormal.ChestObject.transform.reset_locals();
			quest.ChestNormal.ChestObject.SetChestState(quest.IsClaimed == true ? ChestState.ClipOpen : ChestState.ClipClose);

			if (chestButtonAvailable == true)
			{
        quest.ChestNormal.ChestObject.PlayCompleteChestAnimation();
			}
			else
			{
				quest.ChestNormal.ChestObject.PlayInProgressChestAnimation();
			}
		}
	}

	/// <summary>
	/// When the chest can't be claimed, the toast appears only for an incomplete quest. Claimed
	/// quests ignore the click without any message.
	/// </summary>
	private void OnChestButtonClick()
	{
		if (chestButtonAvailable == false)
		{
			if (currentQuest.IsClaimed == false && currentQuest.IsComplete == false)
			{
				MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("7");
			}

			return;
		}

    // The daily quest popup is hidden before the quest's claim handler runs.
    GUIManager.DailyQuestPage.HideGUIPopup();
		currentQuest.OnClaimRewardButtonClik();
	}
	
	/// <summary>
	/// The percent drives the slider value, the x scale of the particle bar container and the
	/// emission rate. For example, 0.5 gives half width and 10 particles.
	/// </summary>
	private void UpdateQuestProgress(float percent)
  {
    questProgress.value = percent;

    p_xp_bar_container.transform.localScale = new Vector3(percent, 1, 1);
    p_xp_bar.emissionRate = 20 * percent;
	}

	/// <summary>
	/// Turns the chests back on using currentQuest, then picks the animation from the quest passed
	/// in. The chestButtonAvailable it reads is the one set by the latest UpdateDisplay.
	/// </summary>
	public void UpdateChestAnimation(QuestBase quest)
	{
		currentQuest.CurrentChest.ChestObject.gameObject.SetActive(true);

		if (currentQuest.IsAdvanceQuest == true)
		{
			currentQuest.ChestNormal.ChestObject.gameObject.SetActive(true);
		}

		claimableFX.SetActive(chestButtonAvailable);

    if (quest.IsAdvanceQuest == true)
		{
      if (chestButtonAvailable == true)
      {
        quest.ChestAdvance.ChestObject.PlayCompleteChestAnimation();
      }
      else
      {
        quest.ChestAdvance.ChestObject.PlayInProgressChestAnimation();
      }
    }
		else
		{
      if (chestButtonAvailable == true)
      {
        quest.ChestNormal.ChestObject.PlayCompleteChestAnimation();
      }
      else
      {
        quest.ChestNormal.ChestObject.PlayInProgressChestAnimation();
      }
    }
	}

	/// <summary>
	/// Hides the claimed mask and plays the upgrade animation. DelayUpgrade then runs the callback
	/// after 1.1 seconds, followed by the sound and the spawned effect. The coroutine is kept so
	/// Deactuate can stop it.
	/// </summary>
	public void ShowQuestUpgradeEffect(Action onComplete)
	{
		sprite_Mask.gameObject.SetActive(false);
		anim_QuestUpgrade.Play();

		delayUpgrade = StartCoroutine(DelayUpgrade(onComplete));
	}

	/// <summary>
	/// Reachable from the inspector context menu; runs the upgrade effect with no callback.
	/// </summary>
	[ContextMenu("Debug Excute")]
	public void DebugExcute()
	{
		ShowQuestUpgradeEffect(null);
	}

	private IEnumerator DelayUpgrade(Action onComplete)
	{
		yield return new WaitForSeconds(1.1f);

		if (onComplete != null)
		{
			onComplete();
		}

		GUIManager.PlayGUISound(GUIManager.BonusQuestClip);
		tempUpgradeFX = MSingletonMonoBehaviour<SpawnPoolManager>.Instance.Spawn(fx_QuestUpgrade) as GameObject;
		tempUpgradeFX.transform.SetParent(transform);
		tempUpgradeFX.transform.reset_locals();
		tempUpgradeFX.SetActive(true);
	}

	public void Deactuate()
	{
		if (tempUpgradeFX != null)
		{
			GameObject.Destroy(tempUpgradeFX);
		}

		if (delayUpgrade != null)
		{
			StopCoroutine(delayUpgrade);
		}

		anim_QuestUpgrade.Stop();
		// Stopping the animation does not restore the first child's transform, so its scale is set
		// back to 1 here.
		this.transform.GetChild(0).localScale = new Vector3(1, 1, 1);

		currentQuest.CurrentChest.ChestObject.gameObject.SetActive(false);

    // Advance quests also activate their normal chest, so it is hidden here as well.
    if (currentQuest.IsAdvanceQuest == true)
    {
      currentQuest.ChestNormal.ChestObject.gameObject.SetActive(false);
    }

    claimableFX.SetActive(false);
  }

	#endregion Process
}
