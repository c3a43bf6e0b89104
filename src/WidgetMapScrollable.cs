/*
 * Shows one kingdom's map inside a scrollable list and moves the shared map hero along that map's
 * Bezier path to the pip for the player's current progression index. populate swaps in the kingdom
 * definition and returns any previous map to the pool, then refresh finds or creates the matching
 * map and starts refresh_widget_map_coroutine. That coroutine either plays a pending kingdom
 * celebration or paths the hero from the previous Bezier t to the current one. When the path
 * finishes, the next pip is clicked once no popup or tutorial is showing. The static
 * s_pending_celebration is shared by every instance: the progression listener sets it, and the
 * instance showing that kingdom clears it.
 */
using System.Collections;
using UnityEngine;

public class WidgetMapScrollable : WidgetScrollable
{
  /// <summary>
  /// Set by populate. While it is null the widget is hidden and KingdomType reports Invalid.
  /// </summary>
  private KingdomDefinition m_kindom_definition;
  private WidgetMap m_widget_map;
  private Transform m_transform;
  /// <summary>
  /// Bezier t where the hero's next path starts. -1 means unseeded: refresh then copies the current
  /// pip's value into both progress fields, so the hero appears in place instead of travelling from
  /// t = 0. If no pip is found, get_bezier_value returns -1 again and the next refresh retries.
  /// </summary>
  private float m_hero_progress_previous;
  private float m_hero_progress_current;

  public override ISortable Data
  {
    get { return m_kindom_definition; }
  }

  public KingdomType KingdomType
  {
    get
    {
      return m_kindom_definition != null ? m_kindom_definition.KingdomType : KingdomType.Invalid;
    }
  }

  public bool IsMapLoaded
  {
    get
    {
      return m_widget_map != null;
    }
  }

  /// <summary>
  /// A non-KingdomDefinition or null argument hides the whole widget. The old map is pooled and the
  /// progress sentinel is reset, so a reused list cell never keeps another kingdom's map or hero
  /// position. While ScreenMap.IsLoading is true, no refresh is started from here.
  /// </summary>
  public override void populate(object data)
  {
    m_kindom_definition = data as KingdomDefinition;
    if (m_kindom_definition == null)
    {
      NGUITools.SetActive(gameObject, false);
      return;
    }

    // CACHE PARENT TRANSFORM
    if (m_transform == null)
      m_transform = transform;

    // DESTROY OLD MAP
    if (m_widget_map != null)
    {
      NGUITools.SetActive(m_widget_map, false);
      MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(m_widget_map);
    }
    m_widget_map = null;
    m_hero_progress_previous = -1f;

    // MAKE SURE NO OTHER VERSION OF HERO EXISTS
    if (ScreenMap.Hero != null &&
        ScreenMap.Hero.transform.parent == m_transform)
      ScreenMap.Hero.gameObject.SetActive(false);

    // REFRESH
    if (!ScreenMap.IsLoading)
      refresh();
  }

  public override void refresh()
  {
    // Stopping coroutines first keeps repeated refreshes from stacking hero animations or pending
    // pip clicks.
    StopAllCoroutines();

    // CREATE NEW MAP IF NEEDED
    if (m_widget_map == null)
      load_map();

    // SET INITIAL HERO POSITION TO BEGIN
    // OTHERWISE WE WOULD PATH FROM ZERO
    if (m_hero_progress_previous == -1)
      m_hero_progress_previous = m_hero_progress_current = get_bezier_value();

    // REFRESH MAP
    StartCoroutine(refresh_widget_map_coroutine());

    // POP UP ANY UNLOCKS
    PopupLivesMaxIAP.check_status();
    PopupPowerUpUnlocked.check_status();
    PopupRateUs.check_status();
  }

  public WidgetMapPip get_pip(int absolute_index)
  {
    if (m_widget_map == null)
      return null;
    return m_widget_map.get_pip(absolute_index);
  }

  /// <summary>
  /// Reads the pip at the current progression index. It yields -1 when this map has no such pip,
  /// for example when the current level sits on another kingdom's map. It expects m_widget_map to
  /// be set.
  /// </summary>
  private float get_bezier_value()
  {
    WidgetMapPip pip = m_widget_map.get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
    if (pip == null)
      return -1f;
    return pip.BezierValue;
  }

  private void load_map()
  {
    // ATTEMPT TO FETCH EXISTING MAP
    var maps = GameHelper.get_sorted_components_in_direct_children<WidgetMap>(UIManager.CacheRoot);
    // The loop does not break, so if several cached maps match, the last one wins. A reused map is
    // reparented under this cell and its local transform is reset.
    for (int index = 0; index < maps.Length; index++)
      if (maps[index].KingdomType == m_kindom_definition.KingdomType)
      {
        m_widget_map = maps[index];
        m_widget_map.transform.parent = m_transform;
        GameHelper.reset_locals(m_widget_map.transform);
      }

    // INSTANTIATE AND POPULATE
    if (m_widget_map == null)
      m_widget_map = MonoBehaviourSingleton<ResourceManager>.Instance.create<WidgetMap>(m_kindom_definition.ResourceMap, m_transform);
    // Both the cache lookup and the resource creation can come back empty, and then the map is
    // left unpopulated.
    if (m_widget_map == null)
      return;
    m_widget_map.populate(m_kindom_definition);
  }

  private IEnumerator refresh_widget_map_coroutine()
  {
    m_widget_map.refresh();
    // Polls at fixed-step intervals until the screen finishes loading.
    while (ScreenMap.IsLoading || m_widget_map == null)
      yield return new WaitForFixedUpdate();

    // PEND THIS MAP CAUSE AWE!
    if (s_pending_celebration == m_kindom_definition)
    {
      // Waits for the longer of the two celebration durations. Clearing the static afterwards
      // releases animate_hero_coroutine loops that are waiting in other instances.
      float delay = Mathf.Max(m_widget_map.show_celebration(), ScreenMap.Hero.celebrate());
      yield return new WaitForSeconds(delay);
      s_pending_celebration = null;
    }
    else
      yield return StartCoroutine(animate_hero_coroutine());
  }

  private IEnumerator animate_hero_coroutine()
  {
    if (ScreenMap.Hero == null)
      yield break;
    // The hero is not moved while any celebration is pending or playing.
    while (ScreenMap.Hero.IsCelebrating || s_pending_celebration != null)
      yield return new WaitForFixedUpdate();

    float bezier_value = get_bezier_value();
    if (bezier_value < 0f)
      yield break;

    // SETUP PATHING
    m_hero_progress_previous = Mathf.Min(bezier_value, m_hero_progress_current);
    m_hero_progress_current = bezier_value;

    // SET TARGET
    m_widget_map.BezierPath.Target = ScreenMap.Hero.transform;
    // The one shared hero is moved under whichever cell animates it, and that is why populate
    // hides it when it is still parented here.
    ScreenMap.Hero.transform.parent = m_transform;
    ScreenMap.Hero.gameObject.SetActive(true);

    // PATH
    var options = new BezierPath.Options();
    options.T_Start = m_hero_progress_previous;
    options.T_End = m_hero_progress_current;
    options.FaceNextPoint = true;
    options.OnFinishedEvent += ScreenMap.Hero.on_path_finished_listener;
    options.OnFinishedEvent += on_hero_path_finished_listener;
    // The start handler is hooked only when there is distance to travel.
    if (m_hero_progress_previous != m_hero_progress_current)
      options.OnPlayEvent += ScreenMap.Hero.on_path_start;
    m_widget_map.BezierPath.play(options);
  }

  private IEnumerator click_next_pip_coroutine()
  {
    yield return new WaitForFixedUpdate();

    // WAIT FOR OTHER POPUP / TUTORIAL TO FINISH
    int clean_checks = 0;
    // One clean check is enough. Any 0.5 s poll that finds an active popup or tutorial resets the
    // count to zero.
    while (clean_checks < 1)
    {
      yield return new WaitForSeconds(0.5f);
      clean_checks = MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active() ? 0 : clean_checks + 1;
    }

    // APPEARS AS HERO CLICK TRAVELS TO LEVEL SELECT
    WidgetMapPip pip = get_pip(MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
    if (pip == null)
      yield break;
    MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.WidgetMapPip);
    pip.on_click();
  }

  //
  // EVENTS
  //
  private void on_hero_path_finished_listener()
  {
    // DELEGATE NEXT POPUP IF NO PIP ANIMATION
    MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();

    // CLICK NEXT PIP
    StopAllCoroutines();
    // The StopAllCoroutines above cancels any earlier click, and a new pip click is queued only if
    // the hero actually moved.
    if (m_hero_progress_previous != m_hero_progress_current)
      StartCoroutine(click_next_pip_coroutine());
  }

  private void on_cloud_save_load_complete_listener(bool has_index_changed)
  {
    // A changed index from a cloud load resets the sentinel, so the next refresh puts the hero
    // straight onto the new pip without pathing.
    if (has_index_changed)
      m_hero_progress_previous = -1f;
  }

  //
  // AWE LISTENERS
  //
  // CONSUMED IN refresh_widget_map_coroutine ABOVE.
  private static KingdomDefinition s_pending_celebration = null;
  /// <summary>
  /// Records the kingdom just left as the static pending celebration. A null end, or a previous
  /// kingdom that sorts after the current one, clears it instead. When this cell shows the current
  /// kingdom and that kingdom's LevelIndexMax is below the previous one's, both progress values are
  /// set to 1. refresh then skips reseeding, and animate_hero computes Min(pip value, 1), which
  /// places the hero at any pip up to 1 without travel.
  /// </summary>
  private void on_kingdom_progression_listner(KingdomDefinition current, KingdomDefinition previous)
  {
    if (current == null ||
        previous == null)
    {
      s_pending_celebration = null;
      return;
    }

    if (previous.SortWeight > current.SortWeight)
    {
      s_pending_celebration = null;
      return;
    }

    s_pending_celebration = previous;
    if (current.LevelIndexMax < previous.LevelIndexMax && current == m_kindom_definition)
      m_hero_progress_current = m_hero_progress_previous = 1f;
  }

  //
  // MONO
  //
  private void Awake()
  {
    // Both subscriptions stay for the component's lifetime, because there is no matching
    // unsubscribe.
    BoACloudSaveManager.on_load_complete_event += on_cloud_save_load_complete_listener;
    KingdomManager.on_kingdom_progression_event += on_kingdom_progression_listner;
  }
}
