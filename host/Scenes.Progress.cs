// Scene "Main", levels and VIP, regeneration and welcome back, save: what the scene holds for them beyond the filling.
using UnityEngine;

public static partial class Scenes
{
	static partial void SetUpProgress(GameObject gui)
	{
		// The next machine theme on the level-up dialog and the level page: GUIMachineThemeDisplay reads its parts
		// (picture, lock, required level) from the display object's bindings.
		gui.GetComponentInChildren<LevelUpDialog>(true).transform.Find("machineThemeDisplayObject").gameObject.AddComponent<ComponentAutoBindTool>();
		Transform levelPage = gui.GetComponentInChildren<LevelPage>(true).transform;
		levelPage.Find("themeDisplayObject").gameObject.AddComponent<ComponentAutoBindTool>();
		// The next level's rewards: each amount sits in its own box (icon and label), hidden when the amount is 0.
		foreach (string label in new[] { "label_CoinAmount", "label_Cash", "label_VipPointAmount", "label_ExtraCoinAmount", "label_ExtraCash" })
			levelPage.Find(label).SetParent(Child(levelPage.Find("rewardContainer").gameObject, label.Substring(6)).transform, false);

		// The VIP dialog's list: the first level's item is the template itself, in the grid, as is its first row.
		VIPDialog vip = gui.GetComponentInChildren<VIPDialog>(true);
		GameObject itemObject = Child(vip.transform.Find("grid").gameObject, "vipItemTemplate");
		VIPListItem item = itemObject.AddComponent<VIPListItem>();
		EngineHost.Fill(itemObject);
		UIGrid rows = SceneChild<UIGrid>(item, "grid");
		Set(item, "grid", rows);
		Set(item, "vipContentTemplate", SceneChild<VIPContent>(rows, "vipContentTemplate"));
		Set(vip, "vipItemTemplate", item);
		Items<Transform>(vip, "indicators", 5); // one a VIP level (VIPData)

		// The compensation dialog: each amount's label sits in its place, hidden with it when that amount is 0.
		Transform compensation = gui.GetComponentInChildren<UpdateCompensationDialog>(true).transform;
		compensation.Find("label_Cash").SetParent(compensation.Find("location_CashOrigin"), false);
		compensation.Find("label_Coin").SetParent(compensation.Find("location_CoinOrigin"), false);


	}
}
