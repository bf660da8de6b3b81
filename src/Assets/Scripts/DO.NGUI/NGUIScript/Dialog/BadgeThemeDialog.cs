/*
 * Shows every badge theme as a board in a scrollable grid, with one page indicator per theme.
 * Initialization clones the template board once for each theme after the first, gives each board
 * one of two clip shaders, and hides all boards. Show moves the boards and indicators of unlocked
 * themes into their grids and parks locked ones in hidden containers. It then jumps the scroll
 * view to the requested theme and scales the window in. Each recenter updates the shared current
 * index, the indicator, the title and the new-badge flags; hiding scales the window out before the
 * base completion runs.
 */
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;

using MadLevelManager;

public class BadgeThemeDialog : GUIPopup {
	[SerializeField] private Transform window;

	[SerializeField][Header("Title")] private UISprite sprite_Title;
	[SerializeField] private UILabel label_Reward;
	[SerializeField] private UILabel label_Complete;

	[SerializeField][Header("body")] private GUIBadgeThemeBoard badgeThemeBoardTemplate;

	/// <summary>
	/// Indexed in parallel with badgeThemes, so it needs at least one entry per theme.
	/// </summary>
	[SerializeField][Header("Bottom")] private Transform[] indicators;
	[SerializeField] private Transform currentIndicator;
	[SerializeField] private Transform unusedIndicatorContainer;
	[SerializeField] private UIGrid indicatorGrid;

	[SerializeField][Header("Misc")] private UIGrid badgeThemeGrid;
	[SerializeField] private Transform unusedBadgeThemeContainer;
	[SerializeField] private UIScrollView scrollView;


	[SerializeField] private ModelClip modleClip;
	[SerializeField] private Shader[] clipsShaders;
	[SerializeField] private UICenterOnChild centerOnChild;

	/// <summary>
	/// Entry i holds the board for AllBadgeThemes[i], and entry 0 is the template itself.
	/// </summary>
	private List<GUIBadgeThemeBoard> badgeThemes;
	private int currentIndex = 0;

	protected override void AttemptInitializeGUIPopup(){
		gameObject.SetActive(true);

		Vector4 clipRange = this.modleClip.GetClipRange(ModelClipType.BadgeThemeDialog);
		badgeThemes = new List<GUIBadgeThemeBoard>();
		badgeThemes.Add(badgeThemeBoardTemplate);

		// Starts at 1 because the template serves theme 0, so a single theme creates no clones.
		for(int i = 1; i < BadgeManager.Instance.ThemeSet.AllBadgeThemes.Count; i++){
			GameObject go = (GameObject)NGUITools.AddChild(unusedBadgeThemeContainer.gameObject, badgeThemeBoardTemplate.gameObject);
			GUIBadgeThemeBoard board = go.GetComponent<GUIBadgeThemeBoard>();
			BadgeThemeType theme = BadgeManager.Instance.ThemeSet.AllBadgeThemes[i].ThemeData.id;
			// Cowboy, Farm and Pirate get clipsShaders[0] and every other theme gets
			// clipsShaders[1], so the array needs two entries.
			Shader shader = (theme == BadgeThemeType.Cowboy || theme == BadgeThemeType.Farm || theme == BadgeThemeType.Pirate)? this.clipsShaders[0] : this.clipsShaders[1];
			board.Initialize(BadgeManager.Instance.ThemeSet.AllBadgeThemes[i], shader, clipRange);
			badgeThemes.Add(board);
		}

		{
			// Runs after the loop, so every clone is copied from the template before the template
			// is initialized.
			BadgeThemeType theme = BadgeManager.Instance.ThemeSet.AllBadgeThemes[0].ThemeData.id;
			Shader shader = (theme == BadgeThemeType.Cowboy || theme == BadgeThemeType.Farm || theme == BadgeThemeType.Pirate)? this.clipsShaders[0] : this.clipsShaders[1];
			badgeThemeBoardTemplate.Initialize(BadgeManager.Instance.ThemeSet.AllBadgeThemes[0], shader, clipRange);			
		}
								



		// Hides the clones, which stay in this container until Show moves them into the grid.
		unusedBadgeThemeContainer.gameObject.SetActive(false);
		scrollView.ResetPosition();

		centerOnChild.OnRecenterEvent += OnRecenterListener;

		// Boards stay hidden until Show's scale-in tween completes.
		SetBadgeState(false);

		base.AttemptInitializeGUIPopup();		
	}

	public void Show(int index, System.Action onHide = null) {
		for(int i = 0; i < badgeThemes.Count; i++){
			// Locked themes go to inactive containers, so the grids lay out only unlocked themes,
			// and SetSiblingIndex keeps them in theme order.
			if(BadgeManager.Instance.ThemeSet.AllBadgeThemes[i].IsLocked){
				badgeThemes[i].transform.SetParent(unusedBadgeThemeContainer);

				indicators[i].SetParent(unusedIndicatorContainer);
				continue;
			}
			badgeThemes[i].Actuate();
			badgeThemes[i].transform.SetParent(badgeThemeGrid.transform);
			badgeThemes[i].transform.SetSiblingIndex(i);
			badgeThemes[i].transform.localScale = Vector3.one;
			badgeThemes[i].transform.localPosition = Vector3.zero;


			indicators[i].SetParent(indicatorGrid.transform);
			indicators[i].localScale = Vector3.one;
		}
		unusedBadgeThemeContainer.gameObject.SetActive(false);
		unusedIndicatorContainer.gameObject.SetActive(false);

		badgeThemeGrid.Reposition();
		indicatorGrid.Reposition();

		// Escape stays locked until the open tween's completion callback clears it.
		GUIManager.LockEscapeButton = true;


		// The window is at full scale while centering measures world positions, then drops to zero
		// so the tween can grow it.
		window.localScale = Vector3.one;
		currentIndex = index;
		SetScrollViewCenter();
		ShowInternal(onHide);
		window.localScale = Vector3.zero;
		window.DOScale(1f, 0.4f).SetEase(Ease.OutBack).OnComplete(()=>{SetBadgeState(true); GUIManager.LockEscapeButton = false;});

	}

	private void SetBadgeState(bool isActive){
		for(int i = 0; i < badgeThemes.Count; i++){
			badgeThemes[i].gameObject.SetActive(isActive);
		}
	}

	private void SetScrollViewCenter () {
		for (int i = 0; i < badgeThemes.Count; i++) {
			// Only the current board is active while the view is centered; the rest appear when
			// SetBadgeState(true) runs.
			badgeThemes [i].gameObject.SetActive (i == currentIndex);
		}

		var bounds = scrollView.panel.worldCorners;
		// Corners 0 and 2 are opposite corners, so their midpoint is the panel's world-space
		// center.
		var screenCenter = (bounds[2] + bounds[0]) * 0.5f;

		var windowCanvasTransform = scrollView.panel.cachedTransform;
		Vector3 onCentered = windowCanvasTransform.InverseTransformPoint (badgeThemes [currentIndex].transform.position);
		Vector3 CanvasCenter = windowCanvasTransform.InverseTransformPoint (screenCenter);
		Vector3 totalOffset = (onCentered - CanvasCenter);

		if (!scrollView.canMoveHorizontally)
			totalOffset.x = 0f;

		if (!scrollView.canMoveVertically)
			totalOffset.y = 0f;

		totalOffset.z = 0f;

		// The panel shifts against the offset while the clip offset moves with it, so the content
		// stays put on screen. For example, a board 300 units right of center lowers the panel's
		// local x by 300 and raises clipOffset.x by 300, bringing the board to the center.
		windowCanvasTransform.localPosition = (windowCanvasTransform.localPosition - totalOffset);

		var value = (Vector4) scrollView.panel.clipOffset;
		value.x += totalOffset.x;
		value.y += totalOffset.y;
		scrollView.panel.clipOffset = value;
	}

	protected override void GUIHideComplete() {
		for(int i = 0; i < badgeThemes.Count; i++){
			// Only the current board stays visible during the close animation.
			badgeThemes[i].gameObject.SetActive(i == currentIndex);
		}
		window.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(()=>{base.GUIHideComplete();GUIManager.BadgeCollectionPage.ResetClipRange();});

	}

	void OnRecenterListener (int index) {
		currentIndex = index;
		// The recentered index is used as both the indicator index and the theme index.
		currentIndicator.transform.localPosition = indicators [index].transform.localPosition;
		UpdateTitle ();
		List<BadgePiece> pieces = BadgeManager.Instance.ThemeSet.AllBadgeThemes [currentIndex].AllBadgePiece;
		for (int i = 0; i < pieces.Count; i++) {
			// Viewing a theme clears the new-badge flag on all of its pieces.
			pieces [i].ShowNewBadge = false;
		}
	}

	private void UpdateTitle () {
		BadgeThemeData data = BadgeManager.Instance.ThemeSet.AllBadgeThemes[currentIndex].ThemeData;
		string spriteName = string.Empty;
		float localPositionY = 0;
		// None and any unlisted theme leave the sprite name empty and the y offset at 0.
		switch (data.id) {
			case BadgeThemeType.None:
				break;
			case BadgeThemeType.Egypt:
				localPositionY = -14f;
				spriteName = "pgypt_tittle";
				break;
			case BadgeThemeType.Horse:
				localPositionY = -8f;
				spriteName = "horse_tittle";
				break;
			case BadgeThemeType.Farm:
				localPositionY = -8f;
				spriteName = "farm_tittle";
				break;
			case BadgeThemeType.Roadster:
				localPositionY = -15f;
				spriteName = "roadster_tittle";
				break;
			case BadgeThemeType.Hero:
				localPositionY = -10f;
				spriteName = "hero_tittle";
				break;
			case BadgeThemeType.Aquarium:
				spriteName = "aquariua_tittle";
				localPositionY = -8f;
				break;
			case BadgeThemeType.Cowboy:
				localPositionY = -8f;
				spriteName = "cowboy_tittle";
				break;
			case BadgeThemeType.Gang:
				localPositionY = -18f;
				spriteName = "gang_tittle";
				break;
			case BadgeThemeType.Pirate:
				localPositionY = -18f;
				spriteName = "pirate_tittle";
				break;
			case BadgeThemeType.WeirdScience:
				localPositionY = -22f;
				spriteName = "weird_tittle";
				break;
			default:
				break;
		}

		sprite_Title.spriteName = spriteName;
		sprite_Title.MakePixelPerfect();
		sprite_Title.transform.SetLocalPosY(localPositionY);

		// A complete theme shows the complete label; otherwise the reward label shows that theme's
		// reward description.
		bool isComplete = BadgeManager.Instance.ThemeSet.AllBadgeThemes[currentIndex].IsComplete;
		label_Reward.gameObject.SetActive(!isComplete);
		label_Complete.gameObject.SetActive(isComplete);

		if(!isComplete){
			label_Reward.text = BadgeManager.Instance.ThemeSet.AllBadgeThemes[currentIndex].RewardDescription;
		}

	}
}
