/*
 * Rewards watching videos with premium currency. Each watch adds the multiplier times the base
 * points, and each full threshold of points pays one reward. on_watch_click closes the popup,
 * saves the multiplier and redirects to the video provider. on_web_redirect_complete reopens the
 * popup and runs add_points, which animates the sliders and flyoffs, pays rewards and raises the
 * multiplier. refresh then starts a time-out on a separate timer object, and each time that runs
 * out the multiplier drops by one.
 */
using UnityEngine;
using System.Collections;

public class PopupWatchVideos : PopupBase
{
	[SerializeField] private GameObject m_display_get_started = null;
	[SerializeField] private GameObject m_display_in_progress = null;
	[SerializeField] private GameObject m_display_button = null;
	/// <summary>
	/// Indexed by the current multiplier, so the last index is the highest multiplier reached.
	/// </summary>
	[SerializeField] private GameObject[] m_displays_multiplier = null;
	[SerializeField] private UITweener m_impact_tween = null;
	[SerializeField] private ParticleSystem m_particle_system_slider = null;
	[SerializeField] private Transform m_flyoff_destination_points = null;
	[SerializeField] private Transform m_flyoff_destination_points_bonus = null;
	[SerializeField] private Transform m_flyoff_origin_currency_premium = null;
	[SerializeField] private UILabel m_label_amount = null;
	[SerializeField] private UILabel m_label_progress = null;
	[SerializeField] private UISlider m_slider_points = null;
	[SerializeField] private UISlider m_slider_bonus = null;
	[SerializeField] private UISlider m_slider_timer = null;
	
	[SerializeField] private float m_flyoff_points_delay = 0.0f;
	[SerializeField] private float m_speed_slider = 0.0f;
	[SerializeField] private float m_time_out = 0.0f;
	[SerializeField] private int m_base_points = 0;
	/// <summary>
	/// Points needed per reward; the sliders show points as a fraction of this.
	/// </summary>
	[SerializeField] private int m_points_per_currency_premium = 0;
	
	private const float DELTA_THRESHOLD = 0.001f;
	/// <summary>
	/// Created in Awake as a child of PopupManager, so the time-out's coroutines are not hosted on
	/// this popup.
	/// </summary>
	private MonoBehaviour m_timer_object = null;
	private float m_remaining_multiplier_time = 0.0f;
	private int m_current_points = 0;
	/// <summary>
	/// add_points restores this value because the time-out can still lower m_current_multiplier
	/// while the player is away watching.
	/// </summary>
	private int m_pre_request_multiplier = 1;
	private int m_current_multiplier = 1;
	
	/// <summary>
	/// The points value only gates the call. A successful return always adds m_current_multiplier *
	/// m_base_points.
	/// </summary>
	public override bool on_web_redirect_complete(int points)
	{
		if (points <= 0)
		{
			return false;
		}

		show();
		add_points();
		return true;
	}

	public void on_watch_click()
	{
		dismiss();
		m_pre_request_multiplier = m_current_multiplier;
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.FreeCurrencyPremium, string.Empty, null);
	}
	
	public void on_dismiss_click()
	{
		dismiss();
	}
	
	protected override void on_show_start()
	{
		base.on_show_start();
		refresh();
	}
	
	private void refresh()
	{
		NGUITools.SetActive(m_display_get_started, m_current_multiplier == 0);
		NGUITools.SetActive(m_display_in_progress, m_current_multiplier != 0);
		int points_to_go = count_num_to_watch();
		// Zero and one both read as "1 video to go!".
		m_label_progress.text = points_to_go > 1 ? string.Format("{0} videos to go!", points_to_go.ToString()) : "1 video to go!";
		m_label_amount.text = StringDefinitions.build_string(PlayerResourceType.CurrencyPremium, ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value, 0);
		
		for (int i = 0; i < m_displays_multiplier.Length; ++i)
		{
			NGUITools.SetActive(m_displays_multiplier[i], false);
		}
		
		NGUITools.SetActive(m_displays_multiplier[m_current_multiplier], true);
		// The button is moved under the active multiplier display and its local transform reset,
		// so it sits on that display. Point flyoffs start from the button.
		m_display_button.transform.parent = m_displays_multiplier[m_current_multiplier].transform;
		GameHelper.reset_locals(m_display_button.transform);
		
		// Only a multiplier above the base has anything to decay, so the countdown starts only
		// then, in place of one already running.
		if (m_current_multiplier > 1)
		{
			m_timer_object.StopAllCoroutines();
			m_timer_object.StartCoroutine(time_out_coroutine());
		}
	}
	
	/// <summary>
	/// Simulates future watches, with the multiplier growing by one each time. For example, 20
	/// points, multiplier 2, base 10 and a threshold of 100 give 40, then 70, then 110, so the
	/// answer is 3.
	/// </summary>
	private int count_num_to_watch()
	{
		int num = 0;
		int sum = m_current_points;
		int incremental_multiplier = m_current_multiplier;
		while (sum < m_points_per_currency_premium)
		{
			sum += (incremental_multiplier * m_base_points);
			++num;
			++incremental_multiplier;
		}
		return num;
	}
	
	private void reset_system()
	{
		m_remaining_multiplier_time = 0.0f;
		m_pre_request_multiplier = 1;
		m_current_multiplier = 1;
		m_current_points = 0;
		m_slider_points.value = 0.0f;
		m_slider_bonus.value = 0.0f;
		m_slider_timer.value = 0.0f;
	}
	
	private void add_points()
	{
		// The running time-out is stopped before the multiplier is restored, so it cannot lower
		// the multiplier in the middle of the award.
		m_timer_object.StopAllCoroutines();
		m_current_multiplier = m_pre_request_multiplier;
		m_current_points += (m_current_multiplier * m_base_points);
		m_remaining_multiplier_time = m_time_out;
		StartCoroutine(update_progress_coroutine());
	}
	
	private IEnumerator update_progress_coroutine()
	{
		// Input stays off for the whole animation and is turned back on just before refresh.
		disable_input(this);
		NGUITools.SetActive(m_slider_timer, false);
		
		// Each wait covers one flyoff's duration after its points flyoffs have started.
		float flyoff_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffPopupPowerUp>(1);
		StartCoroutine(flyoff_points_coroutine(m_base_points, false));
		yield return new WaitForSeconds(flyoff_duration);
		m_particle_system_slider.Play();
		
		// For example, a slider at 0.9 with base 10 and a threshold of 50 targets 1.1. The slider
		// fills to 1, the reward clears it, and it then fills to the 0.1 remainder.
		float target = m_slider_points.value + (m_base_points / (float)m_points_per_currency_premium);
		float remainder = Mathf.Max(0, target - 1.0f);
		yield return StartCoroutine(update_slider_coroutine(m_slider_points, target));
		
		if (target >= 1.0f)
		{
			yield return StartCoroutine(reward_coroutine());
			yield return StartCoroutine(update_slider_coroutine(m_slider_points, remainder));
		}
		
		// The bonus is shown on the second slider, starting where the points slider stands. The
		// points slider then catches up to it.
		int bonus_points = (m_current_multiplier - 1) * m_base_points;
		if (bonus_points > 0)
		{
			m_slider_bonus.value = m_slider_points.value;
			StartCoroutine(flyoff_points_coroutine(bonus_points, true));
			yield return new WaitForSeconds(flyoff_duration);
			target = m_slider_points.value + (bonus_points / (float)m_points_per_currency_premium);
			remainder = Mathf.Max(0, target - 1.0f);
			yield return StartCoroutine(update_slider_coroutine(m_slider_bonus, target));
			
			if (target >= 1.0f)
			{
				yield return StartCoroutine(reward_coroutine());
				yield return StartCoroutine(update_slider_coroutine(m_slider_bonus, remainder));
			}
			
			yield return StartCoroutine(update_slider_coroutine(m_slider_points, m_slider_bonus.value));
		}
		
		// The multiplier rises by one, but never past the last multiplier display.
		m_current_multiplier = Mathf.Min(m_current_multiplier + 1, m_displays_multiplier.Length - 1);
		m_particle_system_slider.Stop();
		
		enable_input(this);
		refresh();
	}
	
	private IEnumerator update_slider_coroutine(UISlider slider, float target)
	{
		// Capping the target at 1 lets the loop end. The slider climbs m_speed_slider per fixed
		// step, and a target at or below its value takes no step.
		target = Mathf.Min(target, 1.0f);
		m_impact_tween.enabled = true;
		
		while (slider.value < target)
		{
			yield return new WaitForFixedUpdate();
			slider.value = Mathf.Min(slider.value + m_speed_slider, target);
		}
		
		m_impact_tween.enabled = false;
	}
	
	private IEnumerator flyoff_points_coroutine(int amount, bool bonus)
	{
		// Sends one flyoff per point, each after m_flyoff_points_delay. Bonus points fly to their
		// own destination.
		for (int i = 0; i < amount; ++i)
		{
			yield return new WaitForSeconds(m_flyoff_points_delay);
			BezierPath.Options bezier_options = new BezierPath.Options();
			bezier_options.Start = m_display_button.transform;
			bezier_options.End = bonus ? m_flyoff_destination_points_bonus : m_flyoff_destination_points;
			bezier_options.IsEndMoving = true;
			
			Choreography.Options choreography_options = new Choreography.Options();
			choreography_options.BezierOptions = bezier_options;
			
			if (bonus)
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffPopupPointsBonus>(choreography_options);
			}
			else
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffPopupPoints>(choreography_options);
			}
		}
	}
	
	private IEnumerator reward_coroutine()
	{
		// Pays one reward and waits for its flyoffs. It then removes one threshold of points and
		// clears both sliders for the overflow.
		int amount = ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value;
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, amount, PlayerResourceSource.AdVideo);
		float delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, amount, 0.0f, m_flyoff_origin_currency_premium);
		yield return new WaitForSeconds(delay);
		m_current_points -= m_points_per_currency_premium;
		m_slider_points.value = 0.0f;
		m_slider_bonus.value = 0.0f;
	}
	
	private IEnumerator time_out_coroutine()
	{
		NGUITools.SetActive(m_slider_timer, true);
		m_slider_timer.value = 1.0f;
		
		// The timer slider falls from 1 to 0 as the time drains.
		while (m_remaining_multiplier_time > 0.0f)
		{
			m_remaining_multiplier_time -= Time.deltaTime;
			m_slider_timer.value = m_remaining_multiplier_time / m_time_out;
			yield return new WaitForFixedUpdate();
		}
		
		// One step down, and the next step gets a full time-out.
		m_current_multiplier = Mathf.Max(1, m_current_multiplier - 1);
		m_remaining_multiplier_time = m_time_out;
		NGUITools.SetActive(m_slider_timer, false);
		refresh();
	}
	
	protected override void Awake()
	{
		base.Awake();
		// reset_system then starts the multiplier at 1 with no points.
		m_timer_object = GameHelper.add_child<MonoBehaviour>(MonoBehaviourSingleton<PopupManager>.Instance, "PopupWatchVideos::TimerObject");
		reset_system();
	}
}
