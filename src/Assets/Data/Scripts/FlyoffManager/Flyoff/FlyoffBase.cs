/*
 * Adds flyoff-level notifications to a choreography: static show and dismiss events report every
 * instance to listeners such as a manager, while a per-instance dismiss event serves single
 * callers. A finished run deactivates the object before raising them.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class FlyoffBase : Choreography
{
  #region Local variables

  [SerializeField]
  FlyoffDepth m_depth;

  #endregion

  #region Interface

  public static event Action<FlyoffBase> s_on_show_event;
  public static event Action<FlyoffBase> s_on_dismiss_event;

  public event Action on_dismiss_event;

  public ResourceID ResourceID { get; set; }
  public FlyoffDepth Depth { get { return m_depth; } }

  public virtual float Duration { get { return calculate_duration(new Options()); } }

  #endregion

  #region Callbacks

  public override void play(Options options)
  {
    base.play(options);
  }

  #endregion

  #region Logic

  protected override void on_show()
  {
    base.on_show();
    if (s_on_show_event != null)
    {
      s_on_show_event(this);
    }
  }
  protected override bool on_finished()
  {
    // False means sub-choreographies still play, so no dismiss is raised yet.
    if (base.on_finished() == false)
      return false;

    gameObject.SetActive(false);

    if (on_dismiss_event != null)
    {
      on_dismiss_event();
    }
    if (s_on_dismiss_event != null)
    {
      s_on_dismiss_event(this);
    }

    return true;
  }

  /// <summary>
  /// Drops per-instance dismiss subscribers before a pooled object is replayed.
  /// </summary>
  public void clear_listeners()
  {
    on_dismiss_event = null;
  }

  #endregion
}
