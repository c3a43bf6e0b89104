/*
 * Shows an enemy's remaining health as pips, then fades them in, holds them for a delay and fades
 * them out. Each refresh picks the layout that matches a Vitality value and turns on the first
 * current_hp pips. If the widget is already visible, it resets the sprites to full alpha and
 * restarts the hold-and-dismiss sequence; otherwise it activates the widget and fades in first.
 * The fade coroutines share the sprite array collected in Awake, so Awake must run before any
 * refresh.
 */
using UnityEngine;

public class WidgetEnemyHealth : MonoBehaviour
{
	[SerializeField] private float m_dismiss_delay;
	[SerializeField] private float m_fade_in_duration;
	[SerializeField] private float m_fade_out_duration;
	[SerializeField] private UITweener m_tween_show;
	[SerializeField] private UITweener m_tween_dismiss;
	[SerializeField] private HealthLayoutDefinition[] m_layouts;

	private HealthLayoutDefinition m_active_layout;
	private SpriteRenderer[] m_sprites;

	public void refresh(Vitality vitality, int current_hp)
	{
		// Cancels any running fade or pending dismiss, so a new refresh restarts the timing
		// instead of running alongside an older sequence.
		StopAllCoroutines();
		
		// While the parent is hidden, the widget is turned off and no coroutine is started,
		// because an inactive object cannot run coroutines.
		if (!transform.parent.gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
			return;
		}
		
		if (m_active_layout == null || m_active_layout.Vitality != vitality)
			set_vitality(vitality);
		
		// No layout matched the vitality, so there are no pips to show.
		if (m_active_layout == null)
			return;
		
		// Pip i shows only while i < current_hp; e.g. 3 pips with current_hp 2 shows pips 0 and 1.
		for (int i = 0; i < m_active_layout.Pips.Length; ++i)
			m_active_layout.Pips[i].SetActive(i < current_hp);
		
		m_tween_show.enabled = true;
		m_tween_dismiss.enabled = false;
		UIHelper.play_tween(m_tween_show, true, !gameObject.activeSelf);
		
		if (gameObject.activeSelf)
		{
			// reset the sprites to full alpha
			for (int i = 0; i < m_sprites.Length; ++i)
				m_sprites[i].color = new Color(m_sprites[i].color.r, m_sprites[i].color.g, m_sprites[i].color.b, 1.0f);
			
			StartCoroutine(fade_out_coroutine());
		}
		else
		{
			gameObject.SetActive(true);
			StartCoroutine(fade_in_coroutine());
		}
	}
	

	public void set_vitality(Vitality vitality)
	{
		// Hides every display whose vitality differs and activates the matching one; if several
		// match, the last one becomes active, and if none match, m_active_layout keeps its earlier
		// value.
		for (int i = 0; i < m_layouts.Length; ++i)
		{
			if (m_layouts[i].Vitality != vitality)
				m_layouts[i].Display.SetActive(false);
			else
			{
				m_active_layout = m_layouts[i];
				m_active_layout.Display.SetActive(true);
			}
		}
	}
	
	private System.Collections.IEnumerator fade_in_coroutine()
	{
		// After fading in, the widget enters the same delay-then-dismiss path used when a refresh
		// arrives while it is already visible.
		yield return StartCoroutine(fade_coroutine(m_fade_in_duration, 1.0f));
		yield return StartCoroutine(fade_out_coroutine());
	}
	
	private System.Collections.IEnumerator fade_out_coroutine()
	{
		yield return new WaitForSeconds(m_dismiss_delay);
		
		m_tween_show.enabled = false;
		m_tween_dismiss.enabled = true;
		UIHelper.play_tween(m_tween_dismiss, true, true);
		
		yield return StartCoroutine(fade_coroutine(m_fade_out_duration, 0.0f));
		
		// Deactivating at the end makes the next refresh take the fade-in branch.
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Alpha starts at the opposite end of target and moves toward it at 1/duration per second;
	/// e.g. duration 0.5 fades out in about 0.5 s. A duration of zero or less starts at target, so
	/// the sprites take it at once.
	/// </summary>
	private System.Collections.IEnumerator fade_coroutine(float duration, float target)
	{
		float alpha = duration > 0f ? 1.0f - target : target;
		float dt = duration > 0f ? (target == 0f ? -1f : +1f) / duration : 0f;
		
		do
		{
			for (int i = 0; i < m_sprites.Length; ++i)
				m_sprites[i].color = new Color(m_sprites[i].color.r, m_sprites[i].color.g, m_sprites[i].color.b, alpha);
			
			// Clamp01 lands alpha exactly on 0 or 1, which lets the loop's equality test end; with
			// a duration of zero or less, dt is 0 and the loop body runs once.
			alpha = Mathf.Clamp01(alpha + dt * Time.deltaTime);
			
			yield return new WaitForFixedUpdate();
		}
		while (alpha != target);
	}
	
	private void Awake()
	{
		// Inactive children are included, so pips hidden at startup still take part in later
		// fades.
		m_sprites = GetComponentsInChildren<SpriteRenderer>(true);
	}
	
	[System.Serializable]
	private class HealthLayoutDefinition
	{
		[SerializeField] private GameObject m_display;
		[SerializeField] private GameObject[] m_pips;
		[SerializeField] private Vitality m_vitality = Vitality.One;
		
		public Vitality Vitality { get { return m_vitality; } }
		public GameObject Display { get { return m_display; } }
		public GameObject[] Pips { get { return m_pips; } }
	}
}
