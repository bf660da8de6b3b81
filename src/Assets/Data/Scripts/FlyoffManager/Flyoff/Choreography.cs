/*
 * Plays a staged UI animation in three phases: after a show delay the target and its show tweens
 * appear, then the target travels a BezierPath alongside the path tweens, then land tweens run
 * before the run reports itself finished. Every play overload funnels into play(Options), which
 * stores the options, resets label, icon, tweens and path, and starts a coroutine. Each phase
 * schedules the next through UIHelper.play_tweens and GameHelperCD.wait_to_call. Nested
 * sub-choreographies start with the show phase, and a parent counts as finished only after they
 * finish too, which it learns through two static events shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Choreography : MonoBehaviour
{
  #region Local Variables

  [SerializeField]
  protected UITweener[] m_tweens_show;
  [SerializeField]
  protected UITweener[] m_tweens_path;
  [SerializeField]
  protected UITweener[] m_tweens_land;

  [SerializeField]
  protected List<Choreography> m_sub_choreography;

  [SerializeField]
  protected BezierPath m_bezier;

  [SerializeField]
  protected UILabel m_label;
  [SerializeField]
  protected WidgetIcon2D m_icon;

  [SerializeField]
  protected Transform m_widget_attach;

  [SerializeField]
  protected float m_show_delay;

  [SerializeField]
  protected bool m_hide_target_after_land;

  [SerializeField]
  protected bool m_screen_space;
  [SerializeField, Range(-179f, 179f)]
  protected float m_random_rotation;
  [SerializeField, Range(0.01f, 10f)]
  protected float m_min_scale = 1f;
  [SerializeField, Range(0.01f, 10f)]
  protected float m_max_scale = 1f;

  protected Transform m_transform;
  /// <summary>
  /// Options for the current run; replaced on every reset and set back to defaults when the run
  /// finishes.
  /// </summary>
  protected Options m_options = new Options();
  /// <summary>
  /// True from play until this object's own land phase ends; Playing also reports the
  /// sub-choreographies.
  /// </summary>
  protected bool m_playing;
  /// <summary>
  /// Static, so every awake instance hears every finish; parents filter by their own sub list in
  /// on_finished_listener.
  /// </summary>
  protected static event Action<Choreography> on_finished_event;
  /// <summary>
  /// Raised from OnDestroy so parents can drop the destroyed object from m_sub_choreography.
  /// </summary>
  protected static event Action<Choreography> on_destroy_event;
  #endregion

  #region Structs

  [System.Serializable]
  public struct Options
  {
    public BezierPath.Options BezierOptions;

    public Transform ChoreographyOrigin;
    public Vector3 ChoreographyOriginOffset;

    public UIAtlas Atlas;

    public ResourceID WidgetID;
    public string SpriteName;
    public string Text;

    public float ShowDelay;
    public bool HideTargetAfterLand;
    public bool ScreenSpace;

    public bool DestroyOnFinish;

    [NonSerialized]
    public Options[] SubOptions; //should a specific sub object want to override
  }
  #endregion

  #region Interface
  /// <summary>
  /// True while this run or any nested sub-choreography is active, checked recursively through the
  /// subs' own Playing.
  /// </summary>
  public bool Playing
  {
    get
    {
      if (m_sub_choreography != null)
      {
        for (int i = 0, icount = m_sub_choreography.Count; i < icount; ++i)
        {
          if (m_sub_choreography[i].Playing)
            return true;
        }
      }
      return m_playing;
    }
  }

  public BezierPath BezierPath
  {
    get { return m_bezier; }
    set { m_bezier = value; }
  }

  public void play()
  {
    play(new Options());
  }
  /// <summary>
  /// Wraps the listener in fresh bezier options, so it runs when the path reaches its end, before
  /// the land tweens.
  /// </summary>
  public virtual void play(Action on_bezier_finished_listener)
  {
    var bezier_options = new BezierPath.Options();
    bezier_options.OnFinishedEvent += on_bezier_finished_listener;

    play(bezier_options);
  }
  public virtual void play(BezierPath.Options bezier_options)
  {
    play(new Options() { BezierOptions = bezier_options });
  }
  /// <summary>
  /// Activates the object before resetting, since Unity cannot start a coroutine on an inactive
  /// GameObject; the show delay counts from here.
  /// </summary>
  public virtual void play(Options options)
  {
    m_playing = true;
    gameObject.SetActive(true);

    reset_to_begining(options);

    StartCoroutine(wait_to_show_coroutine());
  }

  public void reset_to_begining()
  {
    reset_to_begining(new Options());
  }
  public void reset_to_begining(Options options)
  {
    m_options = options;

    //if both screen space are false && the choreography origin exists, make this the local space
    if (!m_options.ScreenSpace && !m_screen_space && m_options.ChoreographyOrigin != null)
    {
      // Projects origin plus offset to screen coordinates with the UI camera and back to world
      // space to place this object.
      var screen_position = UICamera.mainCamera.WorldToScreenPoint(m_options.ChoreographyOrigin.position + m_options.ChoreographyOriginOffset);
      gameObject.transform.position = UICamera.mainCamera.ScreenToWorldPoint(screen_position);
    }

    //label
    if (m_label != null)
    {
      // Null or empty text hides the label through its alpha instead of clearing it.
      if (!string.IsNullOrEmpty(m_options.Text))
      {
        m_label.text = m_options.Text;
        m_label.alpha = 1;
      }
      else
      {
        m_label.alpha = 0;
      }
    }

    //icon
    if (m_icon != null)
    {
      m_icon.change_sprite(m_options.SpriteName, m_options.Atlas);
      m_icon.Sprite.alpha = 1;
    }

    //widget attach
    if (m_widget_attach != null)
    {
      UIHelper.attach_widget(m_options.WidgetID, m_widget_attach);
    }

    // All three tween groups go back to their start before the path resets, so a reused object
    // replays from its first frame.
    if (m_tweens_land != null)
    {
      for (int i = 0, icount = m_tweens_land.Length; i < icount; ++i)
      {
        m_tweens_land[i].ResetToBeginning();
      }
    }
    if (m_tweens_path != null)
    {
      for (int i = 0, icount = m_tweens_path.Length; i < icount; ++i)
      {
        m_tweens_path[i].ResetToBeginning();
      }
    }
    if (m_tweens_show != null)
    {
      for (int i = 0, icount = m_tweens_show.Length; i < icount; ++i)
      {
        m_tweens_show[i].ResetToBeginning();
      }
    }

    m_bezier.reset_to_beginning(m_options.BezierOptions);

    // Either delay source hides the target until on_show reactivates it.
    if (m_options.ShowDelay > 0 || m_show_delay > 0)
    {
      m_bezier.Target.gameObject.SetActive(false);
    }

    if(m_random_rotation != 0f)
    {
      // Rotate adds to the current z angle: a value of 40 picks 0 to 40 degrees, -40 picks -40 to
      // 0.
      m_bezier.Target.transform.Rotate(0, 0, m_random_rotation >= 0f ? UnityEngine.Random.Range(0f, m_random_rotation) : UnityEngine.Random.Range(m_random_rotation, 0f));
    }

    // Random uniform scale applies only when neither bound is left at 1; for example 0.8 and 1.2
    // pick a scale between them on every reset.
    if(m_min_scale != 1f && m_max_scale != 1f)
    {
      m_bezier.Target.transform.localScale = (Vector3.one * UnityEngine.Random.Range(m_min_scale, m_max_scale));
    }
  }

  /// <summary>
  /// Sums the effective show delay from the stored m_options, the show and land tween lengths and
  /// the bezier duration; path tweens are not counted.
  /// </summary>
  public float calculate_duration(Options options)
  {
    float duration = m_options.ShowDelay <= 0 ? m_show_delay : m_options.ShowDelay;
    duration += UIHelper.get_tween_duration(m_tweens_show);
    duration += UIHelper.get_tween_duration(m_tweens_land);

    return duration + m_bezier.Duration;
  }

  #endregion

  #region Logic
  /// <summary>
  /// Called from Awake and undone in OnDestroy, so each instance stays subscribed to the static
  /// events for its whole lifetime.
  /// </summary>
  protected virtual void set_listeners()
  {
    on_finished_event += on_finished_listener;
    on_destroy_event += on_destroy_listener;
  }
  protected virtual void remove_listeners()
  {
    on_finished_event -= on_finished_listener;
    on_destroy_event -= on_destroy_listener;
  }

  protected virtual void on_show()
  {
    if (!m_bezier.Target.gameObject.activeSelf)
    {
      m_bezier.Target.gameObject.SetActive(true);
    }
  }
  /// <summary>
  /// Clears the own flag first; if a sub still plays it returns false and waits to be called again
  /// from on_finished_listener. Otherwise it raises the shared finish event, destroys the object if
  /// asked, and drops the stored options, including any bezier listeners they carry.
  /// </summary>
  protected virtual bool on_finished()
  {
    m_playing = false;
    if (Playing)
    {
      return false;
    }
    else if (on_finished_event != null)
    {
      on_finished_event(this);
    }

    if (m_options.DestroyOnFinish)
    {
      Destroy(gameObject);
    }

    m_options = new Options();

    return true;
  }

  IEnumerator wait_to_show_coroutine()
  {
    // A positive ShowDelay in the options wins; zero or negative falls back to m_show_delay, so 0
    // with a serialized 0.5 waits 0.5 s.
    yield return new WaitForSeconds(m_options.ShowDelay <= 0 ? m_show_delay : m_options.ShowDelay);

    on_show();

    //on show play all sub choreographies
    if (m_sub_choreography != null)
    {
      for (int i = 0; i < m_sub_choreography.Count; ++i)
      {
        // SubOptions pairs with sub-choreographies by index; a missing or short array gives
        // default options to the rest.
        var opts = m_options.SubOptions == null || i >= m_options.SubOptions.Length ? new Options() : m_options.SubOptions[i];
        m_sub_choreography[i].play(opts);
      }
    }
    // The returned tween's delay plus duration sets when the path starts; with no tween the path
    // starts at once.
    var final_tween_show = UIHelper.play_tweens(m_tweens_show, true, true);
    if (final_tween_show != null)
    {
      GameHelperCD.wait_to_call(this, play_path, final_tween_show.delay + final_tween_show.duration);
    }
    else
    {
      play_path();
    }
  }

  void play_path()
  {
    // Added to the stored bezier options next to any listener the caller put there, so the land
    // phase follows the path.
    m_options.BezierOptions.OnFinishedEvent += on_bezier_finished;
    m_bezier.play(m_options.BezierOptions);
    UIHelper.play_tweens(m_tweens_path, true, true);

    if(m_random_rotation != 0f)
    {
      // Passes the rotation added during reset, a zero angle and the path's duration to
      // UIHelper.begin_rotation.
      UIHelper.begin_rotation(m_bezier.Target, m_bezier.Duration, m_bezier.Target.transform.localRotation.eulerAngles, Vector3.zero);
    }
  }
  void on_bezier_finished()
  {
    var final_tween = UIHelper.play_tweens(m_tweens_land, true, true);
    if (final_tween != null)
    {
      GameHelperCD.wait_to_call(this, on_land_finished, final_tween.delay + final_tween.duration);
    }
    else
    {
      // Without land tweens the run ends here, so the hide-after-land setting is not applied on
      // this route.
      on_finished();
    }
  }

  void on_land_finished()
  {
    // Either the serialized flag or the option is enough to hide the target.
    if (m_hide_target_after_land || m_options.HideTargetAfterLand)
    {
      m_bezier.Target.gameObject.SetActive(false);
    }

    on_finished();
  }
  #endregion

  #region Callbacks

  void on_finished_listener(Choreography choreography)
  {
    // Ignored while this object's own phases still run or it is inactive; its own on_finished
    // checks the subs at that point.
    if (m_playing || !gameObject.activeSelf)
      return;

    if (m_sub_choreography != null)
    {
      // Only direct subs count; on_finished re-checks Playing, so the parent completes after its
      // last sub.
      var index = m_sub_choreography.IndexOf(choreography);
      if (index >= 0)
        on_finished();
    }
  }
  void on_destroy_listener(Choreography choreography)
  {
    if (m_sub_choreography != null)
    {
      var index = m_sub_choreography.IndexOf(choreography);
      // Keeps Playing from reading a destroyed sub.
      if (index >= 0)
        m_sub_choreography.RemoveAt(index);
    }
  }
  #endregion

  #region Mono Behavior Functions
  protected virtual void Awake()
  {
    m_transform = transform;
    set_listeners();
  }

  void OnDestroy()
  {
    remove_listeners();
    if (on_destroy_event != null)
      on_destroy_event(this);
  }

  #endregion
}
