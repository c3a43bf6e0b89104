using System;
using UnityEngine;

/// <summary>
/// Base for every spendable power-up. Sorting a list of these puts the highest activation priority
/// first.
/// </summary>
public abstract class PowerUpBase : MonoBehaviour, IComparable<PowerUpBase>
{
    public abstract PlayerResourceType PlayerResourceType { get; }
    public abstract int RequiredProgressionIndex { get; }

    public static event Action<PowerUpBase> on_power_up_activation_start_event;
    public static event Action<PowerUpBase> on_power_up_activation_complete_event;
    public static event Action<PowerUpBase> on_power_up_deactivated_event;

    [SerializeField]
    private PowerUpActivationType m_activation_type = PowerUpActivationType.Invalid;
    [SerializeField]
    private int m_activation_priority;
    [SerializeField]
    private ResourceID m_widget_id;

    public virtual bool IsActive { get { return false; } }

    public PowerUpActivationType PowerUpActivationType { get { return m_activation_type; } }
    public int UnlockGiftAmount { get { return ABVariables.POWER_UP_UNLOCKED_REWARD.Value; } }
    /// <summary>
    /// Unlocked once the level manager's current progression index reaches the required index;
    /// equal counts as unlocked.
    /// </summary>
    public bool IsUnlocked { get { return RequiredProgressionIndex <= MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex; } }
    public int ActivationPriority { get { return m_activation_priority; } }
    public ResourceID WidgetID { get { return m_widget_id; } }
    /// <summary>
    /// False while the power-up has nothing to act on; activate then spends and raises nothing.
    /// </summary>
    protected virtual bool CanActivate { get { return true; } }

    public virtual void deactivate()
    {
        if (on_power_up_deactivated_event != null)
            on_power_up_deactivated_event(this);
    }

    /// <summary>
    /// Spends one unit of this power-up first; if it cannot act now or the inventory removal fails,
    /// nothing is raised and nothing activates.
    /// </summary>
    public void activate()
    {
        if (!CanActivate || !MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType, 1, PlayerResourceSource.PowerUpActivation))
            return;

        // notify we're beginning the process of activating the power up
        if (on_power_up_activation_start_event != null)
            on_power_up_activation_start_event(this);

        // activate the power up itself
        if (on_activate())
            on_activate_complete();
    }

    public int CompareTo(PowerUpBase other)
    {
        // Compares other against this, reversing the order, so higher priorities sort first. A
        // null other throws.
        return other.ActivationPriority.CompareTo(ActivationPriority);
    }

    protected void on_activate_complete()
    {
        // notify we've just completed activating the power up
        if (on_power_up_activation_complete_event != null)
            on_power_up_activation_complete_event(this);
    }

    protected abstract bool on_activate();
}
