using UnityEngine;

/// <summary>
/// Class used to keep track of time.
/// Can be configured to count up, plus optionally be one-shot or repeating with altered listener reference.
/// You can optionally point to a Clock, which is used to change how time is progressed in game.
/// Pointing to a clock is important if you intend to alter the time scale in game, for example, you could
/// have a gear make game time move twice as fast.
/// </summary>
public class Timer
{
    /// <summary>
    /// Enum of the types of timers.
    /// </summary>
    public enum Type:byte
    {
        /// <summary>
        /// Goes from zero to positive infinity.
        /// </summary>
        Stopwatch,
        /// <summary>
        /// Goes from zero to a target value then stops.
        /// </summary>
        OneShot,
        /// <summary>
        /// Goes from zero to a target value then resets and counts again.
        /// </summary>
        Repeating,
    }
    
    private     System.Action   expiration_event;                      // holds action method to be called when expired.
    private     System.Action   post_update_event;                     // holds method that's called after every time update.

    private     Clock           m_clock=null;
    private     string          m_save_key; // used to save data to a file. If null, data isn't saved.
    private     float           m_duration;
    
    public      float           TimeCounter{get;private set;}
    public      Type            TimerType{get;private set;}           // holds the type of timer the timer is. Set in constructors.
        //  ------------------ constructor/initializer methods --------------------
    /// <summary>
    /// Default constructor is the same as calling init_stopwatch_timer. See the init_stopwatch method for details.
    /// </summary>
    public Timer(Clock clock=null, string save_key=null)
    {
        // Starts as a stopwatch with no post-update listener, so it counts up with no expiry.
        TimerType = Timer.Type.Stopwatch;
        m_clock = clock;
        m_save_key = save_key;
    }
    
    /// <summary>
    /// Initializes the timer to become a stop watch style timer. The timer's Time starts at
    /// zero and increases until the timer is reset. Use the reset method to reset them.
    /// </summary>
    public void init_stopwatch_timer()
    {
        TimerType = Timer.Type.Stopwatch;
        post_update_event       = null;         // clear the post- update event.
        expiration_event        = null;         // clear the expiration event.
        m_duration              = 0.0f;         // the duration doesn't matter for stopwatch, so zero it out.
        TimeCounter              = 0.0f;         // reset the time so its at zero for the stopwatch.
        // Note: This clears out existing expiration_listener. Use subscribe and unsubscribe.
    }

    /// <summary>
    /// Initializes the timer to become a one-shot timer, one that counts up to the duration once.
    /// Do not set this up with a negative amount. If so it will set the seconds to the minimum value of zero. 
    /// </summary>
    /// <param name="duration_seconds">Duration.Seconds at which the timer will do the specified method.</param>
    /// <param name="expiration_listener">Expiration listener.</param>
    public void init_one_shot_timer(float duration_seconds, System.Action expiration_listener=null)
    {
        // Expiry uses a strict >, so a zero duration fires on the first update that adds positive
        // time.
        if(duration_seconds<=0){duration_seconds=0.0f;}                 // simply set to zero if not positive.
        TimerType = Timer.Type.OneShot;                                 // set the type of timer to one shot.
        // Assigning rather than adding replaces earlier listeners, so calling init again never
        // stacks them.
        post_update_event       = one_shot_countdown_post_update_listener;
        expiration_event        = expiration_listener;
        m_duration              = duration_seconds;
        TimeCounter              = 0.0f;         // start the time variable at zero.
    }
    
    /// <summary>
    /// Initializes the timer as a repeating timer, one that counts up to the interval continuously.
    /// </summary>
    /// <param name="repeat_interval_seconds">Expiring time.</param>
    /// <param name="expiration_listener">Expiration listener.</param>
    public void init_repeating_timer(float repeat_interval_seconds, System.Action expiration_listener=null)
    {
        // With a zero interval, every update with positive delta time fires the expiration.
        if(repeat_interval_seconds<=0){repeat_interval_seconds=0.0f;}   // set to zero if the interval isn't positive.
        TimerType = Timer.Type.Repeating;                               // set the type of timer to repeating.
        post_update_event       = repeating_timer_post_update_listener;
        expiration_event        = expiration_listener;
        m_duration              = repeat_interval_seconds;
        TimeCounter              = 0.0f; // start the time variable at zero.
    }
    
    /// <summary>
    /// Used to set the expiration method to be called when the time expires on a one-shot or repeating timer.
    /// Already setup in the init methods, but you can alter it with this.
    /// </summary>
    /// <param name="expiration_listener">Expiration method to be called.</param>
    public void subscribe_expiration_listener(System.Action expiration_listener){expiration_event = expiration_event+expiration_listener;}
    
    /// <summary>
    /// removes the method that would be called at the timer's expiration time.
    /// </summary>
    /// <param name="expiration_listener">Expiration listener.</param>
    public void unsubscribe_expiration_listener(System.Action expiration_listener){expiration_event = expiration_event-expiration_listener;}
    
        //  ------------------------ save/load timer data from file ---------------------------
    
    /// <summary>
    /// saves data to the player's profile.
    /// </summary>
    public void save()
    {
        if(string.IsNullOrEmpty(m_save_key)==true)  {return; }          // don't do anything if not setup for saved data.
        
        // Only the counter is saved. The type and duration must be restored through an init call.
        SavedDataManager.playerSave.set_float(m_save_key, TimeCounter);
    }
    
    /// <summary>
    /// Loads the data stored in the savedata with the timer's key. If the key isn't found, it checks legacy_save_key for old save data.
    /// </summary>
    /// <param name="legacy_save_key">Legacy save key. This is the old key to get, to bring the old save data over.</param>
    public void load(string legacy_save_key)
    {
        if(string.IsNullOrEmpty(m_save_key)==true)  {return; }          // don't do anything if not setup for saved data.

                // check for the save key first, then the legacy save key.
        if(SavedDataManager.playerSave.has_key(m_save_key, SaveKeyType.Other)==true)
        {
            TimeCounter = SavedDataManager.playerSave.get_float(m_save_key, 0);
        }else if(string.IsNullOrEmpty(legacy_save_key)==false && SavedDataManager.playerSave.has_key(legacy_save_key,SaveKeyType.Other)==true)
        {
            TimeCounter = SavedDataManager.playerSave.get_int(legacy_save_key, 0);
        }
    }
    
        // ---------- update time, using the clock if there is one -------
    
    /// <summary>
    /// Don't worry about this method. It's code is use to update the timers.
    /// </summary>
    public void update()
    {
        if(m_clock!=null)
        {
            // A Clock lets game time run at its own rate. Without one, Time.deltaTime follows
            // Time.timeScale.
            TimeCounter += m_clock.DeltaTime;
        }else
        {
            TimeCounter += Time.deltaTime;
        }
        
        if(post_update_event!=null){post_update_event();}
    }
    
        //---------------- post update methods ------------------------
    private void one_shot_countdown_post_update_listener()
    {
        if(TimeCounter>m_duration)
        {
            // Removes itself before firing, so expiration happens once, and a listener may call
            // reset to re-arm it.
            post_update_event = post_update_event - one_shot_countdown_post_update_listener;
            if(expiration_event!=null){expiration_event();}                   // let any listeners know of the expiration.
        }
    }
    
    private void repeating_timer_post_update_listener()
    {
        if(TimeCounter>m_duration)
        {
            // Overshoot is dropped, e.g. interval 1.0 and counter 1.03 restart at 0. Expiration
            // fires at most once per update, even after several intervals pass.
            TimeCounter = 0.0f;
            if(expiration_event!=null){expiration_event();}                   // let any listeners know of the expiration.
        }
    }

    //----------------------------- other methods ------------------------------------
    
    /// <summary>
    /// Adds time to the time counter. Can be negative for rewinding time.
    /// </summary>
    /// <param name="time_to_add">Time to add.</param>
    public void add_to_time_counter(float time_to_add){TimeCounter = TimeCounter+time_to_add;}
    
    /// <summary>
    /// true if the time is past the specified duration.
    /// </summary>
    public bool is_expired()
    {
        // A counter equal to the duration is not yet expired.
        return TimeCounter>m_duration;
    }
    
    /// <summary>
    /// Returns the remaining seconds before the duration is exceeded. For 1 shot timers. Can be negative in some cases.
    /// </summary>
    public float get_remaining_time()
    {
        // Negative once past the duration, e.g. 5 - 6.2 = -1.2.
        return m_duration-TimeCounter;
    }
    
    /// <summary>
    /// Forces the one shot timer to expire immediately. Does nothing on other timer types.
    /// </summary>
    public void force_expiration_of_one_shot_timer(float new_duration=0)
    {
        // only applies to one shot timers.
        if (TimerType!=Timer.Type.OneShot){return;}
        
        // disable the countdown post update listener.
        post_update_event = post_update_event - one_shot_countdown_post_update_listener;
        
        // perform the expiration method if there is one.
        if(expiration_event!=null){expiration_event();}
    }
    
    /// <summary>
    /// Resets the time counter back to zero. By default it starts back at zero.
    /// If you provide a new duration, the timer will move towards that value.
    /// </summary>
    /// <param name="new_duration">New duration. if 0 or less, the duration is kept.</param>
    public void reset(float new_duration = 0.0f)
    {
        if(new_duration>0.0f)
        {
            // A value of zero or less keeps the current duration.
            m_duration = new_duration;
        }
        TimeCounter = 0.0f;
        if(TimerType==Timer.Type.OneShot)//re-enable the countdown countdown for 1 shot timers. 
        {
            // Assignment re-arms the one-shot countdown without adding a second copy.
            post_update_event       = one_shot_countdown_post_update_listener;
        }
    }
}
