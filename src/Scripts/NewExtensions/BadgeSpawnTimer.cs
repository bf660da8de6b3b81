/*
 * Runs a repeating badge spawn countdown. Initialize hooks saving to the app's pre-save event. It
 * then either builds and loads the timer at once or, while BadgeManager is locked, waits for the
 * level change that reaches the unlock level. Update ticks the timer each frame, and each time it
 * fires BadgeManager is asked to spawn a badge. A one-off coroutine spawns the first badge and
 * records this in the player save.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// behavior responsible for badge spawn timer. A badge item spawns on the playing field when the timer hits zero.
/// </summary>
public class BadgeSpawnTimer : MonoBehaviour
{
    // Members ---------------------------
    public Timer SpawnTimer { get; private set; }
    /// <summary>
    /// Set in the inspector and read only by the debug menu action.
    /// </summary>
    [SerializeField]
    private float seconds_remaining;

    // Constants -------------------------
    string saveKey = "BadgeSpawnTimer";
    float spawnRate = 900.0f;

    // Methods -----------------------------
    public void Initialize()
    {
        AppMain.on_before_save_event += save;

        if(!MSingletonMonoBehaviour<BadgeManager>.Instance.IsLocked)
        {
            init_new_timer();
            // Must follow init_new_timer, since load does nothing while SpawnTimer is null.
            load();
        }
        else
        {
            // need to wait until we're unlocked
            Progression.on_level_change_event += on_level_change_listener;
        }

        if (!MSingletonMonoBehaviour<BadgeManager>.Instance.IsLocked && !SavedDataManager.playerSave.isFirstBadgeSpawned)
        {
            StartCoroutine(FirstTimeSpawnBadge());
        }
    }

	public void init_new_timer()
	{
		SpawnTimer = new Timer(null, saveKey);
        SpawnTimer.init_repeating_timer(spawnRate, item_spawn_heartbeat_listener);
	}

    void Update()
    {
        if(SpawnTimer != null)
        {
            SpawnTimer.update();
        }
    }

    private void item_spawn_heartbeat_listener()
	{
        MSingletonMonoBehaviour<BadgeManager>.Instance.LaunchBadgeSpawnRoutine();
        // Each firing replaces the timer with a new instance.
        init_new_timer();
	}

    private void save()
    {
        if (SpawnTimer != null)
        {
            SpawnTimer.save();
        }
    }

    private void load()
    {
        if (SpawnTimer != null)
        {
            SpawnTimer.load(string.Empty);
        }
    }

    private void on_level_change_listener(int current_level, int previous_level)
    {
        if(current_level == MSingletonMonoBehaviour<BadgeManager>.Instance.UnlockLevel && !MSingletonMonoBehaviour<BadgeManager>.Instance.IsBadgeCollected())
        {
            // No saved state is loaded on this path, so the countdown starts fresh.
            init_new_timer();

            if (!SavedDataManager.playerSave.isFirstBadgeSpawned)
            {
                StartCoroutine(FirstTimeSpawnBadge());
            }
        }
    }

    IEnumerator FirstTimeSpawnBadge()
    {
        YieldInstruction yield_wait = new WaitForSeconds(1f);

        // Polls once per second until AppMain reports it can take an interrupt.
        while (!MSingletonMonoBehaviour<AppMain>.Instance.IsReadyToExcuteInterrupt)
        {
            yield return yield_wait;
        }

        MSingletonMonoBehaviour<BadgeManager>.Instance.LaunchBadgeSpawnRoutine();

        SavedDataManager.playerSave.isFirstBadgeSpawned = true;
    }


    [ContextMenu("Debug Reduce Timer")]
    private void debug_force_spawn_time_remaining()
    {
        if(SpawnTimer == null)
            return;

        if (SpawnTimer.TimeCounter != 0f)
        {
            // Example: 300 remaining and seconds_remaining of 60 passes 240. Nothing is added when
            // the result is zero or less.
            float new_counter = SpawnTimer.get_remaining_time() - seconds_remaining;

            if (new_counter > 0)
                SpawnTimer.add_to_time_counter(new_counter);
        }
    }
}
