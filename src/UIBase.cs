using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every view: popups, screens and the HUD bars. A view starts hidden. show() makes it
/// active and runs on_show_start, then on_show_complete; dismiss() runs on_dismiss_start, then
/// on_dismiss_complete, which hides it. The manager a view names (verify_tombstone_request) may
/// tombstone it: hide it without a dismissal while another view covers it, to show it again later.
/// Input (the colliders of its buttons) is off while any requester asks for it to be, and
/// timer_coroutine counts m_seconds down on m_label_timer.
/// </summary>
public abstract class UIBase : MonoBehaviour
{
	[SerializeField] protected UILabel m_label_timer;

	protected ParticleSystem[] m_particle_systems = new ParticleSystem[0];
	protected float m_seconds;
	protected List<MonoBehaviour> m_disable_input_requests = new List<MonoBehaviour>();

	private List<Collider2D> m_disabled_colliders = new List<Collider2D>();
	private bool m_input_available = true;
	private bool m_tombstoned;
	private int m_timer_id;

	public bool IsShowing { get; private set; }

	public bool InputDisabled
	{
		get
		{
			validate_disable_input_requests();
			return m_disable_input_requests.Count > 0;
		}
	}

	public void show()
	{
		// Requests left by requesters hidden with the view (its own included, whose work stopped
		// when it was hidden) are dropped before it comes back.
		validate_disable_input_requests();

		m_tombstoned = false;
		IsShowing = true;
		NGUITools.SetActive(gameObject, true);

		on_show_start();

		// A view may already have dismissed itself while starting (a countdown at zero); it then
		// does not report a show.
		if (IsShowing)
		{
			on_show_complete();
		}
	}

	public void dismiss()
	{
		if (!IsShowing && !m_tombstoned)
		{
			return;
		}

		IsShowing = false;
		m_tombstoned = false;

		on_dismiss_start();
		on_dismiss_complete();
	}

	/// <summary>
	/// Hides a showing view without dismissing it, when the requester is the one the view accepts.
	/// </summary>
	public void tombstone(MonoBehaviour requester)
	{
		if (!IsShowing || !verify_tombstone_request(requester))
		{
			return;
		}

		IsShowing = false;
		m_tombstoned = true;
		NGUITools.SetActive(gameObject, false);
	}

	public void disable_input(MonoBehaviour requester)
	{
		if (requester == null || m_disable_input_requests.Contains(requester))
		{
			return;
		}

		m_disable_input_requests.Add(requester);
		refresh_input();
	}

	/// <summary>
	/// Withdraws the requester's request, after delay seconds when one is given.
	/// </summary>
	public void enable_input(MonoBehaviour requester, float delay = 0f)
	{
		if (delay > 0f)
		{
			GameHelper.wait_to_call(this, () => { enable_input(requester); }, delay);
			return;
		}

		if (m_disable_input_requests.Remove(requester))
		{
			refresh_input();
		}
	}

	/// <summary>
	/// The back button closes a showing view whose input is on, and reports true; otherwise it
	/// reports false. Subclasses act further only when the base took it.
	/// </summary>
	public virtual bool navigate_backwards()
	{
		validate_disable_input_requests();

		if (!IsShowing || m_disable_input_requests.Count > 0)
		{
			return false;
		}

		dismiss();
		return true;
	}

	/// <summary>
	/// The result of a web redirect this view asked for. True when the view handled it.
	/// </summary>
	public virtual bool on_web_redirect_complete(int points)
	{
		return false;
	}

	protected virtual void on_show_start()
	{
	}

	protected virtual void on_show_complete()
	{
	}

	protected virtual void on_dismiss_start()
	{
	}

	protected virtual void on_dismiss_complete()
	{
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Who may tombstone this view; by default no one.
	/// </summary>
	protected virtual bool verify_tombstone_request(MonoBehaviour requester)
	{
		return false;
	}

	/// <summary>
	/// Subscribes the view's listeners, once, when it awakes.
	/// </summary>
	protected virtual void setup_listeners()
	{
		Main.on_login_event += on_login_event_listener;
	}

	/// <summary>
	/// The player has logged in (the date is known) while the view shows.
	/// </summary>
	protected virtual void on_login_listener()
	{
	}

	/// <summary>
	/// Input beyond the button colliders (a scroll view) follows the view's input through this.
	/// </summary>
	protected virtual void toggle_additional_input(bool available)
	{
	}

	/// <summary>
	/// Sets m_seconds, the time the countdown starts from.
	/// </summary>
	protected virtual void fetch_seconds()
	{
	}

	protected virtual void on_timer_changed()
	{
		if (m_label_timer != null)
		{
			m_label_timer.text = StringDefinitions.build_timer(m_seconds);
		}
	}

	protected virtual void on_timer_complete()
	{
	}

	/// <summary>
	/// Counts down from fetch_seconds in real time, a second at a time, showing each step; then
	/// completes. Starting a new countdown ends the one running, and m_seconds may be fetched again
	/// while it runs.
	/// </summary>
	protected IEnumerator timer_coroutine()
	{
		int timer_id = ++m_timer_id;
		fetch_seconds();

		while (m_seconds > 0f)
		{
			on_timer_changed();

			float step = Mathf.Min(1f, m_seconds);
			float start = Time.realtimeSinceStartup;
			yield return new WaitForSecondsRealtime(step);

			if (timer_id != m_timer_id)
			{
				yield break;
			}

			m_seconds = Mathf.Max(0f, m_seconds - (Time.realtimeSinceStartup - start));
		}

		m_seconds = 0f;
		on_timer_changed();
		on_timer_complete();
	}

	/// <summary>
	/// Drops the requests of requesters that are gone or inactive, as they can no longer withdraw
	/// them.
	/// </summary>
	protected void validate_disable_input_requests()
	{
		if (m_disable_input_requests.Count == 0)
		{
			return;
		}

		m_disable_input_requests.RemoveAll(x => x == null || !x.gameObject.activeInHierarchy);
		refresh_input();
	}

	private void on_login_event_listener()
	{
		if (IsShowing)
		{
			on_login_listener();
		}
	}

	private void refresh_input()
	{
		bool available = m_disable_input_requests.Count == 0;

		if (available == m_input_available)
		{
			return;
		}

		m_input_available = available;

		if (available)
		{
			foreach (Collider2D collider in m_disabled_colliders)
			{
				if (collider != null)
				{
					collider.enabled = true;
				}
			}

			m_disabled_colliders.Clear();
		}
		else
		{
			foreach (Collider2D collider in GetComponentsInChildren<Collider2D>(true))
			{
				if (collider.enabled)
				{
					collider.enabled = false;
					m_disabled_colliders.Add(collider);
				}
			}
		}

		toggle_additional_input(available);
	}

	protected virtual void Awake()
	{
		m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);

		setup_listeners();

		// A view made from its prefab stays hidden until it is shown.
		if (!IsShowing)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}
}
