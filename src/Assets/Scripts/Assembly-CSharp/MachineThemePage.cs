/*
 * Lets the player pick a machine theme from a scrolling grid and applies the choice once the page
 * finishes hiding. Show records the saved theme ID as both used and selected, turns on the
 * currency widgets, builds the items once, refreshes their states and centers on the saved theme.
 * Clicking an unlocked item saves its ID at once. On hide, a changed ID is sent to the current
 * machine and logged.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MachineThemePage : GUIPage
{
	[Header("Title")]
	[SerializeField]
	private UIButton button_PrimaryCurrency;
	[SerializeField]
	private UIButton button_PremiumCurrency;

	[Header("Player Resource Widget")]
	[SerializeField]
	private WidgetPlayerResource widgetPrimary;
	[SerializeField]
	private WidgetPlayerResource widgetPremium;

	[Header("Body")]
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private GameObject themeItemPrefab;

	private List<GUIMachineThemeItem> themeItemList;
	private int currentUsedThemeID, currentSelectedThemeID;
	private bool isThemeItemInitialize = false;

	protected override void AttemptInitializeGUIPopup()
	{
		EventDelegate.Add(button_PrimaryCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPrimaryCurrencyClick);
		EventDelegate.Add(button_PremiumCurrency.onClick, MSingletonMonoBehaviour<GUIManager>.Instance.OnPremiumCurrencyClick);

		// The back button stays hidden at zero scale until GUIShowComplete_ForAnimation bounces it
		// to full size over half a second.
		backButton.transform.localScale = Vector3.zero;
		base.AttemptInitializeGUIPopup();
	}

	public void Show(Action onHide = null)
	{
		// Both fields start equal, so closing without a valid click changes nothing. Clicks update
		// only currentSelectedThemeID.
		currentUsedThemeID = SavedDataManager.playerCoreData.usedThemeID;
		currentSelectedThemeID = currentUsedThemeID;

		panel.alpha = 1;
		ShowInternal(onHide);

		ActuateWidget();

		InitializeThemeItem();

		UpdateDisplay();

		// CENTER AND FOCUS ON CURRENTLY USED Item
		for(int i = 0; i < themeItemList.Count; i++)
		{
			// Item index i matches the same index in machineThemeDataList, because
			// InitializeThemeItem builds the items in that order.
			var data = DataManager.machineThemeDataList[i];
			bool isUsed = data.id == SavedDataManager.playerCoreData.usedThemeID;
			if(isUsed)
			{
				themeItemList[i].CenterOn(true);
			}
		}

		MachineManager.CurrentMachine.OnMachineThemePageShowed();
	}

	protected override void GUIHideComplete()
	{
		base.GUIHideComplete();
		DeactuateWidget();
	}

	void GUIShowComplete_ForAnimation()
	{
		GUIShowComplete();
		backButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
	}

	void GUIHideComplete_ForAnimation()
	{
		GUIHideComplete();
		backButton.transform.localScale = Vector3.zero;

		// currentUsedThemeID still holds the ID from Show, so a new selection is detected here
		// even though the click already overwrote saved data.
		if (currentSelectedThemeID != currentUsedThemeID)
		{
			MachineManager.CurrentMachine.ChangeTheme(currentSelectedThemeID);
			MSingletonNormal<FlurryAnalysis>.Instance.LogMachineThemeUseCount(currentSelectedThemeID);
		}
	}

	void ActuateWidget()
	{
		widgetPrimary.Actuate();
		widgetPremium.Actuate();
	}

	void DeactuateWidget()
	{
		widgetPrimary.Deactuate();
		widgetPremium.Deactuate();
	}

	void InitializeThemeItem()
	{
		// Items are built only on the first Show, and later shows reuse them.
		if (isThemeItemInitialize)
		{
			return;
		}

		themeItemList = new List<GUIMachineThemeItem>();

		// The first item uses the prefab itself
		var item = new GUIMachineThemeItem();
		item.Initialize(DataManager.machineThemeDataList[0], themeItemPrefab, 0, OnThemeItemClickListener);
		themeItemList.Add(item);

		for (int i = 1; i < DataManager.machineThemeDataList.Count; i++)
		{
			var obj = NGUITools.AddChild(grid.gameObject, themeItemPrefab);
			var itemPrefab = new GUIMachineThemeItem();
			itemPrefab.Initialize(DataManager.machineThemeDataList[i], obj, i, OnThemeItemClickListener);

			themeItemList.Add(itemPrefab);
		}

		grid.Reposition();
		isThemeItemInitialize = true;
	}

	void UpdateDisplay()
	{
		for (int i = 0; i < themeItemList.Count; i++)
		{
			var data = DataManager.machineThemeDataList[i];
			bool isUsed = data.id == SavedDataManager.playerCoreData.usedThemeID;
			// An item is locked while the level is below its unlock_level. At level 4 an
			// unlock_level of 5 is locked, and at level 5 it is not, which matches the click
			// check.
			bool isLock = MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel < DataManager.machineThemeDataList[i].unlock_level;

			themeItemList[i].UpdateDisplay(isUsed, isLock);
		}
	}

	#region GUI Button Callback
	void OnThemeItemClickListener(int itemIndex)
	{
		var themeData = DataManager.machineThemeDataList[itemIndex];
		// Clicks on locked items do nothing.
		if (MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel >= themeData.unlock_level)
		{
			currentSelectedThemeID = DataManager.machineThemeDataList[itemIndex].id;
			SavedDataManager.playerCoreData.usedThemeID = currentSelectedThemeID;

			UpdateDisplay();
		}
	}
	#endregion
}
