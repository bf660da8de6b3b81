// Scene "Test": the first commit's test drivers, TestTest (the Doodle windows: daily bonus, rate, exit) and TestPlatform
// (the ad platform's IMGUI buttons), with what they and the Doodle windows need: Platform, UIManagerBase and the UI root.
using System;
using UnityEngine;

public static partial class Scenes
{
	static void BuildTest()
	{
		new GameObject("UI Root").AddComponent<UIRoot>();
		foreach (Type type in new[] { typeof(Platform), typeof(UIManagerBase), typeof(TestTest), typeof(TestPlatform) })
			new GameObject(type.Name).AddComponent(type);
	}
}
