/*
 * Shows a popup once when the player's progression index reaches a power-up's required index.
 * check_status stores the first matching power-up whose resource type is not suppressed in the
 * static Pending. show_if_pending shows it later, once no popup or tutorial is active. On show,
 * the popup switches on the preview widget that matches the power-up's concrete type, and for
 * non-Loot power-ups it attaches an extra widget. Dismissing saves a suppress flag for the
 * power-up's resource type, so check_status skips it from then on.
 */
using UnityEngine;

public class PopupPowerUpUnlocked : PopupBase
{
	#region Save
	/// <summary>
	/// Formatted with a PlayerResourceType, so each resource type has its own saved flag.
	/// </summary>
	private const string SUPPRESS_SAVE_KEY = "PopupPowerUpUnlocked::Suppress{0}";
	#endregion

	#region Serialized
	[SerializeField]
	protected UILabel m_label_description;

	[SerializeField]
	protected GameObject m_widget_magic_missle;

	[SerializeField]
	protected GameObject m_widget_multi_ball;

	[SerializeField]
	protected GameObject m_widget_slow_field;

	[SerializeField]
	protected Transform m_widget_attach;
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks


	#endregion

	#region Implementation
	/// <summary>
	/// Set only by show(PowerUpBase); on_show_start and on_dismiss_start both read it.
	/// </summary>
	private PowerUpBase m_power_up;


	#endregion

	#region Properties
	/// <summary>
	/// Static and shared by check_status and show_if_pending; each of them can clear it.
	/// </summary>
	public static PowerUpBase Pending { get; set; }
	#endregion

	#region Public




	public static bool is_suppressed(PlayerResourceType player_resource_type)
	{
		return SaveSystem.get_bool(string.Format(SUPPRESS_SAVE_KEY, player_resource_type), false);
	}

	public static void set_suppressed(PlayerResourceType player_resource_type)
	{
		SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, player_resource_type), true);
	}

	public static void check_status()
	{
		Pending = null;

		// Find returns the first match in list order, so when several power-ups share an index
		// only the first unsuppressed one becomes pending.
		var power_up = MonoBehaviourSingleton<PowerUpManager>.Instance.PowerUps.Find(x => x.RequiredProgressionIndex == MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex && !is_suppressed(x.PlayerResourceType));

		if (power_up == null)
			return;
		else
			Pending = power_up;
	}

	public static bool show_if_pending()
	{
		// Returns without clearing Pending, so a later call can still show it.
		if (Pending == null || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		// A non-Loot power-up waits until a level is current; it stays pending until then.
		if (Pending.PowerUpActivationType != PowerUpActivationType.Loot && MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
			return false;

		// The flag may have been saved after check_status ran, so the request is dropped here.
		if (is_suppressed(Pending.PlayerResourceType))
		{
			Pending = null;
			return false;
		}

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPowerUpUnlocked>().show(Pending);
		// Cleared after showing, so one check_status leads to at most one popup.
		Pending = null;
		
		return true;
	}

	public void show(PowerUpBase power_up)
	{
		m_power_up = power_up;
		show();
	}
	#endregion




	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		//set labels
		m_label_description.text = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[m_power_up.PlayerResourceType];

		//widgets
		NGUITools.SetActive(m_widget_magic_missle, m_power_up is PowerUpMagicMissile);
		NGUITools.SetActive(m_widget_multi_ball, m_power_up is PowerUpMultiBall);
		NGUITools.SetActive(m_widget_slow_field, m_power_up is PowerUpSlowField);

		// Clearing old children first stops repeated shows from stacking attached widgets.
		GameHelper.destroy_children(m_widget_attach);

		// Loot power-ups leave the attach point empty.
		if (m_power_up.PowerUpActivationType == PowerUpActivationType.Loot)
			return;

		UIHelper.attach_widget(m_power_up, m_widget_attach);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		// The flag is keyed by resource type, so every power-up sharing this PlayerResourceType is
		// suppressed as well.
		set_suppressed(m_power_up.PlayerResourceType);
	}
	#endregion
}
