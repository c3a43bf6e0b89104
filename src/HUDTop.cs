/*
 * Runs the top HUD: the premium currency and lives buttons, the player resource widgets, and
 * separate global and in-level displays. Awake indexes the widgets by resource type.
 * refresh_displays picks the display by whether a level is loaded, and it runs again on show,
 * enable, screen, lives, cloud-load and level-setup events. While the object is enabled, a
 * coroutine polls at a growing interval. It raises the object to the upper UI layer while the
 * global display is active and a products or purchase-successful popup is open. Popup and screen
 * events reset the interval so polling runs fast again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HUDTop : UIBase
{
	/// <summary>
	/// Static hooks raised after the matching popup is shown; they are skipped while no one has
	/// subscribed.
	/// </summary>
	public static Action on_add_currency_premium_click_event = null;
	public static Action on_add_lives_click_event = null;

	[SerializeField] private WidgetObjectiveBoss m_widget_objective_boss;
	[SerializeField] private UnityEngine.GameObject m_display_global;
	[SerializeField] private UnityEngine.GameObject m_display_in_level;
	[SerializeField] private UIButton m_button_add_lives;

	/// <summary>
	/// Wait in seconds before each layer check, chosen by m_poll_index. After a reset, checks come
	/// 0, 0.5, 1, 2, 2 and 4 seconds apart, then every 5 seconds.
	/// </summary>
	private static float[] POLL_RATES = { 0f, 0.5f, 1f, 2f, 2f, 4f, 5f };
	
	/// <summary>
	/// Filled once in Awake from all child widgets, inactive ones included; if two widgets share a
	/// type, the later one replaces the earlier.
	/// </summary>
	private Dictionary<PlayerResourceType, WidgetPlayerResource> m_resource_widgets;

	private int m_poll_index;

	public void on_add_currency_premium_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCurrencyPremium>().show();
		
		// The gem plus button is recorded as the entry source before any listener runs.
		Main.LastClickedBeforeGemShop = Main.GemShopEntrySource.GemPlusButton;
		
		if(on_add_currency_premium_click_event != null)
		{
			on_add_currency_premium_click_event();
		}
	}

	public void on_add_lives_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLives>().show();

		if(on_add_lives_click_event != null)
		{
			on_add_lives_click_event();
		}
	}
	
	public void pause_all_widgets()
	{
		// Applies to every registered widget, whether or not it is currently visible.
		foreach(var pair in m_resource_widgets)
		{
			pair.Value.pause(-1f);
		}
	}
	
	public void unpause_all_widgets()
	{
		foreach(var pair in m_resource_widgets)
		{
			pair.Value.unpause();
		}
	}
	
	public WidgetPlayerResource get_widget(PlayerResourceType resource_type)
	{
		WidgetPlayerResource widget = null;
		
		// Returns null both for an unknown type and for a widget that is not active in the
		// hierarchy, so callers only ever get a visible widget.
		if(!m_resource_widgets.TryGetValue(resource_type, out widget) || !widget.gameObject.activeInHierarchy)
		{
			return null;
		}

		return widget;
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		refresh_displays();
	}

	protected sealed override bool verify_tombstone_request(MonoBehaviour requester)
	{
		return requester is UIManager;
	}

	protected override void fetch_seconds()
	{
		// The timer is zero while lives are at their maximum; otherwise it shows the seconds until
		// the next life.
		if(MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_amount_maxed(PlayerResourceType.Lives))
		{
			m_seconds = 0f;
			return;
		}

		m_seconds = MonoBehaviourSingleton<PlayerResourceManager>.Instance.SecondsUntilLifeReady;
	}
	
	protected override void setup_listeners()
	{
		base.setup_listeners();
		BoACloudSaveManager.on_load_complete_event += on_load_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
		PlayerResource.on_lives_changed_event += on_player_resource_lives_changed_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
		ScreenBase.on_screen_show_event += on_screen_show_listener;
	}

	private void refresh_displays()
	{
		// Skipped while hidden; on_show_start runs it again once the HUD is shown.
		if(!IsShowing)
		{
			return;
		}
		
		NGUITools.SetActive(m_display_global, MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null);
		NGUITools.SetActive(m_display_in_level, MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null);
		
		// The add-lives button shows only while lives are below their maximum.
		NGUITools.SetActive(m_button_add_lives, !MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_amount_maxed(PlayerResourceType.Lives));
		
		StartCoroutine(timer_coroutine());
	}

	private IEnumerator verify_layer_coroutine()
	{
		while(true)
		{
			yield return new WaitForSeconds(POLL_RATES[m_poll_index]);
			
			// The upper layer is used only while the global display is active and either purchase
			// popup is open; in every other case the object goes back to the lower layer. The
			// layer is changed only when it differs.
			if(m_display_global.activeSelf && (MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupProducts>() || MonoBehaviourSingleton<PopupManager>.Instance.is_active<PopupPurchaseSuccessful>()))
			{
				if(gameObject.layer != LayerDefinitions.UIUpper)
				{
					NGUITools.SetLayer(gameObject, LayerDefinitions.UIUpper);
				}
			}
			else if(gameObject.layer != LayerDefinitions.UILower)
			{
				NGUITools.SetLayer(gameObject, LayerDefinitions.UILower);
			}

			// The index stops at the last entry, so polling settles at every 5 seconds.
			if(m_poll_index < (POLL_RATES.Length - 1))
			{
				++m_poll_index;
			}
		}
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		if(!m_display_global.activeSelf)
		{
			return;
		}

		// Only these two popup types restart fast polling, and only while the global display is
		// active.
		if(popup is PopupProducts || popup is PopupPurchaseSuccessful)
		{
			m_poll_index = 0;
		}
	}

	private void on_popup_show_listener(PopupBase popup)
	{
		if(!m_display_global.activeSelf)
		{
			return;
		}

		if(popup is PopupProducts || popup is PopupPurchaseSuccessful)
		{
			m_poll_index = 0;
		}
	}

	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		refresh_displays();
		m_poll_index = 0;
	}

	private void on_screen_show_listener(ScreenBase screen)
	{
		refresh_displays();
		m_poll_index = 0;
	}
	
	private void on_level_setup_complete_listener()
	{
		refresh_displays();
		
		// The boss objective widget is set up only for DestroyBoss levels and hidden in every
		// other level.
		if(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType == LevelType.DestroyBoss)
		{
			m_widget_objective_boss.init();
		}
		else
		{
			NGUITools.SetActive(m_widget_objective_boss, false);
		}
	}

	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		foreach(PlayerResourceChangeData player_resource_data in loot_event_data.PlayerResources)
		{
			string text = string.Empty;
			
			// Types whose numeric value is above 100 show their display name; all others show
			// their points with grouping, so 1500 points becomes "+1,500" under a culture that
			// uses commas.
			if((int)player_resource_data.PlayerResourceType > 100)
			{
				text = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[player_resource_data.PlayerResourceType];
			}
			else
			{
				text = "+" + MonoBehaviourSingleton<ScoreManager>.Instance.get_points(player_resource_data).ToString("N0");
			}

			var options = new Choreography.Options();
			// Each resource entry gets its own flyoff, starting from the paddle's launch center.
			options.ChoreographyOrigin = MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter;
			options.Text = text;
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffTextDownPaddle>(options);
		}
	}

	private void on_player_resource_lives_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		refresh_displays();
	}

	private void on_load_complete_listener(bool has_index_changed)
	{
		refresh_displays();
	}

	private void OnEnable()
	{
		// Polling restarts from the fastest rate each time the object is enabled.
		m_poll_index = 0;
		StartCoroutine(verify_layer_coroutine());

		refresh_displays();
	}
	
	protected override void Awake()
	{
		base.Awake();

		m_resource_widgets = new Dictionary<PlayerResourceType, WidgetPlayerResource>();
		
		var widgets = GetComponentsInChildren<WidgetPlayerResource>(true);
		
		foreach(var widget in widgets)
		{
			m_resource_widgets[widget.ResourceType] = widget;
		}
	}
}
