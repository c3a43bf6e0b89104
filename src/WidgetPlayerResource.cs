/*
 * Shows one player resource amount and animates the label from the displayed value toward each new
 * amount. While a change is counting, an impact tween and particles run. A per-type change event
 * feeds update_display, which either sets the value at once or hands the target to
 * change_display_coroutine, where concurrent changes just retarget the running loop. Pause
 * requests freeze the counting, and the widget can be moved to a foreground panel and back.
 */
using System.Collections;
using UnityEngine;

public class WidgetPlayerResource : MonoBehaviour
{
  /// <summary>
  /// Limit for the fractional counter before it is folded into the integer base.
  /// </summary>
  private const float FLOAT_CLAMP = 100000f;

  [SerializeField] private PlayerResourceType m_resource_type;
  [SerializeField] private GameObject m_display_max;
  [SerializeField] private UIPanel m_panel_foreground;
  [SerializeField] private Transform m_flyoff_destination;
  [SerializeField] private Transform m_flyoff_text_origin;
  [SerializeField] private UITweener m_impact_tween;
  [SerializeField] private ParticleSystem[] m_impact_particles;
  [SerializeField] private UILabel m_label;
  /// <summary>
  /// Fraction of the remaining gap covered each fixed step.
  /// </summary>
  [SerializeField] private float m_frame_delta;
  [SerializeField] private float m_min_particle_time;
  [SerializeField] private float m_min_impact_time;

  private UIWidget[] m_widgets;
  private Transform m_transform;
  private Transform m_parent;
  private float m_remaining_particle_time;
  private float m_remaining_impact_time;
  private float m_display_value_counter;
  private int m_display_value_base;
  private int m_display_value_target;
  /// <summary>
  /// Count of outstanding pause requests. unpause never drops it below zero.
  /// </summary>
  private int m_pause_requests = 0;
  private bool m_display_updating = false;
  
  public bool Paused
  {
    get { return m_pause_requests > 0; }
  }

  public PlayerResourceType ResourceType
  {
    get { return m_resource_type; }
  }

  public Transform FlyoffDestination
  {
    get { return m_flyoff_destination; }
  }

  public Transform FlyoffTextOrigin
  {
    get { return m_flyoff_text_origin; }
  }

  public int DisplayValue
  {
    get
    {
      // The shown value is the integer base plus the rounded fractional counter. The setter also
      // ends any running count.
      return m_display_value_base + Mathf.RoundToInt(m_display_value_counter);
    }
    private set
    {
      m_display_value_base = value;
      m_display_value_counter = 0f;
      m_display_updating = false;
    }
  }

  public bool IsDisplayUpdating
  {
    get { return m_display_updating; }
  }
  
  public void pause(float pull_delay = -1f)
  {
    // A positive pull_delay also schedules pull_to_foreground after that delay.
    m_pause_requests = Mathf.Max(0, m_pause_requests + 1);

    // PULL TO PARENT PANEL IF REQUESTED
    if (pull_delay > 0f)
      GameHelper.wait_to_call(this, pull_to_foreground, pull_delay);
  }

  public void unpause()
  {
    m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
  }
  
  public void pull_to_foreground()
  {
    // The widget is reparented and relayered to the foreground panel, and each child widget is
    // told its parent changed so NGUI re-resolves its panel.
    if (m_panel_foreground == null || m_transform.parent == m_panel_foreground.transform)
      return;
    m_transform.parent = m_panel_foreground.transform;
    NGUITools.SetLayer(gameObject, m_panel_foreground.gameObject.layer);
    foreach (UIWidget widget in m_widgets)
      widget.ParentHasChanged();
  }

  public void restore_parent()
  {
    // Returns the widget to the parent cached in Awake.
    if (m_transform.parent == m_parent)
      return;
    m_transform.parent = m_parent;
    NGUITools.SetLayer(gameObject, m_parent.gameObject.layer);
    foreach (UIWidget widget in m_widgets)
      widget.ParentHasChanged();
  }

  public void refresh()
  {
    update_display(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type), true);
  }

  #region virtual
  /// <summary>
  /// While counting, the label shows the animated value. Particles start only on the first frame of
  /// an update, while the particle timer still equals its starting value before the decrement
  /// below, and only when counting upward. When idle, the label shows the stored amount and the max
  /// marker.
  /// </summary>
  protected virtual void set_widgets()
  {
    // WIDGETS FILLED OR DESTROYED
    if (m_display_updating)
    {
      // RESOURCE
      m_label.text = DisplayValue.ToString("N0");

      // IMPACT TWEEN
      if (m_impact_tween != null)
        m_impact_tween.enabled = MonoBehaviourSingleton<FlyoffManager>.Instance.is_any_active(m_resource_type);
      
      // PARTICLES TURN ON
      if (m_remaining_particle_time == m_min_particle_time &&
          m_display_value_target > DisplayValue &&
          m_impact_particles.Length > 0 &&
          !m_impact_particles[0].gameObject.activeSelf)
        NGUITools.SetActive(m_impact_particles, true);

      // UPDATE TIMERS
      m_remaining_particle_time -= Time.deltaTime;
      m_remaining_impact_time -= Time.deltaTime;
    }
    // WIDGETS NOT FILLED OR DESTROYED
    else
    {
      // RESOURCE
      m_label.text = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type).ToString("N0");
      NGUITools.SetActive(m_display_max, MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_amount_maxed(m_resource_type));
    }
  }

  /// <summary>
  /// Unity stops a component's coroutines when its object is deactivated, so leftover effects are
  /// cleared and the value is resynced at once.
  /// </summary>
  protected virtual void OnEnable()
  {
    // TURN OFF THE EXTRAS [MIGHT BE IN MIDDLE OF ANIMATING DESTROY]
    NGUITools.SetActive(m_impact_particles, false);
    if (m_impact_tween != null)
    {
      m_impact_tween.ResetToBeginning();
      m_impact_tween.enabled = false;
    }

    // REFRESH
    update_display(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type), true);
  }

  protected virtual void Awake()
  {
    // INITIALIZE
    m_transform = transform;
    m_parent = m_transform.parent;
    m_widgets = GetComponentsInChildren<UIWidget>(true);

    // LISTENERS
    switch (m_resource_type)
    {
      // Only the event for this widget's resource type is subscribed. Types not listed receive no
      // change events.
      case PlayerResourceType.CurrencyPremium: PlayerResource.on_currency_premium_changed_event += on_player_resource_changed_listener; break;
      case PlayerResourceType.LevelBalls:      PlayerResource.on_level_balls_changed_event += on_player_resource_changed_listener; break;  
      case PlayerResourceType.LevelScore:      PlayerResource.on_level_score_changed_event += on_player_resource_changed_listener; break;
      case PlayerResourceType.Lives:           PlayerResource.on_lives_changed_event += on_player_resource_changed_listener; break;
    }
    SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
    BoACloudSaveManager.on_load_complete_event += on_cloud_load_complete_listener;
  }

  protected virtual void OnDestroy()
  {
    switch (m_resource_type)
    {
      case PlayerResourceType.CurrencyPremium: PlayerResource.on_currency_premium_changed_event -= on_player_resource_changed_listener; break;
      case PlayerResourceType.LevelBalls:      PlayerResource.on_level_balls_changed_event -= on_player_resource_changed_listener; break;
      case PlayerResourceType.LevelScore:      PlayerResource.on_level_score_changed_event -= on_player_resource_changed_listener; break;
      case PlayerResourceType.Lives:           PlayerResource.on_lives_changed_event -= on_player_resource_changed_listener; break;
    }
    SaveSystem.on_load_game_state_finished_event -= on_load_game_state_finished_listener;
    BoACloudSaveManager.on_load_complete_event -= on_cloud_load_complete_listener;
  }
  #endregion

  #region private
  private void update_display(int new_value, bool immediate)
  {
    // The immediate path skips animation, and it also ends any count in progress, because the
    // DisplayValue setter resets m_display_updating.
    if (immediate)
    {
      DisplayValue = new_value;
      set_widgets();
    }
    else
      StartCoroutine(change_display_coroutine(new_value));
  }

  private IEnumerator change_display_coroutine(int new_value)
  {
    // The target is always updated, so a second change while one is counting only retargets it.
    m_display_value_target = new_value;

    // IF THERE IS AN EXISTING COROUTINE, MERELY DELEGATE TARGET AND LEAVE
    if (m_display_updating)
      yield break;
    m_display_updating = true;
    m_remaining_impact_time = m_min_impact_time;
    m_remaining_particle_time = m_min_particle_time;

    while (m_display_updating)
    {
      yield return new WaitForFixedUpdate();

      if (Paused)
        continue;

      // Once the rounded value reaches the target, the setter clears m_display_updating and the
      // loop exits.
      if (DisplayValue == m_display_value_target)
        DisplayValue = m_display_value_target;
      else
      {
        int delta = m_display_value_target - DisplayValue;
        // Steps a fraction of the gap, capped at the gap. For example, with base 100, target 200
        // and m_frame_delta 0.1, the counter gains 10 (shown 110) and then 9 (shown 119),
        // converging toward the target.
        m_display_value_counter += Mathf.Sign(delta) * Mathf.Min(m_frame_delta * Mathf.Abs(delta), Mathf.Abs(delta));
        if (m_display_value_counter > FLOAT_CLAMP)
        {
          // Folds the counter into the base, which resets it to zero, then re-arms the loop that
          // the setter had stopped.
          DisplayValue = DisplayValue;
          m_display_updating = true;
        }
      }
      set_widgets();
    }

    // ADJUST DISPLAY VALUES AS TIME PASSES AND UPDATING STOPPED
    do 
    { 
      // After counting ends, the particle and impact timers keep running down until both expire,
      // and each effect turns off when its own timer does.
      m_remaining_particle_time -= Time.deltaTime;
      if (m_remaining_particle_time <= 0f)
        NGUITools.SetActive(m_impact_particles, false);
      m_remaining_impact_time -= Time.deltaTime;
      if (m_remaining_impact_time <= 0f && m_impact_tween != null && m_impact_tween.enabled)
      {
        // TURNS OFF SCALE ANIMATION AND RESETS SCALE
        m_impact_tween.ResetToBeginning();
        m_impact_tween.enabled = false;
      }
      yield return new WaitForFixedUpdate();
    } while (m_remaining_particle_time > 0f || m_remaining_impact_time > 0f);
  }
  #endregion

  #region listeners
  private void on_player_resource_changed_listener(int amount, int delta, PlayerResourceSource source)
  {
    // Inactive widgets skip updates, and OnEnable resyncs them later. Ball bonus and increment
    // sources, and cloud save resolution, update the value but get no flyoff and no pause. Invalid
    // and AdVideo sources add one pause request when not already paused.
    if (!gameObject.activeInHierarchy)
      return;

    // UPDATE DISPLAY VALUES
    update_display(amount, false);

    // RETURN IF IRRELEVANT TO USER
    if (source >= PlayerResourceSource.BallBonusHasted &&
        source <= PlayerResourceSource.BallIncrement)
      return;
    if (source == PlayerResourceSource.CloudSaveResolution)
      return;

    // FLYOFFS
    if (delta < 0)
    {
      // A loss shows downward text that starts and ends at the text origin.
      Choreography.Options options = new Choreography.Options() { ChoreographyOrigin = m_flyoff_text_origin, Text = StringDefinitions.build_string(m_resource_type, delta, -1) };
      options.BezierOptions.End = m_flyoff_text_origin;
      MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffTextDown>(options);
      // Cuts impact particles, so only a gain shows them.
      NGUITools.SetActive(m_impact_particles, false);
    }

    // PAUSE ANY SPECIAL ACTIONS
    if (!Paused &&
        (source == PlayerResourceSource.Invalid ||
        source == PlayerResourceSource.AdVideo))
      pause();
  }

  #region cloud manager
  private void on_load_game_state_finished_listener(bool success)
  {
    // Any reload resyncs the label immediately, whether it succeeded or not.
    refresh();
  }

  private void on_cloud_load_complete_listener(bool has_index_changed)
  {
    refresh();
  }

  #endregion
  #endregion
}
