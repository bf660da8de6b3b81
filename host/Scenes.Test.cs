// Scene "Test": the first commit's test driver TestTest (the Doodle windows: daily bonus, rate, exit), with what it and
// the Doodle windows need: Platform, UIManagerBase, the UI root, and the player's save, which Platform's rate button
// records in (AppMain keeps it in scene "Main").
using System;
using UnityEngine;

public static partial class Scenes
{
	static void BuildTest()
	{
		new GameObject("UI Root").AddComponent<UIRoot>();
		foreach (Type type in new[] { typeof(Platform), typeof(UIManagerBase), typeof(TestTest), typeof(TestSave) })
			new GameObject(type.Name).AddComponent(type);
	}

	// AppMain's part for the save: loaded at the start (AppMain.Start), saved when the player leaves (its pause listener).
	class TestSave : MonoBehaviour
	{
		void Awake()
		{
			SavedDataManager.LoadPlayerData();
		}

		void OnApplicationPause(bool paused)
		{
			if (paused)
				SavedDataManager.SavePlayerData();
		}
	}
}
