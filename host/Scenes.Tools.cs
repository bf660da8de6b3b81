// Scene "Main": the debug tools' inspector values.
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpTools(GameObject gui)
	{
		// The statistics the debugger's Player Behaviour window shows are counted.
		UnityEngine.Object.FindObjectOfType<AppMain>().turnOnStatistic = true;
	}
}
