/*
 * Draws a boss health bar as one pip per point of summed boss vitality, tinted low, mid or high by
 * the remaining fraction. init builds the row once per DestroyBoss level by trimming or cloning
 * pip sprites, and it is the step that sizes m_pips. refresh then shows one pip per remaining hit
 * point and plays heal particles when HP rises. Damage and kill events for boss victims call
 * refresh again.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetObjectiveBoss : MonoBehaviour
{
  [SerializeField] private GameObject m_node_heal;
  [SerializeField] private UIGrid m_grid;
  [SerializeField] private UISprite m_pip_background;
  [SerializeField] private UISprite m_pip_left;
  [SerializeField] private UISprite m_pip_center;
  [SerializeField] private UISprite m_pip_right;
  [SerializeField] private Color m_color_low = Color.white;
  [SerializeField] private Color m_color_mid = Color.white;
  [SerializeField] private Color m_color_high = Color.white;
  [SerializeField] private float m_percent_low;
  [SerializeField] private float m_percent_mid;

  [SerializeField] private int m_pip_width_center;
  [SerializeField] private int m_pip_width_end;

  private ParticleSystem[] m_particle_systems_heal;
  /// <summary>
  /// Entry i is the pip for hit point i + 1. Awake seeds it with the three scene pips, and init
  /// sets its length to the vitality.
  /// </summary>
  private List<UISprite> m_pips;

  private int m_current_hp;
  private int m_vitality;

  public void refresh()
  {
    int next_hp;
    fetch_boss_hp(out next_hp, out m_vitality);

    // Zero vitality, as when no bosses exist, hides the bar.
    if (m_vitality == 0)
    {
      NGUITools.SetActive(this, false);
      return;
    }

    if (next_hp > m_current_hp)
    {
      // A heal bursts particles at the highest pip now filled.
      m_node_heal.transform.position = m_pips[next_hp - 1].transform.position;
      UIHelper.play_particles(m_particle_systems_heal);
    }
    
    m_current_hp = next_hp;

    // For example, with 2 HP of 10 and m_percent_low at 0.25, p is 0.2, so the low color is used.
    // Both thresholds are compared with ≤, low first.
    float p = (float)m_current_hp / (float)m_vitality;
    Color color = m_color_high;
    if (p <= m_percent_low)
      color = m_color_low;
    else if (p <= m_percent_mid)
      color = m_color_mid;

    for (int index = 0; index < m_pips.Count; index++)
    {
      if (index > m_current_hp - 1)
      {
        NGUITools.SetActive(m_pips[index], false);
        continue;
      }
      NGUITools.SetActive(m_pips[index], true);
      // Element 1 is the first sprite after the pip's own, and it is the part that gets tinted.
      m_pips[index].GetComponentsInChildren<UISprite>()[1].color = color;
    }
  }

  public void init()
  {
    // Outside a DestroyBoss level, the bar stays hidden.
    if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null ||
        MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType != LevelType.DestroyBoss)
    {
      NGUITools.SetActive(this, false);
      return;
    }
    NGUITools.SetActive(this, true);

    fetch_boss_hp(out m_current_hp, out m_vitality);
    if (m_vitality == 0)
    {
      NGUITools.SetActive(this, false);
      return;
    }

    // DESTROY
    int amount_to_destroy = m_pips.Count - m_vitality;
    GameHelper.pop(m_pips);
    for (; amount_to_destroy > 0; --amount_to_destroy)
    {
      UISprite widget = GameHelper.pop(m_pips);
      widget.transform.parent = null;
      GameHelper.destroy_object(widget);
    }

    // CONSTRUCT OR REUSE
    m_pip_background.width = (m_pip_width_end * 2) + (m_vitality - 2) * m_pip_width_center;
    m_grid.cellWidth = m_pip_width_center;
    for (int index = 0; index < m_vitality; index++)
    {
      if (index >= m_pips.Count)
        m_pips.Add((index < m_vitality - 1) ? GameHelper.clone(m_pip_center, true) : m_pip_right);

      NGUITools.SetActive(m_pips[index], true);
      m_pips[index].name = index.ToString("00");
      m_pips[index].GetComponentsInChildren<UISprite>()[1].color = m_color_high;
      if (index == 0 || index == m_vitality - 1)
        m_pips[index].width = m_pip_width_end;
      else
        m_pips[index].width = m_pip_width_center;
    }

    // REPOSITION
    m_grid.Reposition();
    refresh();
  }

  private void fetch_boss_hp(out int current_hp, out int vitality)
  {
    // Sums HP and vitality over all bosses.
    current_hp = vitality = 0;

    bool slime_detected = false;
    List<WorldObjectBase> bosses = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_bosses();
    // Only the first BossSlimeDoppelganger counts, and further ones are skipped, so its copies add
    // to the bar only once.
    foreach (WorldObjectBase boss in bosses)
      if (boss.WorldObjectType == WorldObjectType.BossSlimeDoppelganger)
      {
        if (slime_detected)
          continue;
        current_hp += boss.CurrentHP;
        vitality += (int)boss.Vitality;
        slime_detected = true;
      }
      else
      {
        current_hp += boss.CurrentHP;
        vitality += (int)boss.Vitality;
      }
  }

  private void parse_damage_event_data(DamageEventData damage_event_data)
  {
    WorldObjectBase wob = damage_event_data.Victim as WorldObjectBase;
    // Events for non-boss victims are ignored.
    if (wob == null || !wob.IsBoss)
      return;
    refresh();
  }

  private void on_world_object_damage_listener(DamageEventData damage_event_data)
  {
    parse_damage_event_data(damage_event_data);
  }

  private void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
  {
    parse_damage_event_data(damage_event_data);
  }

  private void Awake()
  {
    // populate pip references
    m_pips = new List<UISprite>(30) { m_pip_left, m_pip_center, m_pip_right };

    m_particle_systems_heal = m_node_heal.GetComponentsInChildren<ParticleSystem>();
    UIHelper.stop_particles(m_particle_systems_heal, true);

    WorldObjectBase.on_world_object_damage_event += on_world_object_damage_listener;
    WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
  }
}
