/*
 * Drives simulated taps on the main game page so coins drop without a player. Each frame Update
 * checks the schedule in m_next_drop_time. When a tap is due, the current Mode picks a screen
 * position, and that point gets a Began touch and then an Ended touch, which together form one
 * tap. Random mode taps a random spot inside a screen-fraction box after a random delay.
 * Intelligent mode fires a burst of taps over the listed positions, then waits for the plow event
 * to schedule the next burst.
 */
using UnityEngine;

/// <summary>
/// Used to make the machine coin drop automatically when in game. Used for AI playthrough.
/// </summary>
public class AutoCoinDropper : MonoBehaviour
{
    // Enums ---------------------------------------
	public enum DropMode
	{
		Off,
		Random,
		Intelligent,
	}

	// Member Fields ------------------------------
	[SerializeField] private bool toggle;

	// Random Drop
	[SerializeField] private float m_x_min = 0.232f;
	[SerializeField] private float m_x_max = 0.765f;
	[SerializeField] private float m_y_min = 0.662f;
	[SerializeField] private float m_y_max = 0.830f;
	[SerializeField] private float m_min_delay = 0.100f;
	[SerializeField] private float m_max_delay = 0.500f;

	// Intelligent Drop
	[SerializeField] private float m_intellegent_drop_plow_delay = 0.8f;
	[SerializeField]
	private Vector2[] m_intellegent_drop_touch_positions = new Vector2[]
	{
		new Vector2(0.375f, 0.71f),
		new Vector2(0.500f, 0.71f),
		new Vector2(0.625f, 0.71f),
		new Vector2(0.375f, 0.65f),
		new Vector2(0.500f, 0.65f),
		new Vector2(0.625f, 0.65f),
	};

	// Working State
	private Vector2      m_touch_position     = Vector3.zero;
	private float        m_next_drop_time;
	private DropMode     m_mode               = DropMode.Random;
	private int          m_touch_index;

	// Member Properties --------------------------
	public DropMode Mode
	{
		get
		{
			return this.m_mode;
		}
		set
		{
			if (this.m_mode == value)
			{
				return;
			}

			this.m_mode = value;

			// Any active mode sets the tutorial to ignore player redirects, and switching to Off
			// sets it back to false.
			bool ignore_player_redirects = this.m_mode != DropMode.Off;
			TutorialManager.IgnorePlayerRedirects = ignore_player_redirects;

			if (this.m_mode == DropMode.Intelligent)
			{
				// MaxValue parks the schedule until the plow listener sets a real time. The early
				// return above keeps the listener from being subscribed twice.
				this.m_next_drop_time = float.MaxValue;
				Plow.on_plow_fully_extended_event += this.on_plow_fully_extended_listener;
			}
			else
			{
				// Zero makes the next eligible frame tap at once.
				this.m_next_drop_time = 0.0f;
				Plow.on_plow_fully_extended_event -= this.on_plow_fully_extended_listener;
			}
		}
	}
	
	// Member Functions ---------------------------
    private void Update()
    {
		if (!toggle)
		{
			return;
		}

        if (GUIPage.CurrentPage is MainPage)
		{
			if (Time.time >= this.m_next_drop_time)
			{
				switch (this.Mode)
				{
				case DropMode.Off:
					return;

				case DropMode.Random:
					this.update_random();
					break;

				case DropMode.Intelligent:
					this.update_intelligent();
					break;
				}

				// A Began touch followed by an Ended touch at one point forms a single tap. Off
				// mode returns before this, so it sends none.
				InputManager.simulate_touch(this.m_touch_position, TouchPhase.Began);
				InputManager.simulate_touch(this.m_touch_position, TouchPhase.Ended);
			}
        }
    }

	private void update_random()
	{
		float now = Time.time;
		this.m_next_drop_time = now + Random.Range(this.m_min_delay, this.m_max_delay);
		
		float x = Random.Range(this.m_x_min, this.m_x_max);
		float y = Random.Range(this.m_y_min, this.m_y_max);
		
		// The fractions scale to pixels: an x of 0.5 on a 1080-pixel-wide screen gives 540.
		this.m_touch_position.Set(x * Screen.width, y * Screen.height);
	}

	private void update_intelligent()
	{
		float x = this.m_intellegent_drop_touch_positions[this.m_touch_index].x * Screen.width;
		float y = this.m_intellegent_drop_touch_positions[this.m_touch_index].y * Screen.height;
		this.m_touch_position.Set(x, y);
		
		this.m_touch_index++;
		
		// After the last position the index wraps and the schedule parks at MaxValue. The burst
		// therefore lands one tap per frame, then stops until the plow event.
		if (this.m_touch_index >= this.m_intellegent_drop_touch_positions.Length)
		{
			this.m_touch_index = 0;
			this.m_next_drop_time = float.MaxValue;
		}
		else
		{
			this.m_next_drop_time = 0.0f;
		}
	}

	private void on_plow_fully_extended_listener(Plow plow)
	{
		// During a burst the drop time is finite, so plow events are ignored until the burst ends.
		// After that, one new burst starts after the plow delay (0.8 s by default).
		if (this.m_next_drop_time != float.MaxValue)
		{
			return;
		}

		float now = Time.time;
		this.m_next_drop_time = now + this.m_intellegent_drop_plow_delay;
	}
}
