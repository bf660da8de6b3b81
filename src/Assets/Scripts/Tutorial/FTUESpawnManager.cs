/*
 * Replaces normal spawning during the first-time experience with fixed, inspector-edited sequences
 * of coins and prizes, and reports what became of each scripted item. Two cursors walk the lists:
 * get_next_coin and get_next_prize hand out the entry at the cursor and advance it, and return
 * null once a list is used up or missing. The cursors are read from the player save on
 * initialization and written back on the app's before-save event, so the sequence resumes where it
 * stopped. The listener methods turn spawn, collect and gutter callbacks for scripted items into
 * on_ftue_item_resolved_event calls.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SGF;
using MiniJSON;

/// <summary>
/// Manager class to override the normal spawning.
/// Edit the coin and prize lists in the inspector for exact spawns.
/// </summary>
public class FTUESpawnManager : Module<FTUESpawnManager> 
{
    /// <summary>
    /// The three arguments are a category ("SpecialCoins" or "Prizes"), a result ("Spawned",
    /// "Collected" or "Guttered") and a name made of "Element" plus the item's FTUE index.
    /// </summary>
    public static event System.Action<string /* category */, string /* result */, string /* key name */> on_ftue_item_resolved_event; 
    
    [SerializeField]
    private List<FTUECoinSpawn> m_coin_list        = null;

    [SerializeField]
    private List<Prize> m_prize_list       = null;

    /// <summary>
    /// Index of the next entry to hand out; once a list is exhausted it equals the list's count.
    /// Both cursors persist across sessions.
    /// </summary>
    private int m_next_prize_index      = 0;
    private int m_next_coin_index       = 0;
    [SerializeField]
    private bool ftuePrizeEnable        = true;
    [SerializeField]
    private bool ftueSpecialCoinEnable = true;
    
    public string NextPrizeName
    { 
        get
        {
            // Past the end of the list, or with no list, the label "Normal Spawn" is returned
            // instead of an item ID.
            if (m_prize_list != null && (m_next_prize_index < m_prize_list.Count ))
            {
                return m_prize_list[m_next_prize_index].ItemCollectableID.ToString ();
            }
            
            return "Normal Spawn";
        }
    }

    public string NextCoinName
    {
        get
        {
            if (m_coin_list != null && (m_next_coin_index < m_coin_list.Count))
            {
                // An entry with no coin assigned also reports "Normal Spawn", yet get_next_coin
                // still returns that entry and advances past it.
                if (m_coin_list [m_next_coin_index].Coin != null)
                {
                    return m_coin_list [m_next_coin_index].Coin.GetComponent<Coin>().ItemCollectableID.ToString ();
                }
            }

            return "Normal Spawn";
        }
    }

	public int CurrentCoinIndex
	{
		get{ return m_next_coin_index;}
	}

	public int CurrentPrizeIndex
	{
		get{ return m_next_prize_index;}
	}

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();
        AppMain.on_before_save_event += on_before_save_listener;
        // Saved cursors default to 0, so a new player starts at the first scripted entry; these
        // keys match the ones written in save.
        m_next_prize_index = SavedDataManager.playerSave.get_int("FTUESpawnManager.PrizeIndexKey", 0);
        m_next_coin_index = SavedDataManager.playerSave.get_int("FTUESpawnManager.CoinIndexKey", 0);
    }

	public 	Prize	get_next_prize()
	{
		    if (m_prize_list != null && (m_next_prize_index < m_prize_list.Count ))
		    {
                Prize temp = m_prize_list[m_next_prize_index];
                // The entry is read first and the cursor advanced afterward. With three prizes,
                // successive calls return entries 0, 1 and 2 and then null, leaving the index at
                // 3.
                m_next_prize_index++;
                return temp;
		    }
		return null;
	}

	public FTUECoinSpawn get_next_coin ()
	{
        if (m_coin_list != null && (m_next_coin_index < m_coin_list.Count))
        {
            FTUECoinSpawn temp = m_coin_list[m_next_coin_index];
            m_next_coin_index++;
            return temp;
        }
        return null;
	}
    private void save()
    {
        SavedDataManager.playerSave.set_int("FTUESpawnManager.CoinIndexKey", m_next_coin_index);
        SavedDataManager.playerSave.set_int("FTUESpawnManager.PrizeIndexKey", m_next_prize_index);
    }

    private void on_before_save_listener()
    {
        save();
    }

    private void on_coin_collected_listener(Coin coin, int delta, bool rescued_from_gutter)
    {
        // Only coins spawned through the FTUE path are reported, named from their FTUEIndex; for
        // example, index 2 gives "Element2".
        if (coin.SpawnType == Coin.CoinSpawnType.FTUE)
        {
            if (on_ftue_item_resolved_event != null)
            {
                string coin_name = "Element" + coin.FTUEIndex.ToString();
                on_ftue_item_resolved_event("SpecialCoins", "Collected", coin_name);
            }
        }
    }

    private void on_coin_guttered_listener(Coin coin)
    {
        if (coin.SpawnType == Coin.CoinSpawnType.FTUE)
        {
            if (on_ftue_item_resolved_event != null)
            {
                string coin_name = "Element" + coin.FTUEIndex.ToString();
                on_ftue_item_resolved_event("SpecialCoins", "Guttered", coin_name);
            }
        }
    }

    private void on_coin_spawned_listener(Coin coin)
    {
        if (coin.SpawnType == Coin.CoinSpawnType.FTUE)
        {
            if (on_ftue_item_resolved_event != null)
            {
                string coin_name = "Element" + coin.FTUEIndex.ToString();
                on_ftue_item_resolved_event("SpecialCoins", "Spawned", coin_name);
            }
        }
    }

    private void on_prize_collected_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
    {
        // An FTUEIndex of -1 marks a prize that was not scripted, so only scripted prizes are
        // reported.
        if (prize.FTUEIndex != -1)
        {
            if (on_ftue_item_resolved_event != null)
            {
                string prize_name = "Element" + prize.FTUEIndex.ToString();
                on_ftue_item_resolved_event("Prizes", "Collected", prize_name);
            }
        }
    }

    private void on_prize_guttered_listener(ItemCollectable item)
    {
        if (item.FTUEIndex != -1)
        {
            if (on_ftue_item_resolved_event != null)
            {
                string prize_name = "Element" + item.FTUEIndex.ToString();
                on_ftue_item_resolved_event("Prizes", "Guttered", prize_name);
            }
        }
    }

    private void on_prize_spawned_listener(string mericsId, PrizeManager.PrizeSpawnType spawn_type, int ftue_index)
    {
        // Here the spawn type and index arrive as arguments rather than being read from the item.
        if (spawn_type == PrizeManager.PrizeSpawnType.FTUE)
        {
            if (on_ftue_item_resolved_event != null)
            {
                string prize_name = "Element" + ftue_index.ToString();
                on_ftue_item_resolved_event("Prizes", "Spawned", prize_name);
            }
        }
    }
}
