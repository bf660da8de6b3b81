/*
 * Shows a countdown timer's remaining time in a label as minutes and seconds. Show stores the
 * timer, writes the text at once and starts a one-second repeating refresh. Update advances that
 * refresh only while visible. Hide stops the ticking but leaves the last text on the label.
 */
using System;
using UnityEngine;

public class TimeWidget : MonoBehaviour
{
  private UILabel m_cached_ui_label;
  private bool m_visible = false;

  private Timer m_text_update_heartbeat_timer = new Timer(null, null);
  private Timer m_timer;

  void Awake()
  {
    m_cached_ui_label = GetComponent<UILabel>();
  }

  void Update()
  {
    if (m_visible)
    {
      m_text_update_heartbeat_timer.update();
    }
  }

  public void Show(Timer timer)
  {
    m_visible = true;
    set_timer(timer);
  }

  public void Hide()
  {
    m_visible = false;
  }

  void set_timer(Timer timer)
  {
    m_timer = timer;
    update_text_field_heartbeat_listener();
    m_text_update_heartbeat_timer.init_repeating_timer(1, update_text_field_heartbeat_listener);
  }

  void update_text_field_heartbeat_listener()
  {
    // Remaining seconds are floored, then formatted. For example, 125.7 becomes 125, which shows
    // as "02:05". Negative time is clamped to zero ticks, so it shows "00:00". Because the format
    // has only minutes and seconds, any whole hours are not shown.
    var time = TimeSpan.FromSeconds(Mathf.FloorToInt(m_timer.get_remaining_time()));
    var dt = new DateTime(time.Ticks < 0 ? 0 : time.Ticks);

    string value = dt.ToString("mm:ss");

    if (m_cached_ui_label != null)
    {
      m_cached_ui_label.text = value;
    }
  }
}
