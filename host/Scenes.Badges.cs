// Scene "Main": the badge and daily-quest pages as their scene holds them. Each page's first row is its template,
// placed in the page's grid (the code clones it for the other rows).
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpBadgesAndQuests(GameObject gui)
	{
		BadgeCollectionPage badges = gui.GetComponentInChildren<BadgeCollectionPage>(true);
		Set(badges, "badgeThemeTemplate", SceneChild<GUIBadgeTheme>(SerializedField<UIGrid>(badges, "grid"), "badgeThemeTemplate"));

		// The theme dialog swipes through the boards: its grid lies in the scroll view and centers on a board.
		BadgeThemeDialog themeDialog = gui.GetComponentInChildren<BadgeThemeDialog>(true);
		UIGrid themeGrid = SerializedField<UIGrid>(themeDialog, "badgeThemeGrid");
		themeGrid.transform.SetParent(SerializedField<UIScrollView>(themeDialog, "scrollView").transform, false);
		Set(themeDialog, "centerOnChild", themeGrid.gameObject.AddComponent<UICenterOnChild>());
		GUIBadgeThemeBoard board = SerializedField<GUIBadgeThemeBoard>(themeDialog, "badgeThemeBoardTemplate");
		Set(board, "badgePieceTemplate", SceneChild<GUIBadgePiece>(SerializedField<UIGrid>(board, "grid"), "badgePieceTemplate"));

		DailyQuestPage quests = gui.GetComponentInChildren<DailyQuestPage>(true);
		Set(quests, "questItemTemplate", SceneChild<QuestItem>(SerializedField<UIGrid>(quests, "grid"), "questItemTemplate"));
	}

	// The value the scene gave a serialized field.
	static T SerializedField<T>(object owner, string field)
	{
		for (System.Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return (T)f.GetValue(owner);
		}
		throw new System.MissingFieldException(owner.GetType().Name, field);
	}
}
