using UnityEngine;

/// <summary>
/// This class controls the functionality of the Coin Walls
/// </summary>
public class CoinWall : MonoBehaviour {
    /// <summary>An event that is triggered when a coin wall is activated</summary>
    public static event System.Action coin_wall_activated_event;
    /// <summary>An event that is triggered when a coin wall starts to lower but doesn't instantly</summary>
    public event System.Action coin_wall_lowering_event;

    /// <summary>An event that is triggered each time coin wall duration is boosted by frenzy</summary>
    public event System.Action coin_walls_time_boosted_event;

    /// <summary>The enum of the possible coin wall states</summary>
    public enum WallState
    {
        Rising,
        Lowering,
        FullyRisen,
        FullyLowered,
    }

    /// <summary>The speed at which the wall rises in units per second</summary>
    private const float WALL_MOVE_SPEED = 1f;
    /// <summary>A delay for playing the coin wall activation audio (useful for delaying the audio slightly after the coin wall fully rises)</summary>
    private const float ACTIVATION_SOUND_DELAY = 0.5f;
    /// <summary>The time between states after which the wall will start to blink as a warning</summary>
    private const float WARNING_TIME_SECONDS = 10f;

    /// <summary>The distance the wall will rise</summary>
    [SerializeField]
    private float m_active_position_y;
    /// <summary>The height the wall resets to when lowered</summary>
    [SerializeField]
    private float m_inactive_position_y;
    /// <summary>The direction the wall travels</summary>
    [SerializeField]
    private Vector3 m_direction = Vector3.up;
    /// <summary>The flush surface protion of the colelction area.</summary>
    [SerializeField]
    private GameObject m_flush_surface_collection_collider;
    [SerializeField]
    private float m_flush_surface_active_position_y = -0.035f;

    [SerializeField]
    bool playAudio = false;

    /// <summary>The position the wall starts from</summary>
    private Vector3 m_starting_position = Vector3.zero;
    /// <summary>The time of the previous frane; used to calculate the delta in-between frames</summary>
    private float m_last_frame_time = 0f;
    /// <summary>The current state of the coin wall</summary>
    private WallState m_state = WallState.FullyLowered;
    /// <summary>The amount of rise distance</summary>
    private float m_movement_distance = 1f;
    /// <summary>Whether or not the coin wall timer is paused</summary>
    private bool m_paused_timer = false;
    /// <summary>The time remaining until the wall starts descending again</summary>
    private float m_remaining_time = 0; // still a float in case we need to use the fractional value for non-multiple of delta time (for wake methods, etc)
    /// <summary>A scaled version of m_direction that accounts for m_movement_distance</summary>
    private Vector3 m_scaled_direction = Vector3.zero;
    /// <summary>The normalized amount of time passed the normalized wall has risen (1 means fully risen)</summary>
    private float m_normalized_time = 0;
    /// <summary>The amount of time to wait between levels in general</summary>
    private float m_coin_wall_transition_time;
    /// <summary>The cached transform for this object</summary>
    private Transform m_cached_transform;
    /// <summary>The amount of rise distance</summary>
    private float m_flush_surface_movement_distance = 1.0f;
    /// <summary>Whether or not the flush surface should be moving towards the active position</summary>
    private bool m_is_flush_surface_active = false;
    /// <summary>A scaled version of the flush surface direction that accounts for m_flush_surface_movement_distance</summary>
    private Vector3 m_flush_surface_scaled_direction = Vector3.zero;
    /// <summary>Whether or not the flush surface is currently lowering</summary>
    private bool m_is_flush_surface_lowering = false;
    /// <summary>The amount of time to wait for the flush surface</summary>
    private float m_flush_surface_transition_time;
        /// <summary>How long the coin wall rises</summary>
    private float m_barrier_duration;

    public float RemainingTime
    {
        get { return m_remaining_time; }
    }

    public bool PausedTimer
    {
        get { return m_paused_timer; }
    }

    public WallState CoinWallState
    {
        get { return m_state; }
    }

    #region Setup and Initialization
    /// <summary>
    /// The rest position is captured once. All later positions are offsets from it.
    /// </summary>
    private void Awake() {
        m_cached_transform = transform;
        m_starting_position = m_cached_transform.localPosition;
    }

    public void init(float barrier_duration)
    {
        m_barrier_duration = barrier_duration;

        // Transition time is distance divided by speed. For example, with an active y of 1.5 and
        // an inactive y of 0, a full rise takes 1.5 seconds.
        m_movement_distance = Mathf.Abs(m_active_position_y - m_inactive_position_y);
        m_coin_wall_transition_time = m_movement_distance / WALL_MOVE_SPEED;

        m_normalized_time = 0f;
        m_scaled_direction = m_direction * m_movement_distance;

        // The flush surface distance is measured from the same inactive height, so it has its own
        // transition time and step.
        m_flush_surface_movement_distance = Mathf.Abs(m_flush_surface_active_position_y - m_inactive_position_y);
        m_flush_surface_transition_time = m_flush_surface_movement_distance / WALL_MOVE_SPEED;
        m_flush_surface_scaled_direction = m_direction * m_flush_surface_movement_distance;

        gameObject.SetActive(false);
    }

    public void shutdown()
    {
        m_barrier_duration = 0;
    }

    public void save_state()
    {
        SavedDataManager.playerSave.CoinWallState = (int)m_state;
        SavedDataManager.playerSave.CoinWallRemainingTime = m_remaining_time;
        SavedDataManager.playerSave.CoinWallNormalizedTime = m_normalized_time;
    }

    /// <summary>
    /// Load coin wall from SaveGame, should be refactored some time
    /// </summary>
    public void load_state()
    {
        // This must run after init, because m_scaled_direction comes from it. The position is
        // rebuilt from the saved normalized time rather than animated.
        m_state = (WallState)SavedDataManager.playerSave.CoinWallState;
        m_remaining_time = SavedDataManager.playerSave.CoinWallRemainingTime;
        m_normalized_time = SavedDataManager.playerSave.CoinWallNormalizedTime;

        m_cached_transform.localPosition = m_starting_position + (m_scaled_direction * m_normalized_time);

        gameObject.SetActive(m_state != WallState.FullyLowered);

        m_last_frame_time = Time.time;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Raises the coin wall
    /// </summary>
    public void raise()
    {
        WallState previous_state = m_state;
        start_raise();

        if (coin_wall_activated_event != null)
            coin_wall_activated_event();

        // The boost event fires only when the wall was already rising or risen, so the call
        // extended an active wall.
        if (previous_state != WallState.FullyLowered && previous_state != WallState.Lowering && coin_walls_time_boosted_event != null)
            coin_walls_time_boosted_event();
    }

    private void start_raise(bool silent = false) {
        // A wall that is rising or risen keeps its state, and the call only adds time.
        if (m_state == WallState.FullyLowered || m_state == WallState.Lowering)
        {
            m_state = WallState.Rising;

            if( !silent && playAudio )
            {
                MachineManager.CurrentMachine.PlayRaiseWallSound(0.8f);
            }
        }

        gameObject.SetActive(true);

        // This resets the frame clock so the gap since the last Update is not subtracted from the
        // timer.
        m_last_frame_time = Time.time;

        //if the flush surface is active, don't increment the remaining time
        if (!m_is_flush_surface_active)
        {
        m_remaining_time += m_barrier_duration;
    }
    }

    /// <summary>
    /// Lowers the coin wall
    /// </summary>
    public void lower(bool silent = false) {
        if (m_state != WallState.FullyLowered)
        {
            m_state = WallState.Lowering;
            if (!silent)
            {
                SGF.DebugerExtension.Log(this, "todo play sound");
            }
        }

        // Zeroing the timer makes Update pick the flush surface speed while the flush surface is
        // lowering.
        m_remaining_time = 0;

        if (coin_wall_lowering_event != null)
            coin_wall_lowering_event();
    }

    /// <summary>
    /// Raises or lowers the flush surface, pauses the timer and activates/deactivates the drop shadow
    /// </summary>
    /// <param name="is_active">Whether or not the flush surface should rise</param>
    public void activate_flush_surface(bool is_active)
    {
        m_is_flush_surface_active = is_active;
        // The flush lowering path is used only when the surface is switched off with no wall time
        // left.
        m_is_flush_surface_lowering = !is_active && m_remaining_time <= 0;

        pause_timer(is_active);

        if (is_active)
        {
            start_raise(true);
        }

        if (m_flush_surface_collection_collider != null)
        {
            m_flush_surface_collection_collider.SetActive(m_is_flush_surface_active);

            if (!m_is_flush_surface_active)
                MSingletonMonoBehaviour<ItemStorage>.Instance.wake_all_items();
        }
    }

    /// <summary>
    /// Pauses the times
    /// </summary>
    public void pause_timer(bool on_off)
    {
        // Resuming resets the frame clock so the paused span is not counted against remaining
        // time.
        m_paused_timer = on_off;
        if (!m_paused_timer)
            m_last_frame_time = Time.time;
    }
    #endregion

    #region Unity Methods
    /// <summary>
    /// Used for most calculations in the wall's transitioning state
    /// </summary>
    private void Update() {
        if (m_state == WallState.FullyLowered)
            return;

        // A paused timer still lets the wall move while the flush surface is active.
        if (m_paused_timer && !m_is_flush_surface_active)
            return;

        float normalized_delta_time;
        Vector3 scaled_direction;

        // With wall time left the wall uses its full travel. Otherwise, during flush activity, it
        // uses the shorter flush travel and time.
        if (m_remaining_time > 0)
        {
            normalized_delta_time = Time.deltaTime / m_coin_wall_transition_time;
            scaled_direction = m_scaled_direction;
        }
        else if (m_is_flush_surface_active || m_is_flush_surface_lowering)
        {
            normalized_delta_time = Time.deltaTime / m_flush_surface_transition_time;
            scaled_direction = m_flush_surface_scaled_direction;
        }
        else
        {
            normalized_delta_time = Time.deltaTime / m_coin_wall_transition_time;
            scaled_direction = m_scaled_direction;
        }

        switch (m_state) {
        case WallState.Rising:
            // if the flush surface is active, don't decrease the remaining time
            if (!m_is_flush_surface_active)
                m_remaining_time -= Time.time - m_last_frame_time;

            m_normalized_time = Mathf.Clamp01(m_normalized_time + normalized_delta_time);

            // The value is clamped, so it reaches exactly 1. Approximately is what switches the
            // state.
            if (Mathf.Approximately(m_normalized_time, 1))
            {
                m_state = WallState.FullyRisen;
            }

            m_cached_transform.localPosition = m_starting_position + (scaled_direction * m_normalized_time);

            m_is_flush_surface_lowering = false;
            break;
        case WallState.Lowering:
            m_normalized_time = Mathf.Clamp01(m_normalized_time - normalized_delta_time);

            // Reaching zero restores the rest position and hides the object, which stops Update
            // until the next raise.
            if (Mathf.Approximately(m_normalized_time, 0)) {
                m_state = WallState.FullyLowered;

                m_cached_transform.localPosition = m_starting_position;

                if (m_flush_surface_collection_collider != null)
                {
                    m_flush_surface_collection_collider.SetActive(false);
                    MSingletonMonoBehaviour<ItemStorage>.Instance.wake_all_items();
                }

                gameObject.SetActive(false);
            }else
            {
                m_cached_transform.localPosition = m_starting_position + (scaled_direction * m_normalized_time);
            }
            break;
        case WallState.FullyRisen:
            // if the flush surface is active, don't decrease the remaining time
            if (!m_is_flush_surface_active)
            {
                m_remaining_time -= Time.time - m_last_frame_time;
                // The lowering sound is skipped when the flush surface is also lowering.
                if (m_remaining_time <= 0) { lower(m_is_flush_surface_lowering); }
            }
            break;
        case WallState.FullyLowered:
            m_is_flush_surface_lowering = false;
            break;

        }

        // This is recorded every frame, including on the early-return paths above, so the next
        // countdown covers only one frame.
        m_last_frame_time = Time.time;
    }
    #endregion
}
