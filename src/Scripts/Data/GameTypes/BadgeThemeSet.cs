/*
 * MonoBehaviour that owns one BadgeTheme for each entry in DataManager.badgeThemeList and forwards
 * every theme's events through its own events. It routes collected, guttered and discarded items
 * to the theme named by the item's GroupId. Init must run before any other member is used, because
 * the theme list is only created in load. Lookups by badge id scan every piece of every theme in
 * order and return the first match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BadgeThemeSet : MonoBehaviour
{
    // Delegates -----------------------
    public event System.Action<BadgeThemeType> on_badge_board_completed_event;
    public event System.Action<string, string, string> on_badge_piece_created_event;
    public event BadgeTheme.OnPuzzlePieceCollectedDelegate on_badge_piece_collected_event;
    public event System.Action<string, string, string> on_badge_piece_guttered_event;
    public event System.Action<string, string> on_badge_piece_discarded_event;

    // Members ---------------------------
    private List<BadgeTheme> allBadgeThemes;

    // Properties ------------------------
    public List<BadgeTheme> AllBadgeThemes
    {
        get { return allBadgeThemes; }
    }

    // Methods --------------------
    public void Init()
    {
        load();
    }

    private void load()
    {
        allBadgeThemes = new List<BadgeTheme>();

        // Each theme loads its pieces from save data and generates its chest as it is built. It is
        // subscribed before being stored, so its events reach this set's listeners.
        foreach(var d in DataManager.badgeThemeList)
        {
            BadgeTheme b = new BadgeTheme(d); 
            b.on_badge_board_completed_event += on_board_completed_listener;
            b.on_badge_piece_created_event += on_badge_piece_created_listener;
            b.on_badge_piece_collected_event += on_badge_piece_collected_listener;
            b.on_badge_piece_guttered_event += on_badge_piece_guttered_listener;
            b.on_badge_piece_discarded_event += on_badge_piece_discarded_listener;

            allBadgeThemes.Add(b);
        }
    }

    public void save()
    {
        // foreach over a null list throws, so calling this before Init fails.
        foreach (var b in allBadgeThemes)
        {
            b.save();
        }
    }

    public bool collect_item( ItemCollectable item )
    {
        // The method returns false for a null item, for an item of another system, and for a badge
        // item with an unknown group.
        BadgeTheme board = get_board_containing_item(item);
        if (board != null)
        {
            board.collect_item(item);
            return true;
        }

        return false;
    }

    public bool gutter_item(ItemCollectable item)
    {
        BadgeTheme board = get_board_containing_item(item);
        if (board != null)
        {
            board.gutter_item(item);
            return true;
        }

        return false;
    }

    public bool discard_item(ItemCollectable item)
    {
        BadgeTheme board = get_board_containing_item(item);
        if (board != null)
        {
            board.discard_item(item);
            return true;
        }

        return false;
    }

    private BadgeTheme get_board_containing_item( ItemCollectable item )
    {
        if (item == null)
            return null;

        // make sure it's the right system
        if (item.SystemId != "Badge")
            return null;

        // must have a group id
        BadgeTheme board = get_board(item.GroupId);
        // A badge-system item with no matching theme is destroyed here, so the caller gets null
        // and the GameObject is already being destroyed. Items of other systems are left
        // untouched.
        if ( board == null )
        {
            GameObject.Destroy(item.gameObject);
        }

        return board;
    }

    public string GetGroupIDByDataID(string dataID)
    {
        for(int i = 0; i < allBadgeThemes.Count; i++)
        {
            for(int j = 0; j < allBadgeThemes[i].AllBadgePiece.Count;j++)
            {
                if(allBadgeThemes[i].AllBadgePiece[j].Identifier == dataID)
                {
                    // Returns the group of the first piece whose badge id matches, or null if no
                    // piece matches.
                    return allBadgeThemes[i].AllBadgePiece[j].GroupID;
                }
            }
        }

        return null;
    }

    public ItemCollectable GetBadgePrefabByDataID(string dataID)
    {
        for(int i = 0; i < allBadgeThemes.Count; i++)
        {
            for(int j = 0; j < allBadgeThemes[i].AllBadgePiece.Count;j++)
            {
                if(allBadgeThemes[i].AllBadgePiece[j].Identifier == dataID)
                {
                    // This is display-only, so it returns the prefab's component without spawning
                    // an instance or changing any on-field count.
                    return allBadgeThemes[i].AllBadgePiece[j].try_to_get_item(true);
                }
            }
        }

        return null;
    }

    public BadgeTheme get_board( string board_id )
    {
         // Linear search that returns null when no theme has that group id.
         return allBadgeThemes.FirstOrDefault(x => x.Identifier == board_id);
    }

    private void on_board_completed_listener(BadgeThemeType badgeThemeType)
    {
        // Each listener re-raises its theme event with the same arguments, so subscribers attach
        // once here instead of to every theme.
        if (on_badge_board_completed_event != null)
        {
            on_badge_board_completed_event(badgeThemeType);
        }
    }

    private void on_badge_piece_created_listener( string board_id, string piece_id, string metrics_id)
    {
        if (on_badge_piece_created_event != null)
        {
            on_badge_piece_created_event(board_id, piece_id, metrics_id);
        }
    }

    private void on_badge_piece_collected_listener(
        string board_id,
        string piece_id,
        int num_collected,
        bool is_ride_piece,
        string metrics_id)
    {
        if (on_badge_piece_collected_event != null)
        {
            on_badge_piece_collected_event(
                board_id,
                piece_id,
                num_collected,
                is_ride_piece,
                metrics_id);
        }
    }

    private void on_badge_piece_guttered_listener(string board_id, string piece_id, string metrics_id)
    {
        if (on_badge_piece_guttered_event != null)
        {
            on_badge_piece_guttered_event(board_id, piece_id, metrics_id);
        }
    }

    private void on_badge_piece_discarded_listener(string board_id, string piece_id)
    {
        if (on_badge_piece_discarded_event != null)
        {
            on_badge_piece_discarded_event(board_id, piece_id);
        }
    }
}
