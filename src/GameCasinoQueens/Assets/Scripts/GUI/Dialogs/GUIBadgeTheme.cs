/*
 * Drives one badge-theme tile. Initialize picks icon and title sprites by theme id, moves the
 * theme's reward chest under chestPoint, paints the tile, and hooks the piece-collected,
 * level-change and click events. UpdateDisplay greys and locks the tile below its unlock level,
 * shows collected pieces out of nine, and swaps the bar for a complete sign once the theme is
 * claimed. Through UpdateChestAnimation, it shows a clickable, animated chest only while the theme
 * is complete but unclaimed. Clicking that chest marks the theme claimed, refreshes the tile, then
 * opens the reward chest.
 */
using UnityEngine;
using Debug = SGF.Debuger;

public class GUIBadgeTheme : MonoBehaviour
{
    [SerializeField]
    private UISprite sprite_icon;

    [SerializeField]
    private UISprite sprite_name;

    [SerializeField]
    private UISprite sprite_lock;

    [SerializeField]
    private UILabel label_lock;

    [SerializeField]
    private UIProgressBar progressBar;

    [SerializeField]
    private UILabel label_progress;

    [SerializeField]
    private UIButton button;

    [SerializeField]
    private UIButton button_Chest;

    [SerializeField]
    private Transform chestPoint;

    [SerializeField]
    private GameObject claimableFX;

    [SerializeField]
    private GameObject completeSign;

    BadgeTheme badgeTheme;
    int index;

    /// <summary>
    /// Set by UpdateChestAnimation and read by OnChestButtonClick to decide between claiming and
    /// showing a toast.
    /// </summary>
    bool chestButtonAvailable;
    
    /// <summary>
    /// The theme's RewardChest; its ChestObject is reparented under this tile and toggled by
    /// UpdateChestAnimation.
    /// </summary>
    Chest chest;

    public void Initialize(BadgeTheme theme, int index)
    {
        this.index = index;
        this.badgeTheme = theme;

        // Multiplier for the title size; only Roadster changes it.
        float theme_scale = 1.0f;

        switch (theme.ThemeData.id)
        {
            // None and unlisted ids keep whatever sprite names the prefab already has.
            case BadgeThemeType.None:
                break;
            case BadgeThemeType.Egypt:
                sprite_icon.spriteName = "egypt";
                sprite_name.spriteName = "pgypt_tittle";
                break;
            case BadgeThemeType.Horse:
                sprite_icon.spriteName = "horse";
                sprite_name.spriteName = "horse_tittle";
                break;
            case BadgeThemeType.Farm:
                sprite_icon.spriteName = "farm";
                sprite_name.spriteName = "farm_tittle";
                break;
            case BadgeThemeType.Roadster:
                sprite_icon.spriteName = "road";
                sprite_name.spriteName = "roadster_tittle";
                theme_scale = 1.2f;
                break;
            case BadgeThemeType.Hero:
                sprite_icon.spriteName = "hero1";
                sprite_name.spriteName = "hero_tittle";
                break;
            case BadgeThemeType.Aquarium:
                sprite_icon.spriteName = "aquariua";
                sprite_name.spriteName = "aquariua_tittle";
                break;
            case BadgeThemeType.Cowboy:
                sprite_icon.spriteName = "cowboy";
                sprite_name.spriteName = "cowboy_tittle";
                break;
            case BadgeThemeType.Gang:
                sprite_icon.spriteName = "gang";
                sprite_name.spriteName = "gang_tittle";
                break;
            case BadgeThemeType.Pirate:
                sprite_icon.spriteName = "pirate";
                sprite_name.spriteName = "pirate_tittle";
                break;
            case BadgeThemeType.WeirdScience:
                sprite_icon.spriteName = "weird";
                sprite_name.spriteName = "weird_tittle";
                break;
            default:
                break;
        }

        sprite_icon.MakePixelPerfect();
        sprite_name.MakePixelPerfect();

        // The title scale is 0.6 for most themes (0.5 × 1.2) and 0.72 for Roadster (0.5 × 1.2 ×
        // 1.2), applied after MakePixelPerfect has set the base size.
        sprite_name.transform.localScale = Vector3.one * 0.5f * 1.2f * theme_scale;

        // The chest must be assigned before UpdateDisplay, because UpdateChestAnimation
        // dereferences it.
        chest = badgeTheme.RewardChest;
        chest.ChestObject.transform.SetParent(chestPoint);
        GameHelperCD.reset_locals( chest.ChestObject.transform);

		UpdateDisplay();

        // Piece collection and level changes both trigger a full repaint, so unlocking and
        // progress stay current while the tile exists.
        badgeTheme.on_badge_piece_collected_event += OnBadgePieceCollectedListener;

        Progression.on_level_change_event += on_level_change_listener;

        EventDelegate.Add( button.onClick, OnButtonClick);
        EventDelegate.Add( button_Chest.onClick, OnChestButtonClick);
    }

    void OnChestButtonClick()
    {
        if (!chestButtonAvailable)
        {
            // Reached when the theme is incomplete or already claimed.
            MSingletonMonoBehaviour<ToastHelper>.Instance.ShowToast("7");
        }
        else
        {
            // Claimed is set before the repaint, so the chest hides and the complete sign shows
            // before the reward chest opens.
            badgeTheme.IsClaimed = true;
            UpdateDisplay();

            chest.ShowRewardChest();
        }

    }

    void OnButtonClick()
    {
        // Locked tiles ignore clicks instead of opening the theme dialog.
        if (badgeTheme.IsLocked)
        {
            return;
        }
        GUIManager.BadgeThemeDialog.Show(index);
    }

	public void UpdateDisplay()
	{
        bool theme_locked = badgeTheme.IsLocked;

        sprite_icon.color = theme_locked ? new Color(0.33f,0.33f,0.33f, 1.0f) : Color.white;
        sprite_name.color = theme_locked ? new Color(0.33f, 0.33f, 0.33f, 1.0f) : Color.white;

        sprite_lock.gameObject.SetActive( theme_locked);
        label_lock.gameObject.SetActive( theme_locked);

        if (theme_locked)
        {
            label_lock.text = string.Format("Unlocks at\nLevel {0}", badgeTheme.ThemeData.unlock_level);
        }

        // A theme is treated as having nine pieces: 3 collected gives a fill of 0.333 and the text
        // "3/9".
        progressBar.value = badgeTheme.NumPieccesCollected / 9.0f;
        label_progress.text = string.Format("{0}/9", badgeTheme.NumPieccesCollected);

        progressBar.gameObject.SetActive(!badgeTheme.IsClaimed);
        completeSign.SetActive(badgeTheme.IsClaimed);

        UpdateChestAnimation();
    }

    public void UpdateChestAnimation()
    {
        // Complete and unclaimed makes the chest available; complete and claimed hides it and sets
        // it to ClaimedOpen; incomplete hides it and sets it to NormalClose.
        chestButtonAvailable = badgeTheme.IsComplete && !badgeTheme.IsClaimed;
        button_Chest.enabled = chestButtonAvailable; //Complete and not being claimed yet

        chest.ChestObject.gameObject.SetActive(chestButtonAvailable);

        if (chestButtonAvailable)
        {
            chest.ChestObject.PlayCompleteChestAnimation();
        }

        claimableFX.SetActive(chestButtonAvailable);


        // The state is set even while the chest object is inactive, so it is already correct when
        // the chest is shown again.
        chest.ChestObject.SetChestState(badgeTheme.IsClaimed ? ChestState.ClaimedOpen : ChestState.NormalClose);
    }

    /// <summary>
    /// All arguments are ignored; any collected piece just triggers a repaint.
    /// </summary>
    public void OnBadgePieceCollectedListener(string puzzle_board_id, string puzzle_piece_id, int num_collected, bool is_ride_piece, string metrics_id)
    {
        UpdateDisplay();
    }

    void on_level_change_listener(int current_level, int prior_level)
    {
        UpdateDisplay();
    }
}
