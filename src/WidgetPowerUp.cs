/*
 * Shows one power-up slot with its icon, owned amount, an add button, a check mark when queued or
 * active, a "new" badge and an unavailable overlay. populate binds the power-up, and every event
 * handler refreshes only when the event concerns that power-up. Clicking toggles the power-up and
 * permanently hides the "new" badge.
 */
using UnityEngine;

public class WidgetPowerUp : MonoBehaviour
{
  /// <summary>
  /// The save key is built per power-up resource type.
  /// </summary>
  private const string SUPPRESS_NEW_SAVE_KEY = "WidgetPowerUp::SuppressNew{0}";

  [SerializeField] private Transform m_widget_attach;
  [SerializeField] private GameObject m_display_check_mark;
  [SerializeField] private GameObject m_display_amount;
  [SerializeField] private GameObject m_display_new;
  [SerializeField] private GameObject m_display_unavailable;
  [SerializeField] private UILabel m_label_amout;
  [SerializeField] private UIButton m_button_add;

  public PowerUpBase PowerUp
  {
    get; private set;
  }

  public Transform TransformIcon
  {
    get { return m_widget_attach; }
  }

  public bool IsNewSuppressed
  {
    get
    {
      // The badge is suppressed once the flag is saved or once any of this resource has been
      // spent. The setter writes only the flag.
      return SaveSystem.get_bool(string.Format(SUPPRESS_NEW_SAVE_KEY, PowerUp.PlayerResourceType), false) ||
        Statistics.get_num_spent(PowerUp.PlayerResourceType) > 0;
    }
    set
    {
      SaveSystem.set_bool(string.Format(SUPPRESS_NEW_SAVE_KEY, PowerUp.PlayerResourceType), value);
    }
  }

  public void populate(PowerUpBase power_up)
  {
    PowerUp = power_up;
    // Attaches the power-up's icon under m_widget_attach before the first refresh.
    UIHelper.attach_widget(PowerUp, m_widget_attach);
    refresh();
  }

  public void on_toggle_click()
  {
    // CANNOT UNDO ONCE ACTIVE
    if (PowerUp.IsActive)
      return;

    // With none owned, nothing is toggled. A locked power-up shows its unlock level as the
    // progression index plus 1, so index 4 reads "Level 5".
    if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PowerUp.PlayerResourceType, 1))
    {
      // DISPLAY UNLOCK MESSAGE
      if (!PowerUp.IsUnlocked)
        MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", string.Format("Unlocks at Level {0}", PowerUp.RequiredProgressionIndex + 1), false);

      return;
    }

    // TOGGLE POWERUP
    MonoBehaviourSingleton<PowerUpManager>.Instance.toggle_power_up(PowerUp);
    // Touching the toggle hides the "new" badge for good.
    IsNewSuppressed = true;
    refresh();
  }

  public void on_add_click()
  {
    // Activation types other than these two open no popup.
    if (PowerUp.PowerUpActivationType == PowerUpActivationType.Inventory)
      MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPowerUpPreLevel>().show(PowerUp);
    else if (PowerUp.PowerUpActivationType == PowerUpActivationType.PreLaunch)
      MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPowerUpPreLaunch>().show(PowerUp);
  }

  private void refresh()
  {
    // Nothing is shown before populate sets a power-up.
    if (PowerUp == null)
      return;

    // LABEL AMOUNT
    int amount = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PowerUp.PlayerResourceType);
    m_label_amout.text = amount.ToString("N0");

    // DISPLAY - AMOUNT
    NGUITools.SetActive(m_button_add, PowerUp.IsUnlocked && amount == 0 && !PowerUp.IsActive);
    // The add button shows only when the power-up is unlocked, none is owned and it is inactive.
    // The amount shows only when some is owned and the power-up is neither queued nor active.
    NGUITools.SetActive(m_display_amount, !MonoBehaviourSingleton<PowerUpManager>.Instance.is_queued(PowerUp) && !PowerUp.IsActive && amount > 0);
    NGUITools.SetActive(m_display_check_mark, MonoBehaviourSingleton<PowerUpManager>.Instance.is_queued(PowerUp) || PowerUp.IsActive);
    NGUITools.SetActive(m_display_new, !IsNewSuppressed);
    NGUITools.SetActive(m_display_unavailable, !PowerUp.IsUnlocked && amount == 0);
    // This reads the overlay state set on the line above, so the two lines must stay in this
    // order. A locked power-up with zero owned hides its icon, while a locked one with 2 owned
    // still shows the icon and amount.
    NGUITools.SetActive(m_widget_attach, !m_display_unavailable.activeSelf);
  }

  private void on_player_resource_power_up_changed_listener(PlayerResourceType player_resource_type, int amount, int delta, PlayerResourceSource source)
  {
    // Resource changes for other power-up types are ignored.
    if (PowerUp != null && 
        player_resource_type == PowerUp.PlayerResourceType)
      refresh();
  }

  private void on_power_up_activation_complete_listener(PowerUpBase power_up)
  {
    if (power_up == PowerUp)
      refresh();
  }

  private void on_power_up_deactivated_listener(PowerUpBase power_up)
  {
    if (power_up == PowerUp)
      refresh();
  }

  private void on_power_up_toggled_listener(PowerUpBase power_up, bool active)
  {
    if (power_up == PowerUp)
      refresh();
  }

  private void Awake()
  {
    PlayerResource.on_power_up_changed_event += on_player_resource_power_up_changed_listener;
    PowerUpBase.on_power_up_activation_complete_event += on_power_up_activation_complete_listener;
    PowerUpBase.on_power_up_deactivated_event += on_power_up_deactivated_listener;
    PowerUpManager.on_power_up_toggled_event += on_power_up_toggled_listener;
  }

  private void OnDestroy()
  {
    PlayerResource.on_power_up_changed_event -= on_player_resource_power_up_changed_listener;
    PowerUpBase.on_power_up_activation_complete_event -= on_power_up_activation_complete_listener;
    PowerUpBase.on_power_up_deactivated_event -= on_power_up_deactivated_listener;
    PowerUpManager.on_power_up_toggled_event -= on_power_up_toggled_listener;
  }
}
