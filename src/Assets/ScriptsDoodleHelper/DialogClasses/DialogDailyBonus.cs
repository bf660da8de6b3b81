/*
 * Daily bonus dialog with seven day items, each showing its reward from dailyReward. OnAwakeInit
 * builds the item buttons or reuses assigned ones, and wires them to this class. Every time the
 * dialog is shown, Init reads Platform's bonus count into bonusIndex and paints the past, current
 * and future days. OnButtonClick pays out only when the tapped item's id equals bonusIndex, then
 * records the claim through Platform.SetBonusCount and dismisses; other taps just dismiss.
 */
using UnityEngine;
using Doodle;

public class DialogDailyBonus : Dialog, OnButtonClickListener
{
	private const int BONUS_ITEM_COUNT = 7;
	private const int BUTTON_CLOSE = 100;
	/// <summary>
	/// Coin reward for each day; index i is day i + 1.
	/// </summary>
	public static int[] dailyReward = { 100, 125, 150, 175, 205, 235, 300 };
	public Transform itemRoot;
	public GameObject buttonClose;
	public GameObject bonusItemPrefab;
	public Transform[] buttonBonus;

	private GameObject[] lightArray;
	private int bonusIndex;

	public string bgYesterday = "beijing2";
	public string bgToday = "beijing1";
	public string bgTomorrow = "beijing0";

	public override int Key()
	{
		return 8;
	}

	public override void OnAwakeInit()
	{
		windowData.destroyAfterHide = true;

		GameHelper.InitButtonClickListener(buttonClose, BUTTON_CLOSE, this);
		// Items are generated only when the inspector has not supplied exactly seven.
		if (buttonBonus == null || buttonBonus.Length != BONUS_ITEM_COUNT)
		{
			buttonBonus = new Transform[BONUS_ITEM_COUNT];
			lightArray = new GameObject[BONUS_ITEM_COUNT];
			for (int i = 0; i < BONUS_ITEM_COUNT; i++)
			{
				GameObject go = Instantiate(bonusItemPrefab) as GameObject;
				go.transform.parent = itemRoot;
				go.transform.localScale = Vector3.one;
				go.transform.localEulerAngles = Vector3.zero;

				// Integer division puts two items in each row: items 0 and 1 at y 180, 2 and 3 at
				// 40, 4 and 5 at -100. The last item sits alone and centred at -240.
				float v = 180 - 140 * (i / 2);
				//reset y
				if (i == BONUS_ITEM_COUNT - 1)
				{
					go.transform.localPosition = new Vector3(0, v, 0);
				}
				else
				{
					go.transform.localPosition = new Vector3(i % 2 == 0 ? -100 : 100, v, 0);
				}

				buttonBonus[i] = go.transform;
			}
		}
		// This is needed when buttonBonus came from the inspector, because lightArray is not
		// created above in that case.
		if (lightArray == null)
		{
			lightArray = new GameObject[BONUS_ITEM_COUNT];
		}

		for (int i = 0; i < BONUS_ITEM_COUNT; i++)
		{
			buttonBonus[i].Find("count").GetComponent<UILabel>().text = "" + dailyReward[i];
			buttonBonus[i].Find("day/Label").GetComponent<UILabel>().text = "DAY  " + (i + 1);
			ChangeSpriteName(buttonBonus[i].Find("image").gameObject, "jinbi" + (i + 1));

			// Each item's index doubles as its button id, which OnButtonClick compares with
			// bonusIndex.
			GameHelper.InitButtonClickListener(buttonBonus[i].gameObject, i, this);
			Transform tf = buttonBonus[i].Find("light");
			if (tf != null)
			{
				lightArray[i] = tf.gameObject;
			}
		}
	}

	public override void OnShowWindow(WindowCoreData data = null)
	{
		base.OnShowWindow(data);
		Init();
	}

	public void OnButtonClick(string buttonName, int buttonId)
	{

		if (buttonId == BUTTON_CLOSE)
		{
			Dismiss();
			return;
		}

		// Tapping any day other than today only closes the dialog. When bonusIndex is -1, this
		// applies to every item.
		if (buttonId != bonusIndex)
		{
			Dismiss();
			return;
		}
		if (buttonId >= 0 && buttonId < buttonBonus.Length)
		{
			if (bonusIndex >= 0)
			{
				buttonBonus[bonusIndex % 7].GetComponent<UIButton>().enabled = false;

				// Pays today's coins (for example, bonusIndex 2 gives 150), then reports the claim
				// to Platform.
				DoodlePref.Instance.AddCoins(dailyReward[bonusIndex % 7]);
				Platform.SetBonusCount();

				Dismiss();
			}
		}
	}

	public void Init()
	{
		bonusIndex = Platform.GetBonusCount();
		Debug.Log("---bonus dialog init: " + bonusIndex);
		// A value of -1 means there is nothing to claim. Days up to the already-claimed count
		// modulo 7 are painted as past (a count of 3 marks days 0 to 3), and all lights are turned
		// off.
		if (bonusIndex == -1)
		{
			int count = Platform.GetBonusAlreadyGot();
			count %= BONUS_ITEM_COUNT;
			for (int i = 0; i < BONUS_ITEM_COUNT; i++)
			{
				ChangeButtonSpriteName(buttonBonus[i].gameObject, i <= count ? bgYesterday : bgTomorrow);
				NGUITools.SetActive(lightArray[i], false);
			}
			return;
		}
		// Wraps the count onto the seven items. For example, a count of 9 makes index 2 today, 0
		// and 1 past, and 3 to 6 future.
		bonusIndex %= BONUS_ITEM_COUNT;
		if (bonusIndex >= 0 && bonusIndex < BONUS_ITEM_COUNT)
		{
			ChangeButtonSpriteName(buttonBonus[bonusIndex].gameObject, bgToday);
			NGUITools.SetActive(lightArray[bonusIndex], true);
		}
		for (int i = 0; i < BONUS_ITEM_COUNT; i++)
		{
			if (i == bonusIndex)
			{
				continue;
			}
			ChangeButtonSpriteName(buttonBonus[i].gameObject, i < bonusIndex ? bgYesterday : bgTomorrow);
			NGUITools.SetActive(lightArray[i], false);
		}
	}

	//================================================
	public static void ChangeSpriteName(GameObject go, string spriteName)
	{
		// Unlike the GameHelper version, this always resizes the sprite to its native size.
		if (go == null)
		{
			return;
		}
		UISprite us = go.GetComponent<UISprite>();
		if (us == null)
		{
			return;
		}
		us.spriteName = spriteName;
		us.MakePixelPerfect();
	}

	public static void ChangeButtonSpriteName(GameObject go, string spriteName)
	{
		ChangeSpriteName(go, spriteName);

		UIButton ub = go.GetComponent<UIButton>();
		if (ub == null)
		{
			return;
		}
		ub.normalSprite = spriteName;
		ub.disabledSprite = spriteName;
		ub.pressedSprite = spriteName;
		ub.hoverSprite = spriteName;
	}
}
