/*
 * Module singleton that holds the chest display prefabs set in the inspector and builds Chest
 * objects. GenerateChest looks up ChestData by id and constructs a Chest. The Chest constructor
 * then calls GetChestDisplayPrefabByID to pick the prefab that it spawns.
 */
using UnityEngine;
using System.Linq;

public class ChestManager : Module<ChestManager>
{
#region Attributes
    [SerializeField]
    private ChestDisplay[] chestDisplayPrefabs;

    [SerializeField]
    private float timeBetweenItemSpanws = 0.25f;

    private bool m_reward_in_progress = false;
    #endregion

    protected override void AttemptToInitialize()
    {
        base.AttemptToInitialize();
    }

    private void LoadCurrentRewardData()
    {
    }

    void LoadPendingRewardData()
    {
    }

    private void ShowRewardedChestInternal()
    {
    }

    /// <summary> Used for generate chest from chest id. Better put this in this manager so under this class can use singleton manager.
    /// </summary>
    public Chest GenerateChest(string chestID, string parentID)
    {
        // A missing id is only logged, and the Chest is still constructed with the null data.
        ChestData _data = DataManager.GetChestDataByID(chestID);
        if(_data == null)
        {
            Debug.LogError("couldn't find chest data, id: " + chestID);
        }
        
        return new Chest(_data, parentID);
    }

    public ChestDisplay GetChestDisplayPrefabByID(int id)
    {
        // Returns the first prefab whose ID matches, or null when none does, for example when two
        // prefabs share an id or the list has no match.
        ChestDisplay _display = chestDisplayPrefabs.FirstOrDefault(x => x.ID == id);
        if(_display == null)
        {
            return null;
        }
        else
        {
            return _display;
        }
    }
}
