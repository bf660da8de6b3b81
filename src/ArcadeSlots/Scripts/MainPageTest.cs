using System.Collections;
using UnityEngine;

// Debug checks of the main page's right-side buttons (run from MainPage's context menu).
public class MainPageTest
{
	private const float STEP_DELAY = 1f;

	public void TestShowRightBonusButton()
	{
		SetRightBonusButtonsActive(true);
	}

	public void TestHideRightBonusButton()
	{
		SetRightBonusButtonsActive(false);
	}

	public IEnumerator TestShowActiveBoostButtonThenShowRightBonus()
	{
		SetActiveBoostButtonsActive(true);
		yield return new WaitForSeconds(STEP_DELAY);
		SetRightBonusButtonsActive(true);
	}

	public IEnumerator TestShowRightBonusThenShowActiveBoostButton()
	{
		SetRightBonusButtonsActive(true);
		yield return new WaitForSeconds(STEP_DELAY);
		SetActiveBoostButtonsActive(true);
	}

	public IEnumerator TestHideActiveBoostButtonThenHideRightBonus()
	{
		SetActiveBoostButtonsActive(false);
		yield return new WaitForSeconds(STEP_DELAY);
		SetRightBonusButtonsActive(false);
	}

	public IEnumerator TestHideRightBonusThenHideActiveBoostButton()
	{
		SetRightBonusButtonsActive(false);
		yield return new WaitForSeconds(STEP_DELAY);
		SetActiveBoostButtonsActive(false);
	}

	private void SetRightBonusButtonsActive(bool active)
	{
		BonusItemSlideInButton[] buttons = GUIManager.MainPage.BonusButtons;
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(active);
		}
	}

	private void SetActiveBoostButtonsActive(bool active)
	{
		SkillButtonManager skills = GUIManager.MainPage.SkillButtonManager;
		skills.SkillDropGiant.gameObject.SetActive(active);
		skills.SkillRaiseWall.gameObject.SetActive(active);
		skills.SkillCoinShower.gameObject.SetActive(active);
	}
}
