/*
 * A base for full screens. It raises static show and dismiss events, which ScreenManager uses to
 * keep its screen stack, and it accepts tombstone requests only from ScreenManager. While it is
 * showing, it pauses its particle systems when a popup shows and resumes them when one is
 * dismissed. It refreshes on Facebook logout and dismisses itself when level setup starts.
 */
using UnityEngine;

public abstract class ScreenBase : UIBase
{
	public static event System.Action<ScreenBase> on_screen_show_event;
	public static event System.Action<ScreenBase> on_screen_dismiss_event;

	public virtual void refresh()
	{
	}
	
	/// <summary>
	/// Sealed so that no screen can skip the show event that ScreenManager's stack depends on.
	/// </summary>
	protected override sealed void on_show_complete()
	{
		if (on_screen_show_event != null)
		{
			on_screen_show_event(this);
		}
	}

	protected sealed override void on_dismiss_complete()
	{
		base.on_dismiss_complete();

		if (on_screen_dismiss_event != null)
		{
			on_screen_dismiss_event(this);
		}
	}

    protected override sealed bool verify_tombstone_request(MonoBehaviour requester)
    {
        return requester is ScreenManager;
    }

	protected override void setup_listeners()
	{
		base.setup_listeners();
		GCFacebookManager.on_logout_complete_event += on_logout_complete_listener;
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
	}
	
	/// <summary>
	/// Paired with on_popup_show_listener. Both act only while this screen is showing.
	/// </summary>
	protected virtual void on_popup_dismiss_listener(PopupBase popup)
	{
		if (IsShowing)
		{
			UIHelper.play_particles(m_particle_systems);
		}
	}
	
	protected virtual void on_popup_show_listener(PopupBase popup)
	{
		if (IsShowing)
		{
			UIHelper.stop_particles(m_particle_systems, false);
		}
	}
	
	protected virtual void on_level_setup_start_listener()
	{
		dismiss();
	}
	
	private void on_logout_complete_listener()
	{
		if (IsShowing)
		{
			refresh();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Inactive children are included, so particle systems that are off at Awake are still
		// paused and resumed.
		m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
	}
}
