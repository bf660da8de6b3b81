// Scene "Main": the badge and daily-quest pages as their scene holds them. Each page's first row is its template,
// placed in the page's grid (the code clones it for the other rows).
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpBadgesAndQuests(GameObject gui)
	{
		BadgeCollectionPage badges = gui.GetComponentInChildren<BadgeCollectionPage>(true);
		Set(badges, "badgeThemeTemplate", SceneChild<GUIBadgeTheme>(Get<UIGrid>(badges, "grid"), "badgeThemeTemplate"));

		// The theme dialog swipes through the boards: its grid lies in the scroll view and centers on a board.
		BadgeThemeDialog themeDialog = gui.GetComponentInChildren<BadgeThemeDialog>(true);
		UIGrid themeGrid = Get<UIGrid>(themeDialog, "badgeThemeGrid");
		themeGrid.transform.SetParent(Get<UIScrollView>(themeDialog, "scrollView").transform, false);
		Set(themeDialog, "centerOnChild", themeGrid.gameObject.AddComponent<UICenterOnChild>());
		GUIBadgeThemeBoard board = Get<GUIBadgeThemeBoard>(themeDialog, "badgeThemeBoardTemplate");
		Set(board, "badgePieceTemplate", SceneChild<GUIBadgePiece>(Get<UIGrid>(board, "grid"), "badgePieceTemplate"));

		DailyQuestPage quests = gui.GetComponentInChildren<DailyQuestPage>(true);
		Set(quests, "questItemTemplate", SceneChild<QuestItem>(Get<UIGrid>(quests, "grid"), "questItemTemplate"));
	}
}
