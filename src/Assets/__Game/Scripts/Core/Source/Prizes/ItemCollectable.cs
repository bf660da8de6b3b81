/*
 * A component for one collectable item that carries system, group and item identifiers, rarity, a
 * display name and a metrics id. It saves and loads its state in playerSave under keys built from
 * a machine name and a slot index. Initialize, called from Awake or earlier by other code, caches
 * the transform and Active components once. save_from_index and load_from_index use that cached
 * transform, so Initialize must have run before them. OnDestroy and prepare_for_deletion raise two
 * separate events that carry this object. Static helpers read an item's identifiers back from a
 * slot or delete a slot's keys.
 */
using System;
using UnityEngine;

public class ItemCollectable : MonoBehaviour
{
    [SerializeField] private string m_data_id;
    
    [SerializeField] private string m_system_id;
    
    [SerializeField] private string m_group_id;
    
    [SerializeField] private string m_item_id;
    
    [SerializeField] private string m_metrics_id;

    [SerializeField] private string m_display_name;

    /// <summary>
    /// Per-machine display names, looked up in DisplayName with the current machine's name enum.
    /// </summary>
    [HideInInspector]
    [SerializeField] private UnitySerializableDictionary<MachineNames, string> m_machine_display_name_overrides;

    [SerializeField] private Rarity m_rarity = Rarity.Common;
    [SerializeField] private bool m_is_affected_by_shake = true;

    /// <summary>
    /// Runtime metrics id. While it is null or empty, MetricsId falls back to the serialized
    /// m_metrics_id.
    /// </summary>
    private string m_current_metrics_id;

    private Transform m_cached_transform;
    
    /// <summary>
    /// Used at bootstrap to maintain object indexes, which are used for saving state during run of the game.
    /// </summary>
    private static int s_instance_id_counter = 0;
    
    /// <summary>
    /// For FTUE. This is the index in the Sequence Action of this prize.
    /// </summary>
    private int m_ftue_index = -1;

    public event Action<ItemCollectable> on_destroy_event;
    public event Action<ItemCollectable> on_delete_event;
    
    public Active[] Actives { get; private set; }

    public int InstanceID { get; private set; }
    
    public string DataID { get { return m_data_id; } }

    public int FTUEIndex
    {
        get 
        { 
            return m_ftue_index; 
        }
        set 
        { 
            m_ftue_index = value; 
        }
    }

	/// <summary>
	/// The getter builds a new ItemCollectableID on each read from the virtual properties, so
	/// subclass overrides apply. The setter writes the backing fields directly.
	/// </summary>
	public ItemCollectableID ItemCollectableID 
	{
		get 
		{
			return new ItemCollectableID( SystemId, GroupId, ItemId );
		}
		set
		{
			m_system_id = value.SystemID;
			m_group_id = value.GroupID;
			m_item_id = value.ItemID;
		}
	}
	
	#region Properties
	/// <summary>
	/// <para>Gameplay system type, such as Prize, Toy, etc</para>
	/// <para>Make sure the following are specifically named to break into group and item ids:</para>
	/// <para>Prefab Name | Group Id  | Item Id</para>
	/// <para>------------|-----------|-----------</para>
	/// <para>T_Hairbrush | hairbrush | trinket</para>
	/// <para>T_Tophat_1  | tophat    | trinket_1</para>
	/// <para>T_Tophat_2  | tophat    | trinket_2</para>
	/// </summary>
	public virtual string SystemId 
	{ 
		get { return m_system_id; } 
	}
	
	public virtual string GroupId 
	{ 
		get { return m_group_id; }
        set { m_group_id = value; }
	}
	
	public virtual string ItemId 
	{ 
		get { return m_item_id; } 
        set { m_item_id = value; }
	}

    public virtual string MetricsId
    {
        get
		{ 
            // Assigning null or empty brings back the serialized value on the next read.
            // save_from_index persists only a value that differs from it.
            if (string.IsNullOrEmpty(m_current_metrics_id))
            {
                m_current_metrics_id = m_metrics_id;
            }
			return m_current_metrics_id; 
		}
        set { m_current_metrics_id = value; }
    }

    public virtual string DisplayName
    {
        get
        {
            string overrideName = string.Empty;
            // An override for the current machine takes priority. The setter changes only the base
            // name, so an existing override still wins.
            if( m_machine_display_name_overrides.TryGetValue( MachineManager.CurrentMachine.MachineNameEnum, out overrideName ) )
            {
                return overrideName;
            }
            return m_display_name;
        }
        set
        {
            m_display_name = value;
        }
    }

    public virtual Rarity Rarity
    {
        get { return m_rarity; }
    }

    public virtual bool IsAffectedByShake
    {
        get { return m_is_affected_by_shake; }
    }

    public virtual bool DisplayNameOverrideOptionsEnabled
    {
        get { return false; }
    }

    public virtual bool TextureOverrideOptionsEnabled
    {
        get { return false; }
    }
    #endregion

    #region MonoBehaviours, Event Handling & Misc
    public bool IsInitialized { get; private set; }

    public virtual void Initialize()
	{
        // The guard makes repeated calls harmless: Awake calls this, and other code may call it
        // before Awake.
        if ( IsInitialized )
        {
            return;
        }

        m_cached_transform = transform;
        Actives = GetComponents<Active>();
        IsInitialized = true;
	}
    
    private void Awake()
    {
        Initialize();
    }

    protected virtual void OnEnable()
    {
    }
    
    protected virtual void OnDestroy()
    {
        if ( on_destroy_event != null )
        {
            on_destroy_event(this);
        }
    }

    public void prepare_for_deletion()
    {
        if ( on_delete_event != null )
        {
            on_delete_event(this);
        }
    }
    #endregion
    
    #region Save/Load
    /// <summary>
    /// Gives "&lt;machine&gt;.Item[NN]" with two-digit zero padding: index 3 gives "Item[03]",
    /// while 123 stays "123". An empty or null machine name gives an empty string.
    /// </summary>
    private static string build_item_save_key_base_prefix(string machine_name, int index)
    {
        if (string.IsNullOrEmpty(machine_name))
        {
            return string.Empty;
        }
        return machine_name + ".Item[" + index.ToString("00") + "]";
    }

    private static string build_item_system_id_save_key(string machine_name, int index)
    {
        return build_generic_postfix_key(machine_name, index) + ".SystemID";
    }

    private static string build_item_group_id_save_key(string machine_name, int index)
    {
        return build_generic_postfix_key(machine_name, index) + ".GroupID";
    }

    private static string build_item_item_id_save_key(string machine_name, int index)
    {
        return build_generic_postfix_key(machine_name, index) + ".ItemID";
    }
    
    private static string build_item_metrics_id_save_key(string machine_name, int index)
    {
        return build_generic_postfix_key(machine_name, index) + ".MetricsID";
    }
    
    private static string build_item_ftue_index_save_key(string machine_name, int index)
    {
        return build_generic_postfix_key(machine_name, index) + ".FTUEIndex";
    }

    private static string build_item_old_item_id_index_save_key(string machine_name, int index)
    {
        return build_generic_postfix_key(machine_name, index) + ".FormerItemId";
    }

    /// <summary>
    /// Returns the same prefix as build_item_save_key_base_prefix, so the field keys become
    /// "&lt;machine&gt;.Item[NN].SystemID" and so on. With an empty machine name, only the suffix
    /// remains.
    /// </summary>
    protected static string build_generic_postfix_key(string machine_name, int index)
    {
        if (string.IsNullOrEmpty(machine_name))
        {
            return string.Empty;
        }
        return build_item_save_key_base_prefix(machine_name, index);
    }

    /// <summary>
    /// Returns null when the system or group id is missing; an empty item id is still accepted.
    /// </summary>
    public static ItemCollectableID get_item_collectable_id_from_save_key(string machine_name, int index)
    {
        string system_id_key = build_item_system_id_save_key(machine_name, index);
        string group_id_key = build_item_group_id_save_key(machine_name, index);
        string item_id_key = build_item_item_id_save_key(machine_name, index);

        string system_id = SavedDataManager.playerSave.get_string(system_id_key, string.Empty);
        string group_id = SavedDataManager.playerSave.get_string(group_id_key, string.Empty);
        string item_id = SavedDataManager.playerSave.get_string(item_id_key, string.Empty);

        if (string.IsNullOrEmpty(system_id))
        {
            return null;
        }

        if (string.IsNullOrEmpty(group_id))
        {
            return null;
        }

        return new ItemCollectableID(system_id, group_id, item_id);
    }

    /// <summary>
    /// The transform is saved only when asked. The metrics id is saved only when the runtime value
    /// differs from the serialized one; otherwise its key is removed, so a later load falls back to
    /// the default. The FTUE index is saved only when it is 0 or more.
    /// </summary>
    public void save_from_index(string machine_name, int index, bool save_transform=true)
    {
        if (save_transform)
        {
            SavedDataManager.playerSave.set_transform(build_item_save_key_base_prefix(machine_name, index), m_cached_transform);
        }

        SavedDataManager.playerSave.set_string(build_item_system_id_save_key(machine_name, index), SystemId);
        SavedDataManager.playerSave.set_string(build_item_group_id_save_key(machine_name, index), GroupId);
        SavedDataManager.playerSave.set_string(build_item_item_id_save_key(machine_name, index), ItemId);
        
        string metrics_save_key = build_item_metrics_id_save_key(machine_name, index);
        if (m_current_metrics_id != m_metrics_id)
        {
            SavedDataManager.playerSave.set_string(build_item_metrics_id_save_key(machine_name, index), MetricsId);
        }
        else
        {
            if (SavedDataManager.playerSave.has_key(metrics_save_key))
            {
                SavedDataManager.playerSave.delete_key(metrics_save_key);
            }
        }

        if (m_ftue_index > -1)
        {
            SavedDataManager.playerSave.set_int(build_item_ftue_index_save_key(machine_name, index), m_ftue_index);
        }
    }

    /// <summary>
    /// Restores only the transform, the metrics id and the FTUE index; the identifiers come from
    /// get_item_collectable_id_from_save_key instead. For coins in legacy mode, the scale from
    /// before the load is kept and the rotation is turned 90 degrees about X. A missing FTUE key
    /// gives -1.
    /// </summary>
    public void load_from_index(string machine_name, int index, bool handle_legacy_coin_transform=false)
    {
        Vector3 cache_scale = m_cached_transform.localScale;

        SavedDataManager.playerSave.get_transform(build_item_save_key_base_prefix(machine_name, index), ref m_cached_transform);

        // this little lame bit of code is to resolve making the coins have the right orientation from old saved save
        if (SystemId == "Coin" && handle_legacy_coin_transform)
        {
            m_cached_transform.localScale = cache_scale;
            m_cached_transform.localRotation = m_cached_transform.localRotation * Quaternion.Euler(90f, 0, 0);
        }


        string metrics_save_key = build_item_metrics_id_save_key(machine_name, index);
        if (SavedDataManager.playerSave.has_key(metrics_save_key))
        {
            MetricsId = SavedDataManager.playerSave.get_string(metrics_save_key, string.Empty);
        }

        m_ftue_index = SavedDataManager.playerSave.get_int(build_item_ftue_index_save_key(machine_name, index), -1);
    }

    /// <summary>
    /// Removes each of the five field keys that exists. The saved transform is removed only if at
    /// least one key was found. The return value tells whether anything was deleted.
    /// </summary>
    public static bool delete_from_index(string machine_name, int index)
    {
        bool deleted = false;

        string system_id_key = build_item_system_id_save_key(machine_name, index);
        if (SavedDataManager.playerSave.has_key(system_id_key))
        {
            deleted = true;
            SavedDataManager.playerSave.delete_key(system_id_key);
        }

        string group_id_key = build_item_group_id_save_key(machine_name, index);
        if (SavedDataManager.playerSave.has_key(group_id_key))
        {
            deleted = true;
            SavedDataManager.playerSave.delete_key(group_id_key);
        }

        string item_id_key = build_item_item_id_save_key(machine_name, index);
        if (SavedDataManager.playerSave.has_key(item_id_key))
        {
            deleted = true;
            SavedDataManager.playerSave.delete_key(item_id_key);
        }
        
        string metrics_id_key = build_item_metrics_id_save_key(machine_name, index);
        if (SavedDataManager.playerSave.has_key(metrics_id_key))
        {
            deleted = true;
            SavedDataManager.playerSave.delete_key(metrics_id_key);
        }

        string ftue_index_key = build_item_ftue_index_save_key(machine_name, index);
        if (SavedDataManager.playerSave.has_key(ftue_index_key))
        {
            deleted = true;
            SavedDataManager.playerSave.delete_key(ftue_index_key);
        }

        if (deleted)
        {
            SavedDataManager.playerSave.delete_transform(build_item_save_key_base_prefix(machine_name, index));
        }

        return deleted;
    }
    #endregion

     /// <summary>
     /// Sets the data, group and item ids directly; the system id is left unchanged.
     /// </summary>
     public void SetIDFromAutomatedGenerate(string dataID, string groupID, string itemID)
    {
        m_group_id = groupID;
        m_item_id = itemID;
        m_data_id = dataID;
    }
}
