using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrizelineSpawnEffect : Module<PrizelineSpawnEffect>
{
	#region Fields

    [SerializeField] private float m_delay_between_item_spawns = 0.5f;

    /// <summary>
    /// Saved as comma-separated "id:flag" pairs, e.g. "a:False,b:True"; ids must not contain ',' or
    /// ':'.
    /// </summary>
    private const string PRIZELINES_TO_SPAWN_QUEUE_SAVE_KEY    = "PrizelineSpawnEffectQueue";
	private Queue<KeyValuePair<string, bool>> m_prizelines_to_spawn;
    private Queue<int> prizeToSpawn; // the order of the items to spawn.
    private bool m_coroutine_is_running;
    private WaitForSeconds m_wait_between_item_spawns;
	#endregion

	#region Unity Lifecycle

	protected override void AttemptToInitialize()
	{
		base.AttemptToInitialize();

        // Cached once, so changing m_delay_between_item_spawns after initialisation has no effect.
        m_wait_between_item_spawns = new WaitForSeconds(m_delay_between_item_spawns);

		AppMain.on_before_save_event += on_before_save_listener;

		load();
	}

	#endregion
	
	#region Private

	private void load()
	{
		string saved_data = SavedDataManager.playerSave.get_string(PRIZELINES_TO_SPAWN_QUEUE_SAVE_KEY, string.Empty);
		string[] prizeline_ids = saved_data.Split(',');

		List<KeyValuePair<string, bool>> saved_list = new List<KeyValuePair<string, bool>>();
		foreach (var prizeline_id in prizeline_ids )
		{
			var tokens = prizeline_id.Split(':');
			if (tokens.Length > 1)
			{
				// bool.Parse accepts only true/false in any case and throws otherwise; a token
				// with no ':' defaults the flag to false.
				saved_list.Add(new KeyValuePair<string, bool> (tokens[0], bool.Parse(tokens[1])));
			}
			else if (tokens.Length == 1)
			{
				saved_list.Add(new KeyValuePair<string, bool>(tokens[0], false));
			}
		}

		m_prizelines_to_spawn = new Queue<KeyValuePair<string, bool>> ( saved_list );
	}

	private void save()
	{
		// The whole queue is rewritten on each save.
		var prizeline_ids = m_prizelines_to_spawn.ToArray();
		string data = string.Empty;
		foreach (var prizeline_id in prizeline_ids )
		{
			data += ( string.Format("{0}:{1},", prizeline_id.Key, prizeline_id.Value) );
		}

		// remove the last character which is a comma ','
		data = data.TrimEnd(',');
		SavedDataManager.playerSave.set_string(PRIZELINES_TO_SPAWN_QUEUE_SAVE_KEY, data);
	}
		
	#endregion
	#region Public

	[ContextMenu("Excute")]
    public void start_spawn()
    {
		// note this method signature can either serve to start or to
		// continue the main coroutine. It's called whenever
		// we close a prizeline machine, the welcome back popup,
		// and the prizeline dialog.
		if (m_coroutine_is_running || m_prizelines_to_spawn.Count <= 0)
			return;

        m_coroutine_is_running = true;
        StartCoroutine(spawn_prizeline_coroutine());
    }

	private void on_before_save_listener()
	{
		save();
	}

    /// <summary>
    /// Each entry is dequeued and saved before spawning, so an interrupted run does not replay it.
    /// </summary>
    private IEnumerator spawn_prizeline_coroutine()
    {
		while ( m_prizelines_to_spawn.Count > 0 )
		{
			// Pop the current prizeline id.
			var prizeline_id = m_prizelines_to_spawn.Dequeue();

			// Save immediately.
			save();

			// Retrieve the latest prizeline.
			var collection = MSingletonMonoBehaviour<PrizeManager>.Instance.find_collection_by_identifier(prizeline_id.Key);

			if (collection != null)
			{
                if (RewardBoxManager.Instance.HasPendingPrize)
                {
                    RewardBoxManager.Instance.PrepareToSpawn();
                }
                // wait for the machine to close and open again
                yield return new WaitForSeconds(0.5f);
				// A false flag spawns items 0..3, so the collection needs at least 4 ItemPrefabs.
				// A true flag spawns one item whose index comes from the head of
				// playerSave.prizeToSpawn, or 0.
				if ( !prizeline_id.Value )
                {
                    // spawn every prize one by one
					for ( int i = 0; i < 4; i++ )
					{
                        Transform transform = MachineManager.CurrentMachine.get_random_transform();
                        RewardBoxManager.Instance.RemovePrize(collection.ItemPrefabs[i].DataID, transform.position);
						PrizeManager.Instance.spawn_specific_prize( prizeline_id.Key, i, 
							PrizeManager.PrizeSpawnType.PrizelineSpawn, true, transform);
                        yield return m_wait_between_item_spawns;
					}
				}
				else
				{
					// Do this in the conditional then serialize to save,
				    // otherwise when we re-open the app with rare pending
				    // we will get the same rare over and over.
                    Transform transform = MachineManager.CurrentMachine.get_random_transform();
                    int index = 0;
				    if (SavedDataManager.playerSave.prizeToSpawn != null && SavedDataManager.playerSave.prizeToSpawn.Count > 0)
                    {
                        index = SavedDataManager.playerSave.prizeToSpawn[0];
                        SavedDataManager.playerSave.prizeToSpawn.RemoveAt(0);
                    }
                    RewardBoxManager.Instance.RemovePrize(collection.ItemPrefabs[index].DataID, transform.position);
					PrizeManager.Instance.spawn_specific_prize(prizeline_id.Key, index, 
						PrizeManager.PrizeSpawnType.PrizelineSpawn, true, transform);
                    yield return m_wait_between_item_spawns;
				}
			}
		}
        // Entries added while running are handled by this same loop; the flag clears only once the
        // queue is empty.
        RewardBoxManager.Instance.BackToDefault();
		m_coroutine_is_running = false;
    }

	/// <summary>
	/// Invoked when the welcome back popup is dismissed.
	/// </summary>
	public void on_welcome_back_dimissed_listener()
	{
		start_spawn();
	}

	public void on_prizeline_screen_closed_listener()
	{
		start_spawn();
	}

	/// <summary>
	/// Only queues the entry; nothing spawns until start_spawn runs, and it is persisted at the
	/// next save.
	/// </summary>
	public void add_prizeline_to_spawn_list ( string prizeline_id , bool exclude_rares)
	{
		m_prizelines_to_spawn.Enqueue( new KeyValuePair<string, bool> (prizeline_id , exclude_rares));
	}
	#endregion
}
