/*
 * Level-up reward popup. UpdateDisplay fills the level, cash, VIP point and coin labels. It shows
 * the one chest reward item when the chest's reward group holds exactly one entry, and it switches
 * between two serialized layouts depending on whether any machine theme in the list unlocks at or
 * after this level. Collect flies coins to the main page, grants the level reward, hides, logs a
 * coin-balance bucket below level 30 and saves. Hiding releases the escape lock and calls
 * Progression.HandleLevelUpReward. When the hide completes, level-gated main page buttons appear
 * under tutorials, and a rate prompt may show at levels 5, 10 or 25.
 */
using UnityEngine;

public class LevelUpDialog : GUIPopup
{
	#region Component
	[SerializeField] private UIButton button_collect;
	[SerializeField] private UILabel label_level;

	/// <summary>
	/// Start point of the coin fly-out. SetLayout moves it to match the chosen layout.
	/// </summary>
	[SerializeField] private Transform collectResourcesOriginalLcoation;

	[Header("Reward")]
	[SerializeField] private UIGrid grid;
	[SerializeField] private UILabel label_CashAmount;
	[SerializeField] private UILabel label_VipPointAmount;
	[SerializeField] private UILabel label_CoinAmount;
	[SerializeField] private Transform unuseContainer;
	/// <summary>
	/// One reusable item that is moved between grid and unuseContainer instead of being
	/// instantiated.
	/// </summary>
	[SerializeField] private RewardItem rewardItem;

	[SerializeField] private GameObject machineThemeDisplayObject;
	#endregion

	/// <summary>
	/// Kept from UpdateDisplay so the collect button can grant it. It stays null until the first
	/// UpdateDisplay call with non-null data.
	/// </summary>
	private LevelData currentLevelData;

	private GUIMachineThemeDisplay machineThemeDisplay;

	private int currentLevel;

	#region AB struct
	/// <summary>
	/// Height and local y of one background texture in one layout.
	/// </summary>
	[System.Serializable]
	private struct TextureDisplayConfig
	{
		public int height;
		public float yPos;
	}

	/// <summary>
	/// In each pair, A is the layout without a machine theme and B is the layout with one, as
	/// chosen in SetLayout.
	/// </summary>
	[Header("AB Config")]
	[SerializeField]
	private TextureDisplayConfig bg_01_DisplayConfig_A;
	[SerializeField]
	private TextureDisplayConfig bg_01_DisplayConfig_B;

	[SerializeField]
	private TextureDisplayConfig bg_02_DisplayConfig_A;
	[SerializeField]
	private TextureDisplayConfig bg_02_DisplayConfig_B;

	[SerializeField]
	private float topYPos_A;
	[SerializeField]
	private float topYPos_B;

	[SerializeField]
	private float bottomYPos_A;
	[SerializeField]
	private float bottomYPos_B;

	[SerializeField]
	private float collectOriginYPosA;
	[SerializeField]
	private float collectOriginYPosB;

	[SerializeField]
	private UITexture bg01;
	[SerializeField]
	private UITexture bg02;

	[SerializeField]
	private Transform top;
	[SerializeField]
	private Transform bottom;
	#endregion

	#region public
	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();

		EventDelegate.Add(button_collect.onClick, OnCollectButtonClick);
	}

	private void OnCollectButtonClick()
	{
		// Coins flown equal reward_gold plus ExtraCoin, so 100 + 20 flies 120. With no level data
		// it flies 0.
		int coinAmount = currentLevelData != null ? currentLevelData.reward_gold + currentLevelData.ExtraCoin : 0;
		MSingletonMonoBehaviour<CollectResourcesManager>.Instance.CollectResources(PlayerResourceType.PrimaryCurrency, coinAmount, collectResourcesOriginalLcoation.localPosition, GUIManager.MainPage.PrimaryCurrencyIconLocation, GUIManager.MainPage.WidgetPrimary, true);
		MSingletonMonoBehaviour<Progression>.Instance.GiveLevelUpReward(currentLevelData);
		HideGUIPopup();

		// Below level 30, the coin balance is read after GiveLevelUpReward and logged in one
		// bucket: 0–20, 21–50, 51–100, 101–300 or above 300. For example, 75 coins logs
		// Coin51_100.
		if(currentLevel < 30)
		{
			var coin = SavedDataManager.playerCoreData.primaryCurrencyAmount;
			if(coin <= 20)
			{
				FlurryAnalysis.Instance.LogCoinEvent("Coin0_20", currentLevel);
			}
			else if(coin <= 50)
			{
				FlurryAnalysis.Instance.LogCoinEvent("Coin21_50", currentLevel);
			}
			else if(coin <= 100)
			{
				FlurryAnalysis.Instance.LogCoinEvent("Coin51_100", currentLevel);
			}
			else if(coin <= 300)
			{
				FlurryAnalysis.Instance.LogCoinEvent("Coin101_300", currentLevel);
			}
			else if(coin > 300)
			{
				FlurryAnalysis.Instance.LogCoinEvent("Coin300+", currentLevel);
			}
		}

		MSingletonMonoBehaviour<AppMain>.Instance.SaveGame();
	}

	public void Show(LevelData levelData, int level)
	{
		// Escape stays locked until HideGUIPopup releases it.
		GUIManager.LockEscapeButton = true;
		Platform.ShowAdsBanner();
		UpdateDisplay(levelData, level);
		ShowInternal();
		GUIManager.PlayGUISound(GUIManager.LevelUpClip);
	}

	public override void HideGUIPopup(System.Action onHideComplete = null)
	{
		GUIManager.LockEscapeButton = false;
		base.HideGUIPopup(onHideComplete);
		// This runs on every hide, right after the base hide has started.
		MSingletonMonoBehaviour<Progression>.Instance.HandleLevelUpReward();
	}

	public void UpdateDisplay(LevelData levelData, int level)
	{
		// Null data leaves the previous labels and stored level data untouched. The context-menu
		// Debug_Show, which passes null, takes this path.
		if (levelData == null)
			return;
		currentLevelData = levelData;
		currentLevel = level;
		label_level.text = level.ToString();
		label_CashAmount.text = (levelData.ExtraCash + levelData.reward_cash).ToString();
		label_VipPointAmount.text = levelData.reward_vippoint.ToString();
		label_CoinAmount.text = (levelData.reward_gold + levelData.ExtraCoin).ToString();
		ChestData chestData = DataManager.GetChestDataByID(levelData.reward_chest);
		var rewardList = DataManager.GetChestRewardDataListByChestGroupID(chestData.rewards_group_id);
		// Only a one-entry reward group is shown. A null, empty or larger group parks the item in
		// unuseContainer and hides it.
		if(rewardList != null && rewardList.Count == 1)
		{
			rewardItem.gameObject.SetActive(true);
			// Deactuate runs first so Actuate starts from a cleared item when the dialog refreshes
			// while still showing a reward.
			if(rewardItem.IsActuted)
			{
				rewardItem.Deactuate();
			}
			rewardItem.Actuate(rewardList[0]);
			rewardItem.transform.SetParent(grid.transform);
		}
		else
		{
			rewardItem.gameObject.SetActive(false);
			rewardItem.transform.SetParent(unuseContainer);
		}
		// The item may have just entered or left the grid, so the grid is flagged to lay out
		// again.
		grid.repositionNow = true;

        RefreshLayout(level);
	}
	#endregion

	#region Override
	/// <summary>
	/// Runs once the hide has finished. Deactuating here clears the reward item before the next
	/// Show.
	/// </summary>
	protected override void GUIHideComplete()
	{
		base.GUIHideComplete();
		rewardItem.Deactuate();

		if(TutorialManager.TutorialsEnabled)
		{
			// Every gate below reads Progression.CurrentLevel, not the stored currentLevel. Skill
			// buttons need level 2 or more, a collected skill coin and no earlier unlock. Daily
			// quests need level 3, the badge button needs the badge manager unlocked, and the
			// piggy bank needs level 7.
			if(!SavedDataManager.playerSave.skillButtonUnlocked && SavedDataManager.playerSave.skillCoinCollected)
			{
				if(MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel >= 2)
				{
					GUIManager.MainPage.SkillButtonManager.SetSkillButtonsState(true, true);
				}
			}
			if(MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel >= 3)
			{
				GUIManager.MainPage.SetDailyQuestButtonState(true, true);
			}
			if(!MSingletonMonoBehaviour<BadgeManager>.Instance.IsLocked)
			{
				GUIManager.MainPage.SetBadgeButtonState(true, true);
			}
			if(MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel >= 7)
			{
				GUIManager.MainPage.SetPiggyBankButtonState(true, true);
			}
		}

		// The rate prompt shows only at exactly levels 5, 10 or 25, and only until rateClicked is
		// set.
		if(!SavedDataManager.playerSave.rateClicked)
		{
			if(MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel == 5
				|| MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel == 10
				|| MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel == 25)
			{
				GUIManager.RatePrerequisiteDialog.Show();
			}
		}
	}

	/// <summary>
	/// Parameterless forwarders to the show and hide completion hooks.
	/// </summary>
	private void GUIShowComplete_ForAnimation()
	{
		GUIShowComplete();
	}
	private void GUIHideComplete_ForAnimation()
	{
		GUIHideComplete();
	}

	[ContextMenu("Debug Show Level Data")]
	private void Debug_Show()
	{
		Show(null, 1);
	}
	#endregion
	/// <summary>
	/// Takes the first theme, in list order, whose unlock_level is at or above the level. With
	/// themes at 5 and 12 and level 7, it picks 12 and passes true because 7 ≠ 12. When no theme
	/// matches, the display is hidden and layout A is used.
	/// </summary>
	private void RefreshLayout(int level)
    {
        MachineThemeData data = null;
        for(int i = 0; i < DataManager.machineThemeDataList.Count; ++i)
        {
            if(level <= DataManager.machineThemeDataList[i].unlock_level)
            {
                data = DataManager.machineThemeDataList[i];
                break;
            }
        }
        if(data != null)
        {
            // The display is created on first use and reused for later level-ups.
            if(machineThemeDisplay == null)
            {
                machineThemeDisplay = new GUIMachineThemeDisplay();
                machineThemeDisplay.Initialize(machineThemeDisplayObject);
            }
            machineThemeDisplay.UpdateDisplay(data, level != data.unlock_level);

            machineThemeDisplayObject.SetActive(true);
            SetLayout(true);
            return;
        }

        machineThemeDisplayObject.SetActive(false);
        SetLayout(false);
    }

    /// <summary>
    /// B values apply when a theme is shown and A values otherwise. bg02 keeps z at 200 while the
    /// other objects sit at z 0.
    /// </summary>
    private void SetLayout(bool hasMachineTheme)
    {
        bg01.height = hasMachineTheme ? bg_01_DisplayConfig_B.height : bg_01_DisplayConfig_A.height;
        bg01.transform.localPosition = new Vector3(0f, hasMachineTheme ? bg_01_DisplayConfig_B.yPos : bg_01_DisplayConfig_A.yPos, 0f);

        bg02.height = hasMachineTheme ? bg_02_DisplayConfig_B.height : bg_02_DisplayConfig_A.height;
        bg02.transform.localPosition = new Vector3(0f, hasMachineTheme ? bg_02_DisplayConfig_B.yPos : bg_02_DisplayConfig_A.yPos, 200f);

        top.transform.localPosition = new Vector3(0f, hasMachineTheme ? topYPos_B : topYPos_A, 0f);
        bottom.transform.localPosition = new Vector3(0f, hasMachineTheme ? bottomYPos_B : bottomYPos_A, 0f);

        collectResourcesOriginalLcoation.localPosition = new Vector3(0f, hasMachineTheme ? collectOriginYPosB : collectOriginYPosA, 0f);
    }
}
