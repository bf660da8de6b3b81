/*
 * Spawns, pools and tracks flyoff objects keyed by ResourceID. show_flyoff takes an instance from
 * the pool or creates one through ResourceManager, parents it to the panel for its depth, records
 * it as active and plays it. When it finishes, the static dismiss event brings it to
 * on_flyoff_dimsiss_listener, which moves it from the active list to the pool.
 * show_resource_flyoffs sends staggered flights toward a player resource widget, pauses the widget
 * until the first lands and then animates a shared text label; durations are cached per ResourceID
 * from the first instance.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening; 

public class FlyoffManager : Module<FlyoffManager>
{
  #region Local Variables

  [SerializeField]
  Transform m_panel_transform_popups;
  [SerializeField]
  Transform m_panel_transform_screens;

  /// <summary>
  /// Seconds added between consecutive spawns of one batch.
  /// </summary>
  [SerializeField]
  float m_spawn_delay;
  /// <summary>
  /// Upper bound on flyoffs spawned for a single amount.
  /// </summary>
  [SerializeField]
  int m_count_max;
  /// <summary>
  /// Cap on active flyoffs used when sizing a resource batch.
  /// </summary>
  [SerializeField]
  int m_total_resource_max;
  /// <summary>
  /// Once this many are active, show_flyoff replays an active flyoff of the same resource instead
  /// of adding one.
  /// </summary>
  [SerializeField]
  int m_global_max;

  [SerializeField]
  UILabel flyoffText;

  [SerializeField]
  WidgetPlayerResource m_widget_premium_currency;
  [SerializeField]
  WidgetPlayerResource m_widget_primary_currency;

  /// <summary>
  /// Tiny non-zero scale used to hide a depth panel.
  /// </summary>
  public readonly static Vector3 HIDDEN_SCALE = new Vector3(0.0001f, 0.0001f, 0.0001f);

  #region ResourceIDs

  [Header("Flyoff")]
  [SerializeField]
  ResourceID flyOffPremiumCurrency;
  [SerializeField]
  ResourceID flyOffPrimaryCurrency;
  [SerializeField]
  ResourceID flyOffWheelToken;
  [SerializeField]
  ResourceID flyOffGiantCoin;
  [SerializeField]
  ResourceID flyOffDashPoint;
  [SerializeField]
  ResourceID flyOffCoinWall;
  [SerializeField]
  ResourceID flyOffCoinShower;
  [SerializeField]
  ResourceID flyOffXP;

  #endregion

  /// <summary>
  /// Count of registered active flyoffs across all resources; raised in show_flyoff and lowered on
  /// dismiss.
  /// </summary>
  int m_num_active_flyoffs;

  Dictionary<FlyoffDepth, Transform> m_panel_transforms = new Dictionary<FlyoffDepth, Transform>();
  Dictionary<ResourceID, List<FlyoffBase>> m_active_flyoffs = new Dictionary<ResourceID, List<FlyoffBase>>();
  Dictionary<ResourceID, List<FlyoffBase>> m_flyoff_pool = new Dictionary<ResourceID, List<FlyoffBase>>();
  /// <summary>
  /// Duration of one flyoff per ResourceID, read from the first instance created.
  /// </summary>
  Dictionary<ResourceID, float> m_durations = new Dictionary<ResourceID, float>();

  /// <summary>
  /// Named transforms registered through add_flyoff_transform.
  /// </summary>
  Dictionary<string, Transform> m_flyoff_transforms = new Dictionary<string, Transform>();
  #endregion

  #region Interface

  public ResourceID FlyOffXP
  {
    get { return flyOffXP; }
  }

  public ResourceID FlyOffPrimaryCurrency
  {
    get { return flyOffPrimaryCurrency; }
  }

  public int GlobalMax { get { return m_global_max; } }
  public float SpawnDelay { get { return m_spawn_delay; } }
  #endregion

  #region Logic

  protected override bool Awake()
  {
    // Only these two depths are mapped; any other FlyoffDepth fails the dictionary lookups used
    // below.
    m_panel_transforms[FlyoffDepth.Popups] = m_panel_transform_popups;
    m_panel_transforms[FlyoffDepth.Screens] = m_panel_transform_screens;

    // Zero scale keeps the shared text label hidden until a text animation grows it.
    flyoffText.transform.localScale = Vector3.zero;

    if (flyoffText.transform.parent != null)
    {
      flyoffTextPanel = flyoffText.transform.parent.GetComponent<UIPanel>();
    }
    return base.Awake();
  }

  protected override void AttemptToInitialize()
  {
    base.AttemptToInitialize();

    // Every FlyoffBase dismiss reaches this listener; it filters out flyoffs parented elsewhere.
    FlyoffBase.s_on_dismiss_event += on_flyoff_dimsiss_listener;
  }

  public void add_flyoff_transform(string identifier, Transform transform)
  {
    // Null or empty names are ignored; an existing name is overwritten.
    if (string.IsNullOrEmpty(identifier))
    {
      return;
    }

    m_flyoff_transforms[identifier] = transform;
  }

  public void remove_flyoff_transform(string identifier)
  {
    m_flyoff_transforms.Remove(identifier);
  }

  public Transform get_flyoff_transform(string identifier)
  {
    Transform transform;
    // Unknown names return null.
    m_flyoff_transforms.TryGetValue(identifier, out transform);
    return transform;
  }


  public Transform get_flyoff_transform<T>(T enum_identifier)
    where T : struct
  {
    if (!typeof(T).IsEnum)
    {
      return null;
    }
    // Key is the type's full name with '+' nesting turned into '.', then the value name: value B
    // of enum Outer.Kind in namespace N gives "N.Outer.Kind.B".
    string enumName = (typeof(T).ToString()).Replace("+", ".") + '.' + Enum.GetName(typeof(T), enum_identifier);
    return get_flyoff_transform(enumName);
  }

  public void toggle_depth(FlyoffDepth depth, bool visible)
  {
    m_panel_transforms[depth].localScale = visible ? Vector3.one : HIDDEN_SCALE;
  }

  public void toggle_all_depths(bool visible)
  {
    toggle_depth(FlyoffDepth.Popups, visible);
    toggle_depth(FlyoffDepth.Screens, visible);
  }  

  public bool is_active(ResourceID resource_id)
  {
    List<FlyoffBase> active_flyoffs = null;
    // True only when a list exists for the resource and is non-empty.
    return m_active_flyoffs.TryGetValue(resource_id, out active_flyoffs) && active_flyoffs.Count > 0;
  }

  public bool is_any_active(List<ResourceID> exclusions = null)
  {
    foreach (KeyValuePair<ResourceID, List<FlyoffBase>> active_flyoff in m_active_flyoffs)
    {
      // Resources in exclusions are skipped; a null list checks all of them.
      if (exclusions == null || exclusions.Contains(active_flyoff.Key) == false)
      {
        if (active_flyoff.Value.Count > 0)
        {
          return true;
        }
      }
    }

    return false;
  }

  /// <summary>
  /// Shows the flyoffs.
  /// </summary>
  /// <returns>The duration of the resource flyoff, including spawn delay</returns>
  /// <param name="resource_id">Resource identifier.</param>
  /// <param name="options_template">Options template.</param>
  /// <param name="flyoff_count">Flyoff count.</param>
  /// <param name="delay">Delay.</param>
  public float show_flyoffs(ResourceID resource_id, Choreography.Options options_template, int flyoff_count, float delay = 0, float? spawn_delay = null)
  {
    for (int i = 0; i < flyoff_count; ++i)
    {
      // Options is a struct, so each flyoff gets its own copy with its own ShowDelay.
      Choreography.Options options = options_template;
      options.ShowDelay = delay;
      show_flyoff(resource_id, options);

      // Delays grow per flyoff: start 0.2 with step 0.1 gives 0.2, 0.3 and 0.4 for three flyoffs.
      delay += spawn_delay ?? m_spawn_delay;
    }

    // The cached per-resource duration plus m_spawn_delay per flyoff.
    return get_flyoff_duration(resource_id, flyoff_count);
  }

  public FlyoffBase show_flyoff(ResourceID resource_id, Choreography.Options options)
  {
    FlyoffBase flyoff = null;
    List<FlyoffBase> flyoffs = null;
    bool register_active = true;

    // At the global cap the first active flyoff of this resource is deactivated and replayed; it
    // is already counted, so it is not added again.
    if (m_num_active_flyoffs >= m_global_max && m_active_flyoffs.TryGetValue(resource_id, out flyoffs))
    {
      register_active = false;

      flyoff = flyoffs.first();
      NGUITools.SetActive(flyoff.gameObject, false);
    }
    else if (m_flyoff_pool.TryGetValue(resource_id, out flyoffs))
    {
      // Otherwise reuse a pooled instance if this resource has a pool.
      flyoff = flyoffs.pop();
    }

    // Neither branch gave an instance, so one is created and its duration cached.
    if (flyoff == null)
    {
      flyoff = ResourceManager.Instance.create(resource_id).GetComponent<FlyoffBase>();

      GameHelperCD.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth]);

      flyoff.ResourceID = resource_id;
      m_durations[resource_id] = flyoff.Duration;
    }

    if (register_active)
    {
      if (m_active_flyoffs.TryGetValue(resource_id, out flyoffs) == false)
      {
        flyoffs = new List<FlyoffBase>(20);
        m_active_flyoffs[resource_id] = flyoffs;
      }

      flyoffs.Add(flyoff);
      ++m_num_active_flyoffs;
    }


    // Per-instance dismiss listeners from an earlier use are dropped before replay.
    flyoff.clear_listeners();
    flyoff.play(options);

    return flyoff;
  }

  public float ShowResourceFlyOffs(PlayerResourceType playerResourceType, int amount, WidgetPlayerResource widget, float delay = 0, object start = default(object), bool show_text = true, bool is_premium_currency = false, bool justLinear = true)
  {
    ResourceID playerResource = null;
    // Types without a mapping leave playerResource null and pass it on unchanged.
    switch(playerResourceType)
    {
      case PlayerResourceType.Invalid:
        break;
      case PlayerResourceType.DashPoint:
        playerResource = flyOffDashPoint;
        break;
      case PlayerResourceType.PrimaryCurrency:
        playerResource = flyOffPrimaryCurrency;
        break;
      case PlayerResourceType.PremiumCurrency:
        playerResource = flyOffPremiumCurrency;
        break;
      case PlayerResourceType.XP:
        playerResource = flyOffXP;
        break;
      case PlayerResourceType.RaiseWallCount:
        playerResource = flyOffCoinWall;
        break;
      case PlayerResourceType.CoinShowerCount:
        playerResource = flyOffCoinShower;
        break;
      case PlayerResourceType.DropGiantCount:
        playerResource = flyOffGiantCoin;
        break;
      case PlayerResourceType.SpinWheelSpins:
        playerResource = flyOffWheelToken;
        break;
      case PlayerResourceType.VIPPoints:
        break;
      case PlayerResourceType.UpgradePoint:
        break;
      case PlayerResourceType.SpinWheelPrizes:
        break;
      case PlayerResourceType.QuestTokens:
        break;
      case PlayerResourceType.SeasonalPoints:
        break;
      case PlayerResourceType.ScratchOffTokens:
        break;
      case PlayerResourceType.CraftingItemSpecialEvent:
        break;
      default:
        break;
    }

    return show_resource_flyoffs(playerResource, amount, widget, delay, start, show_text, is_premium_currency, justLinear);
  }

  public float show_resource_flyoffs(ResourceID resource_id, int amount, WidgetPlayerResource widget, float delay = 0, object start = default(object), bool show_text = true, bool is_premium_currency = false, bool justLinear = true)
  {
    // -1 signals no widget and nothing spawned.
    if (widget == null)
    {
      return -1;
    }

    // Pauses the widget when no flyoffs of this resource are in flight yet; the first arrival
    // below unpauses it.
    if (!is_active(resource_id) && widget.IsPaused == false)
    {
      widget.pause();
    }

    // At least one, capped by m_count_max and by room under m_total_resource_max: amount 30, cap
    // 10, total 15 with 12 active gives min(10, 3) = 3; with 15 or more active it still gives 1.
    int flyoff_count = Mathf.Max(1, Mathf.Min(get_flyoff_count(amount), m_total_resource_max - m_num_active_flyoffs));

    // Cached one-flyoff duration plus m_spawn_delay per flyoff, without the delay argument.
    float duration = get_flyoff_duration(resource_id, flyoff_count);

    if (show_text)
    {
      // The text appears at the batch's expected end: starting delay plus batch duration.
      float showTextDelay = duration + delay;

      // Non-negative amounts get a plus sign, so 0 shows "+0" and -5 shows "-5".
      string textToShow = (amount >= 0) ? "+" + amount.ToString() : amount.ToString();

      StartCoroutine(ShowFlyoffText(showTextDelay, widget, textToShow));
    }

    for (int i = 0; i < flyoff_count; ++i)
    {
      Choreography.Options options = new Choreography.Options();
      options.ShowDelay = delay;
      options.BezierOptions.Start = start;
      options.BezierOptions.End = widget.FlyoffDestination;
      options.BezierOptions.justLinear = justLinear;

      // The first arrival resumes the widget and starts its impact, the last stops it; with one
      // flyoff both listeners sit on the same path.
      if (i == 0)
      {
        options.BezierOptions.OnFinishedEvent += () =>
        {
          widget.unpause();
          widget.StartImpact();
        };
      }
      if (i == flyoff_count - 1)
      {
        options.BezierOptions.OnFinishedEvent += () =>
        {
          widget.StopImpact();
        };
      }

      show_flyoff(resource_id, options);

      // Each later flyoff starts one m_spawn_delay after the previous.
      delay += m_spawn_delay;
    }
    // The returned duration does not include the starting delay.
    return duration;
  }

  public float show_main_screen_premium_flyoff(int amount, Vector3 start_pos)
  {
    return show_resource_flyoffs(flyOffPremiumCurrency, amount, m_widget_premium_currency, start:start_pos, is_premium_currency:true);
  }
  
  public float show_main_screen_primary_flyoff(int amount, Vector3 start_pos)
  {
    return show_resource_flyoffs(flyOffPrimaryCurrency, amount, m_widget_primary_currency, start: start_pos);
  }

  public float get_flyoff_duration(ResourceID resource_id, int amount = 1)
  {
    // An unseen resource is created once to measure it, then parked in the pool.
    if (!m_durations.ContainsKey(resource_id))
    {
      register_flyoff(resource_id);
    }

    float duration;
    if (!m_durations.TryGetValue(resource_id, out duration))
    {
      return -1;
    }

    // For example duration 1.2, amount 50, m_count_max 10 and m_spawn_delay 0.05 give 1.2 + 10 *
    // 0.05 = 1.7.
    return duration + (get_flyoff_count(amount) * m_spawn_delay);
  }

  #endregion

  #region Helpers

  int get_flyoff_count(int amount)
  {
    return Mathf.Min(amount, m_count_max);
  }

  void register_flyoff(ResourceID resource_id)
  {
    FlyoffBase flyoff = ResourceManager.Instance.create(resource_id).GetComponent<FlyoffBase>();

    GameHelperCD.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth]);

    flyoff.ResourceID = resource_id;
    m_durations[resource_id] = flyoff.Duration;

    NGUITools.SetActive(flyoff.gameObject, false);

    // Routes the new inactive instance through the dismiss path so it ends up in the pool.
    on_flyoff_dimsiss_listener(flyoff);
  }

  void on_flyoff_dimsiss_listener(FlyoffBase flyoff)
  {
    //ignore flyoffs which are not a part of this manager
    if (flyoff.transform.parent != m_panel_transforms[flyoff.Depth])
    {
      return;
    }

    List<FlyoffBase> flyoffs = null;
    if (m_active_flyoffs.TryGetValue(flyoff.ResourceID, out flyoffs))
    {
      if (flyoffs.Contains(flyoff))
      {
        flyoffs.Remove(flyoff);
      }
      --m_num_active_flyoffs;
    }

    // Every dismissed flyoff that passes the parent check is added to its resource's pool.
    if (m_flyoff_pool.TryGetValue(flyoff.ResourceID, out flyoffs) == false)
    {
      flyoffs = new List<FlyoffBase>(20);
      m_flyoff_pool[flyoff.ResourceID] = flyoffs;
    }

    flyoffs.Add(flyoff);
  }

  /// <summary>
  /// Creates count inactive instances straight into the pool without counting them as active.
  /// </summary>
  void preload_flyoff(ResourceID resource_id, int count)
  {
    List<FlyoffBase> flyoffs = null;
    if (m_flyoff_pool.TryGetValue(resource_id, out flyoffs) == false)
    {
      flyoffs = new List<FlyoffBase>(20);
      m_flyoff_pool[resource_id] = flyoffs;
    }

    for (int i = 0; i < count; ++i)
    {
      FlyoffBase flyoff = ResourceManager.Instance.create(resource_id).GetComponent<FlyoffBase>();

      GameHelperCD.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth]);

      flyoff.ResourceID = resource_id;
      m_durations[resource_id] = flyoff.Duration;

      NGUITools.SetActive(flyoff.gameObject, false);

      flyoffs.Add(flyoff);
    }
  }

  /// <summary>
  /// Waits, then animates the single shared label at the widget's text origin; every call drives
  /// the same label.
  /// </summary>
  System.Collections.IEnumerator ShowFlyoffText(float delay, WidgetPlayerResource widget, string text)
  {
    yield return new WaitForSeconds(delay);

    flyoffText.alpha = 1;
    flyoffText.transform.localScale = Vector3.zero;

    flyoffText.transform.position = widget.FlyoffTextOrigin.position;

    flyoffText.text = text; 

    // Grows the label from zero to full size over 0.3 s, then moves it to the height of the
    // widget's destination with a joined fade to transparent.
    Sequence s = DOTween.Sequence();
    s.Append(flyoffText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
    s.Append(flyoffText.transform.DOMoveY(widget.FlyoffDestination.transform.position.y, 0.3f).SetDelay(0.3f).SetEase(Ease.OutBack));
    s.Join(DOTween.To(() => flyoffText.alpha, x => flyoffText.alpha = x, 0, 0.1f).SetDelay(.05f));
  }

  /// <summary>
  /// Same animation without the wait; also sets the label's parent panel depth when Awake found
  /// one, 31 by default.
  /// </summary>
  public void ShowText(WidgetPlayerResource widget, string text, int depth = 31)
  {
    if (flyoffTextPanel != null)
    {
      flyoffTextPanel.depth = depth;
    }

    flyoffText.alpha = 1;
    flyoffText.transform.localScale = Vector3.zero;

    flyoffText.transform.position = widget.FlyoffTextOrigin.position;

    flyoffText.text = text;

    Sequence s = DOTween.Sequence();
    s.Append(flyoffText.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack));
    s.Append(flyoffText.transform.DOMoveY(widget.FlyoffDestination.transform.position.y, 0.3f).SetDelay(0.3f).SetEase(Ease.OutBack));
    s.Join(DOTween.To(() => flyoffText.alpha, x => flyoffText.alpha = x, 0, 0.1f).SetDelay(.05f));
  }

  /// <summary>
  /// Parent panel of flyoffText, found in Awake; null when the label has no parent or the parent
  /// has no UIPanel.
  /// </summary>
  private UIPanel flyoffTextPanel;
  #endregion
}
