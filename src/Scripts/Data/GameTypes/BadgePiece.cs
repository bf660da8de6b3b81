/*
 * One collectable piece of a badge theme: it builds its prefab path and save keys from the group
 * and index, and it stores how many copies the player has collected. It spawns playing-field
 * instances and collects, gutters or discards them. Collecting grants the badge's stars, raises
 * OnBadgePieceCollectedEvent and destroys the item, while the other two paths only destroy it.
 * save does nothing until load has run.
 */
using System;
using UnityEngine;
using System.Text;

public class BadgePiece : IWeightedObject
{
    // Delegates ------------------------
    public event System.Action OnBadgePieceCollectedEvent;

    // Members ------------
    private int m_num_items_on_playing_field = 0;
    private bool m_loaded = false;
    private string prefabResourcesPath = null;
    private string saveKey = null;
    private bool showNewBadge = false;
    private BadgeData badgeData;

    // Constructor ----------------
    public BadgePiece( string groupID, int index, BadgeData data )
    {
        GroupID = groupID;
        badgeData = data;

        StringBuilder prefabPathBuilder = new StringBuilder();
        // The index is zero-based but the path is one-based and two-digit: group "Egypt" with
        // index 0 gives "Badges/Egypt/Badge_Egypt_01".
        prefabPathBuilder.AppendFormat("Badges/{0}/Badge_{1}_{2:00}", groupID, groupID, index + 1);
        prefabResourcesPath = prefabPathBuilder.ToString();

        StringBuilder saveKeyBuilder = new StringBuilder();
        // The same group and index give the save key "Badge.Egypt_1", with no zero padding.
        saveKeyBuilder.AppendFormat("Badge.{0}_{1}", groupID, index + 1);
        saveKey = saveKeyBuilder.ToString();
    }

    // Properties -----------------------
    public int NumCollected { get; private set; }
    public string Identifier
    {
        get
        {
            return badgeData.id;
        }
    }

	public BadgeData BadgeData
	{
		get {return badgeData;}
	}
	
	public bool ShowNewBadge
	{
		get { return showNewBadge; }
		set 
		{ 
			// Only an actual change is persisted, so setting the same value again causes no save
			// write.
			if(showNewBadge != value)
			{
				showNewBadge = value;
				
            	SavedDataManager.playerSave.set_bool(build_show_badge_save_key(), showNewBadge);		
			}
		}
	}
	
	public float Weight 
	{ 
		get 
		{ 
			return (BadgeData == null) ? (0) : (BadgeData.GetCurrentWeight()); 
		} 
	}

    public string GroupID { get; private set; }

    // Methods ------------------------
    public void save()
    {
        // make sure we don't overwrite saved data
        if (!m_loaded)
            return;

        if (NumCollected < 0)
        {
            NumCollected = 0;
        }

        PlayerPrefs.SetInt(saveKey, NumCollected);
    }

    public void load()
    {		
        // PlayerPrefs takes priority. The player save is only a fallback, and its value is copied
        // into PlayerPrefs so that later loads read it from there.
        if (PlayerPrefs.HasKey(saveKey))
        {
            NumCollected = PlayerPrefs.GetInt(saveKey);
        }
        else
        {
            NumCollected = SavedDataManager.playerSave.get_int(saveKey, 0);
            PlayerPrefs.SetInt(saveKey, NumCollected);
        }

        if (NumCollected < 0)
        {
            NumCollected = 0;
        }
		
		
		
		// This goes through the property, so a stored true is written back to the player save,
		// while a stored false matches the field default and writes nothing.
		ShowNewBadge = SavedDataManager.playerSave.get_bool(build_show_badge_save_key(), false);

        m_loaded = true;
    }

    public void collect_item( ItemCollectable item )
    {
        if ( item == null )
            return;
		
		
        // The on-field counter stops at zero, so collecting an item this piece never counted
        // leaves it at zero.
        if ( m_num_items_on_playing_field > 0 )
        {
            m_num_items_on_playing_field--;
        }

        GameObject visual = item.transform.GetChild(0).gameObject;
        visual.layer = 18;
        // The NumCollected == 0 argument to the popup and the ShowNewBadge check below both run
        // before the increment, so they are true only on the first collection.
        MSingletonMonoBehaviour<PopupManager>.Instance.request_popup(NumCollected == 0, PopupManager.PopupLocations.Badge, "BadgePopup", "OriginalMachine", visual, badgeData.star);
		
		if(NumCollected == 0)
		{
			ShowNewBadge = true;
		}
			
        NumCollected++;

        MSingletonMonoBehaviour<PlayerStats>.Instance.AddAmount(PlayerResourceType.BadgeStars, badgeData.star,PlayerResourceChangeType.Debug, null, null);

        // Listeners notified below already see the updated count and stars. The item's GameObject
        // is destroyed only after they return.
        item.prepare_for_deletion();

        // report to manager
        if (OnBadgePieceCollectedEvent != null)
        {
            OnBadgePieceCollectedEvent();
        }

        // clean up
        GameObject.Destroy(item.gameObject);
    }

    public void gutter_item(ItemCollectable item)
    {
        if (item == null)
            return;

        if (m_num_items_on_playing_field > 0)
        {
            m_num_items_on_playing_field--;
        }

        item.prepare_for_deletion();

        // clean up
        GameObject.Destroy(item.gameObject);
    }

    public void discard_item( ItemCollectable item )
    {
        if (item == null)
            return;

        gutter_item(item);
    }

    public ItemCollectable try_to_get_item( bool display_only )
    {
        ItemCollectable item = create_item(display_only);

        if (!display_only && item != null)
        {
            Active.activate_all_activators(item, Active.TriggerType.OnSpawn);
        }

        return item;
    }

    public ItemCollectable create_item(bool display_only)
    {

        GameObject prefab = Resources.Load(prefabResourcesPath) as GameObject;
        // Display-only requests return the prefab's own component without instantiating it, so the
        // on-field counter is left unchanged.
        if (display_only)
        {
            return prefab.GetComponent<ItemCollectable>();
        }

        GameObject item_go = MSingletonMonoBehaviour<ResourceManager>.Instance.create(prefab.gameObject);

        if (item_go == null)
            return null;

        ItemCollectable item_collect_item = item_go.GetComponent<ItemCollectable>();
        if (item_collect_item == null)
        {
            // immediate cleanup
            GameObject.Destroy(item_go);
            return null;
        }

        ++m_num_items_on_playing_field;

        return item_collect_item;
    }
	
	public string build_show_badge_save_key()
	{
		return "badge." + Identifier + ".::ShowBadge";	
	}
}
