/*
 * Groups the badge pieces of one theme: it builds a BadgePiece for each badge id, indexes the
 * pieces by id, and loads and saves their counts along with the theme's claimed flag. It also
 * generates the theme's reward chest. Spawning picks a piece by weight. Collect, gutter and
 * discard calls go to the matching piece by item id, and each outcome is raised as an event and
 * logged to analytics. Items whose id matches no piece are destroyed directly. The theme counts as
 * complete once nine distinct pieces each have at least one copy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BadgeTheme
{
    // Delegates ------------------------------
    public delegate void OnPuzzleBoardCompletedDelegate(
        string puzzle_board_id, 
        int reward_coins,
        int reward_xp,
        int reward_dozer_dollars,
        string metrics_id, 
        int mastery_tier);

    public delegate void OnPuzzlePieceCollectedDelegate(
        string puzzle_board_id,
        string puzzle_piece_id,
        int num_collected,
        bool is_ride_piece,
        string metrics_id);

    // Events ------------------------------------------------
    public event System.Action<BadgeThemeType> on_badge_board_completed_event;
    public event System.Action<string, string, string> on_badge_piece_created_event;
    public event OnPuzzlePieceCollectedDelegate on_badge_piece_collected_event;
    public event System.Action<string, string, string> on_badge_piece_guttered_event;
    public event System.Action<string, string> on_badge_piece_discarded_event;
    public event System.Action<bool> OnClaimStateChangeEvent;

    // Members ---------------------------
    private List<BadgePiece> m_badge_pieces;
    private Dictionary<string, int> m_badge_piece_index_dictionary;
    private BadgeThemeData badgeThemeData;
    private bool m_is_claimed = false;
    private Chest rewardChest;

    // Constructor ---------------------
    public BadgeTheme(BadgeThemeData data)
    {
        badgeThemeData = data;
        // load runs before the chest is generated. It also sets IsClaimed, but that change event
        // reaches no listener, because nothing can subscribe before the constructor returns.
        load();

        rewardChest = MSingletonMonoBehaviour<ChestManager>.Instance.GenerateChest(data.chest_id, data.id.ToString());
        // The generated chest must hold at least two rewards, since the first two fill the two
        // colour-tagged slots of this text.
        RewardDescription = string.Format("Complete the set to win\n[ffd200]{0}[-] [00ee11]{1}[-]", rewardChest.Rewards[0].ToString(), rewardChest.Rewards[1].ToString());
    }

    // Properties ------------------------
    public string Identifier
    {
        get
        {
            return badgeThemeData.GroupID;
        }
    }
	
	public List<BadgePiece> AllBadgePiece
	{
		get {return m_badge_pieces;}	
	}

	// Properties ------------------------
    public BadgeThemeData ThemeData
    {
        get { return badgeThemeData; }
    }
	
	public bool IsLocked
	{
		// The theme is locked only while the player is below the unlock level and no piece has
		// been collected. One collected piece keeps it unlocked at any level.
		get { return MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel < badgeThemeData.unlock_level && ! (NumPieccesCollected > 0); }
	}

    public int NumPieccesCollected
    {
        get
        {
            // This counts distinct pieces with at least one copy, not total copies, and caps the
            // result at nine: a theme with twelve pieces, ten of them owned, reports 9.
            int completedBadgeCount = 0;
            for (int i = 0; i < m_badge_pieces.Count; i++)
            {
                completedBadgeCount += (m_badge_pieces[i].NumCollected > 0) ? 1 : 0;
            }

            return (completedBadgeCount > 9) ? 9 : completedBadgeCount;
        }
    }

    public bool Loaded { get; private set; }

    public Chest RewardChest
    {
        get { return rewardChest; }
    }

    public bool IsClaimed
    {
        get { return m_is_claimed; }
        set
        {
            m_is_claimed = value;
            // The event is raised on every set, even when the value has not changed.
            if (OnClaimStateChangeEvent != null)
            {
                OnClaimStateChangeEvent(m_is_claimed);
            }
        }
    }

    public bool IsComplete
    {
        get { return NumPieccesCollected >= 9; }
    }

    public string RewardDescription { get; private set; }

    // Methods ------------------------------
    private void load()
    {
        if (Loaded)
            return;

        m_badge_pieces = new List<BadgePiece>();
        for(int i = 0; i < badgeThemeData.Badges.Length ; i++)
        {
            // Piece order follows the badge id list, so list position i becomes that piece's
            // prefab and save-key index.
            var badgeData = DataManager.GetBadgeDataByID(badgeThemeData.Badges[i]);
            BadgePiece piece = new BadgePiece(badgeThemeData.GroupID, i, badgeData);
            piece.load();
            m_badge_pieces.Add(piece);
        }

        build_badge_piece_index_dictionary();

        IsClaimed = SavedDataManager.playerSave.get_bool(string.Format("BadgeThemeReward.{0}.IsClaimed", Identifier), false);
        Loaded = true;
    }

    public void save()
    {
        if (!Loaded)
            return;

        // save each piece
        for (int i = 0; i < m_badge_pieces.Count; i++)
        {
            m_badge_pieces[i].save();
        }

        SavedDataManager.playerSave.set_bool(string.Format("BadgeThemeReward.{0}.IsClaimed", Identifier), IsClaimed);
    }

    public ItemCollectable create_random_item()
    {
        // Weights come from each piece's badge data at the current player level, so the odds shift
        // as the player levels up.
        BadgePiece picked_badge_piece = WeightedObjectHelper.get_random_weighted_entry<BadgePiece>(m_badge_pieces);

        if(picked_badge_piece != null)
        {
            ItemCollectable item = create_item(picked_badge_piece.Identifier, false);
            // The second argument is true when the player has no copy of this piece yet.
            MSingletonMonoBehaviour<BadgeManager>.Instance.SpawnFX(item, picked_badge_piece.NumCollected <= 0);
            return item;
        }

        return null;
    }

    public ItemCollectable create_item( string item_id, bool display_only )
    {
        BadgePiece piece = get_piece(item_id);
        if (piece != null)
        {
            // Analytics receive the one-based piece position. The false flag marks a creation,
            // while collect_item logs the same event with true.
            MSingletonNormal<FlurryAnalysis>.Instance.LogBadgeRateEvent(badgeThemeData.description, ((get_piece_index(item_id) + 1)).ToString(), false);

            ItemCollectable created_item = piece.create_item(display_only);
            if (created_item != null && on_badge_piece_created_event != null)
            {
                on_badge_piece_created_event(Identifier, item_id, created_item.MetricsId);
            }

            return created_item;
        }

        return null;
    }

    public void collect_item( ItemCollectable item )
    {
        if (item == null)
            return;

        // This is logged before the piece lookup, so an id that is not in this theme is reported
        // as piece 1, because get_piece_index falls back to 0.
        MSingletonNormal<FlurryAnalysis>.Instance.LogBadgeRateEvent(badgeThemeData.description, ((get_piece_index(item.ItemId) + 1)).ToString(), true);

        BadgePiece piece = get_piece(item.ItemId);

        // item not part of the board, delete it
        if (piece == null)
        {
            item.prepare_for_deletion();
            GameObject.Destroy(item.gameObject);
            return;
        }

        Badge badge = item.GetComponent<Badge>();
        // Unity defers Destroy to the end of the frame, so item.MetricsId can still be read after
        // the piece has destroyed the item.
        piece.collect_item(item);
        if (on_badge_piece_collected_event != null)
        {
            on_badge_piece_collected_event(Identifier, piece.Identifier, piece.NumCollected, false, item.MetricsId);
        }

        // does this collection mean the board is complete?
        if (IsComplete)
        {
            // This is checked after every collection, so while the theme stays complete, each
            // further copy collected repeats the button update, the analytics call and the
            // completion event.
            GUIManager.MainPage.UpdateBadgeButtonState();

            MSingletonNormal<FlurryAnalysis>.Instance.LogBadgeCompleteEventOnce(badgeThemeData.description, MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel, badgeThemeData.unlock_level);

			if(on_badge_board_completed_event != null)
			{
				on_badge_board_completed_event(badgeThemeData.id);
			}
        }
    }

    public void gutter_item( ItemCollectable item )
    {
        if (item == null)
            return;

        BadgePiece piece = get_piece(item.ItemId);
        if (piece != null)
        {
            piece.gutter_item(item);
            if (on_badge_piece_guttered_event != null)
            {
                // This reports the item's own GroupId rather than this theme's Identifier.
                on_badge_piece_guttered_event(item.GroupId, item.ItemId, item.MetricsId);
            }
        }
        else
        {
            item.prepare_for_deletion();
            GameObject.Destroy(item.gameObject);
        }
    }

    public void discard_item(ItemCollectable item)
    {
        if (item == null)
            return;

        BadgePiece piece = get_piece(item.ItemId);
        if (piece == null)
        {
            item.prepare_for_deletion();
            GameObject.Destroy(item.gameObject);
            return;
        }

        piece.discard_item(item);
        if (on_badge_piece_discarded_event != null)
        {
            on_badge_piece_discarded_event(item.GroupId, item.ItemId);
        }
    }

    private void build_badge_piece_index_dictionary()
    {
        // lazy initialization
        if (m_badge_piece_index_dictionary == null)
        {
            m_badge_piece_index_dictionary = new Dictionary<string, int>(m_badge_pieces.Count);
        }
        // quicker to reuse existing dictionary
        else
        {
            m_badge_piece_index_dictionary.Clear();
        }

        for (int index = 0; index < m_badge_pieces.Count; ++index )
        {
            // Dictionary.Add throws on a repeated key, so badge ids within one theme must be
            // unique.
            m_badge_piece_index_dictionary.Add(m_badge_pieces[index].Identifier, index);
        }
    }

    public BadgePiece get_piece( string piece_id )
    {
        int index = 0;
        // Returns null for an unknown id, which lets callers destroy items that do not belong to
        // this theme.
        if ( !m_badge_piece_index_dictionary.TryGetValue(piece_id, out index) )
        {
            return null;
        }

        return m_badge_pieces[index];
    }

    public int get_piece_index( string piece_id )
    {
        int index = 0;
        // An unknown id yields 0, the same value as the first piece, so the result cannot tell a
        // miss apart from index 0.
        if (!m_badge_piece_index_dictionary.TryGetValue(piece_id, out index))
        {
            return 0;
        }

        return index;
    }
}
