using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;


/// <summary>
/// Use this class to view an incentivized ad. This is a wrapper around all
/// ad providers and prioritizes a provider opposed to providing a list
/// for the developer to iterate through. 
/// </summary>
public class IncentiveManager : Module<IncentiveManager> {

	/// <summary>Fires when a video is ready and the entire process with the specific
	/// ad provider was successful.</summary>
	public static event Action<IncentVideoPlacement> on_video_complete_event;
	
	/// <summary>
	/// Fires when the ad availability may have changed state.
	/// </summary>
	public static event Action on_video_available_updated_event;
	
	/// <summary>
	/// Fires when a request for an incentivized ad was requested.
	/// </summary>
	public static event Action on_video_requested_event;
	
	/// <summary>
	/// Gets current global date limit start date.
	/// </summary>
	public DateTime GlobalVideoLimitStartDate { get; private set; }

	public bool IsVideoOnboardingEnabled {
		get;
		set;
	}

	public bool IsCachedVideoAvailable {
		get { return Platform.IsVideoAdsReady(); }
	}
	
	
	private PremiumItem currentPremiumItem;
	private GameObject m_loading_screen = null;
	
	/// <summary>
	/// Subscribes to the platform ad results and to skill button changes. Video onboarding starts
	/// enabled, so tutorials can be triggered from here.
	/// </summary>
	protected override void AttemptToInitialize () {
		base.AttemptToInitialize();

		Platform.OnVideoAdsReadyEvent += on_incentivized_loaded_listener;
		Platform.OnVideoAdsSuccessEvent += on_video_success;
		Platform.OnVideoAdsFailEvent += on_reward_failure;
		Platform.OnVideoAdsSkippedEvent += OnRewardSkip;
		SkillButton.onSkillButtonStateChangeEvent += OnSkillButtonStateChangeListener;

		IsVideoOnboardingEnabled = true;
	}

	/// <summary>
	/// Passes on the platform's "ads ready" notice. The null check avoids a call when there are no
	/// listeners.
	/// </summary>
	private void on_incentivized_loaded_listener() {
		if (on_video_available_updated_event != null) {
			on_video_available_updated_event();
		}
	}

	/// <summary>
	/// Shows the incentivized ad for a specific provider.
	/// </summary>
	/// <param name="placement">The unique placement type - Used for maintaining frequency caps and cooldowns per placement.</param>
	/// <param name="premiumItem">The item notified when the video completes or fails.</param>
	/// <param name="flurryEventName">The ad type passed to the platform.</param>
	public void show_incentivized (IncentVideoPlacement placement, PremiumItem premiumItem = null, string flurryEventName = null)
	{
		// Only one pending item is kept. A second call before a result arrives replaces the first,
		// and only the latest item is notified.
		currentPremiumItem = premiumItem;
		
		// Register the incentivized placement so the reward updates its frequency cap and cooldown.
		MSingletonMonoBehaviour<IncentivizedInfo>.Instance.incentivized_shown(placement);

		if (on_video_requested_event != null) {
			on_video_requested_event();
		}
		
		// The placement is recorded before the ad is requested, so a reward grant during the show
		// can find it.
		Platform.ShowVideoAdsWithReadyCheck(flurryEventName);
	}


	/// <summary>
	/// Notifies the pending item, then event listeners. It then clears the item so a later result
	/// cannot reach it a second time.
	/// </summary>
	public void on_video_success() {
		if (currentPremiumItem != null) {
			currentPremiumItem.on_video_complete_listener();
		}
		if (on_video_complete_event != null) {
			IncentVideoPlacement placement = IncentVideoPlacement.Invalid;
			on_video_complete_event(placement);
		}
		currentPremiumItem = null;
	}

	/// <summary>
	/// A failure notifies only the pending item; on_video_complete_event is not raised.
	/// </summary>
	public void on_reward_failure() {
		if (currentPremiumItem != null) {
			currentPremiumItem.on_video_failed_listener();
		}
		currentPremiumItem = null;
	}

	/// <summary>
	/// A skip clears the pending item without notifying it.
	/// </summary>
	public void OnRewardSkip() {
		currentPremiumItem = null;
	}

	/// <summary>
	/// Forwards a display failure to the current premium item.
	/// </summary>
	/// <param name="provider">Provider.</param>
	/// <param name="placement">Placement.</param>
	public void on_display_failure(string provider, string placement)
	{
		
		if (currentPremiumItem != null) {
			currentPremiumItem.on_video_failed_listener();
		}
		currentPremiumItem = null;
	}

	/// <summary>
	/// All three video tutorials share one gate: once the giant coin tutorial counts as shown, none
	/// of them is triggered from here.
	/// </summary>
	private void on_show_tweens_finished_listener(ToastBase toast) {
		if (!IsVideoOnboardingEnabled) {
			return;
		}

		if (!MSingletonMonoBehaviour<TutorialManager>.Instance.get_has_been_shown(TutorialManager.GiantCoinVideoTutorial)) {
			if (toast.Identifier == "GiantCoinVideo") {
				MSingletonMonoBehaviour<TutorialManager>.Instance.show_tutorial(TutorialManager.GiantCoinVideoTutorial);
			}
			else if (toast.Identifier == "CoinWallVideo") {
				MSingletonMonoBehaviour<TutorialManager>.Instance.show_tutorial(TutorialManager.CoinWallVideoTutorial);
			}
			else if (toast.Identifier == "CoinShowerVideo") {
				MSingletonMonoBehaviour<TutorialManager>.Instance.show_tutorial(TutorialManager.CoinShowerVideoTutorial);
			}
		}
	}

	/// <summary>
	/// Only a change into the Video state triggers a tutorial. Resource types other than the three
	/// listed are ignored.
	/// </summary>
	private void OnSkillButtonStateChangeListener(PlayerResourceType type, SkillButton.SkillButtonState state) {
		if (MSingletonMonoBehaviour<TutorialManager>.Instance.get_has_been_shown(TutorialManager.GiantCoinVideoTutorial) ||
		    state != SkillButton.SkillButtonState.Video) {
			return;
		}

		switch (type) {
		    case PlayerResourceType.RaiseWallCount:
			     MSingletonMonoBehaviour<TutorialManager>.Instance.show_tutorial(TutorialManager.CoinWallVideoTutorial);
				 break;
			case PlayerResourceType.CoinShowerCount:
				 MSingletonMonoBehaviour<TutorialManager>.Instance.show_tutorial(TutorialManager.CoinShowerVideoTutorial);
				 break;
			case PlayerResourceType.DropGiantCount:
				 MSingletonMonoBehaviour<TutorialManager>.Instance.show_tutorial(TutorialManager.GiantCoinVideoTutorial);
				 break;
		}
	}
}
