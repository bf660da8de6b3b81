/*
 * Per-frame startup and key handling. Once Platform.GetTimeLeft() drops below zero, it hides the
 * fake loading screen and shows one interstitial. If GetBonusCount() is not negative, it also
 * shows the daily bonus dialog. The D and R keys open the bonus and rate dialogs. Escape closes
 * whichever of those is open, bonus first, and otherwise opens the exit dialog.
 */
using UnityEngine;

public class TestTest : MonoBehaviour
{
	private DialogRate dialogRate;
	private DialogDailyBonus dialogDailyBonus;
	/// <summary>
	/// These flags are static, so each one-time step runs once per app run rather than once per
	/// instance.
	/// </summary>
	private static bool isFullScreeShowed = false;
	private static bool isFakeLoadingHided = false;
	private static bool isDailyBonusShowed = false;

	void Update()
	{

		if (!TestTest.isFakeLoadingHided && Platform.GetTimeLeft() < 0)
		{
			TestTest.isFakeLoadingHided = true;
			Platform.HideFakeLoading();
		}

		if (TestTest.isFakeLoadingHided && !TestTest.isFullScreeShowed)
		{
			// This runs in the same frame the loading screen is hidden, because the flag above is
			// already set by then.
			TestTest.isFullScreeShowed = true;
			Platform.ShowAdsInterstitial();
		}
		
		if(TestTest.isFakeLoadingHided &&!isDailyBonusShowed&& Platform.GetBonusCount() >= 0)
		{
			isDailyBonusShowed = true;
			dialogDailyBonus = Doodle.UIWindowBase.ShowStatic("DoodleHelper/dialogDailyBonus", true, true, -1) as DialogDailyBonus;
			// Clearing the field on destroy lets Escape fall through to the rate dialog or the
			// exit dialog.
			dialogDailyBonus.SetOnDestroyAction(delegate()
			{
				dialogDailyBonus = null;
				Debug.Log("dialogDailyBonus onDestroy action callback!");
			});
		}

		if (Input.GetKeyUp(KeyCode.D))
		{
			dialogDailyBonus = Doodle.UIWindowBase.ShowStatic("DoodleHelper/dialogDailyBonus", true, true, -1) as DialogDailyBonus;
			dialogDailyBonus.SetOnDestroyAction(delegate()
			{
				dialogDailyBonus = null;
				Debug.Log("dialogDailyBonus onDestroy action callback!");
			});
		}

		if (Input.GetKeyUp(KeyCode.R))
		{
			dialogRate = Doodle.UIWindowBase.ShowStatic("DoodleHelper/dialogRate", true, true, -1) as DialogRate;
			dialogRate.SetOnDestroyAction(delegate()
			{
				dialogRate = null;
				Debug.Log("dialograte onDestroy action callback!");
			});
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (dialogDailyBonus != null)
			{
				dialogDailyBonus.Dismiss();
				return;
			}
			if (dialogRate != null)
			{
				dialogRate.Dismiss();
				return;
			}
			Doodle.UIWindowBase.ShowStatic("DoodleHelper/dialogExit", true, true, -1);
		}
	}
}
