/*
 * A test screen for Platform ad calls. On Awake it hides the fake loading screen. Each OnGUI pass
 * then draws four buttons: show the banner, hide the banner, show an interstitial, and show a
 * video ad.
 */
using UnityEngine;


public class TestPlatform : MonoBehaviour
{
	void Awake()
	{
		Platform.HideFakeLoading();
	}

	public void Update()
	{
	}

	private void OnGUI()
	{
		// Sizes scale with the screen: the font is 5% of the height, and each button is 80% wide
		// and 10% tall, starting 10% from the left edge.
		GUI.skin.button.fontSize = (int)(0.05f * Screen.height);
		Rect rect = new Rect(0.1f * Screen.width, 0.05f * Screen.height, 0.8f * Screen.width, 0.1f * Screen.height);
		if (GUI.Button(rect, "Show BannerAds"))
		{
			Platform.ShowAdsBanner();
		}

		Rect rect2 = new Rect(0.1f * Screen.width, 0.175f * Screen.height, 0.8f * Screen.width, 0.1f * Screen.height);
		if (GUI.Button(rect2, "Hide BannerAds"))
		{
			Platform.HideAdsBanner();
		}


		Rect rect3 = new Rect(0.1f * Screen.width, 0.3f * Screen.height, 0.8f * Screen.width, 0.1f * Screen.height);
		if (GUI.Button(rect3, "Show FulllScreenAds"))
		{
			Platform.ShowAdsInterstitial();
		}

		Rect rect4 = new Rect(0.1f * Screen.width, 0.5f * Screen.height, 0.8f * Screen.width, 0.1f * Screen.height);
		if (GUI.Button(rect4, "Show VideoAds"))
		{
			Platform.ShowVideoAds(string.Empty);
		}
	}
}
