/*
 * Tracks timed status effects on one owner in a fixed array indexed by StatusEffectSource, which
 * set_up fills from inspector descriptions. Applying an effect from a source starts or refreshes
 * that slot's timer, sound and visual. update counts timers down and completes them, and
 * reduce_effect_times can shorten them with a shake on the struck side. Several sources can share
 * one effect type, so type queries and the removed event look at every slot of that type.
 * SlowFactor combines the slow effects into one speed multiplier, and a duration of -1 marks an
 * open-ended effect that never counts down.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class StatusEffectController
{
	#region Schema

	[Flags]
	public enum Direction
	{
		/// <summary>
		/// Selects which attach points play shake or remove effects; Both plays each side.
		/// </summary>
		None = 0,
		Left = 1 << 0,
		Right = 1 << 1,
		Both = Left | Right,
	}

	[Serializable]
	private class StatusEffectDescription
	{
		#region Inspector Variables

		[SerializeField]
		private StatusEffectSource m_source = StatusEffectSource.Invalid;

		[SerializeField]
		private StatusEffectType m_effect_type = StatusEffectType.Invalid;

		[SerializeField]
		private SoundType m_sound_type = SoundType.Invalid;

		[SerializeField]
		private bool m_allow_time_reduction;

		[SerializeField]
		private ResourceID m_visual_id;

		[SerializeField]
		private VisualEffectStatusType m_add_effect = VisualEffectStatusType.Invalid;

		#endregion

		#region Properties

		public StatusEffectSource Source
		{
			get { return m_source; }
		}

		public StatusEffectType StatusEffectType
		{
			get { return m_effect_type; }		
		}

		public SoundType SoundType
		{
			get { return m_sound_type; }
		}

		public bool AllowTimeReduction
		{
			get { return m_allow_time_reduction; }
		}

		public ResourceID VisualID
		{
			get { return m_visual_id; }
		}

		public VisualEffectStatusType AddEffect {
			get { return m_add_effect; }
		}

		#endregion
	}

	private class StatusEffect
	{
		#region Properties

		public StatusEffectDescription Description { get; set; }

		public StatusEffectController Controller { get; set; }

		public float Duration { get; set; }

		public float RemainingTime { get; set; }

		public float Value { get; set; }

		public StatusEffectVisual Visual { get; set; }

		public bool IsActive
		{
			// RemainingTime -1 marks an open-ended effect, which stays active until it is
			// completed or reset.
			get { return RemainingTime > 0f || RemainingTime == -1f; }
		}

		#endregion
	}
		
	#endregion

	#region Inspector Variables

	/// <summary>
	/// One slot per StatusEffectSource value, indexed by its int; empty slots are null and are
	/// skipped by each loop.
	/// </summary>
	private StatusEffect[] m_status_effects = new StatusEffect[14];

	[SerializeField]
	private Transform m_attach_point_center;

	[SerializeField]
	private Transform m_attach_point_left;

	[SerializeField]
	private Transform m_attach_point_right;

	[SerializeField]
	private float m_shake_effect_cooldown;

	/// <summary>
	/// Fraction of a Slow effect's duration that passes at full strength before it starts fading.
	/// </summary>
	[SerializeField]
	private float m_slow_dissipate_begin_percent;

	[SerializeField]
	private StatusEffectDescription[] m_status_effect_descriptions;

	#endregion

	#region Member Variables

	/// <summary>
	/// Per-side shake cooldowns shared by all effects, counted down in update.
	/// </summary>
	private float m_shake_effect_timer_left;

	private float m_shake_effect_timer_right;

	#endregion

	#region Events

	public event Action< StatusEffectType > on_status_effect_removed_event;

	#endregion

	#region Properties

	public Transform AttachPointCenter
	{
		get { return m_attach_point_center; }
	}

	public Transform AttachPointLeft
	{
		get { return m_attach_point_left; }
	}

	public Transform AttachPointRight
	{
		get { return m_attach_point_right; }
	}

	public float SlowFactor {
		get {
			float slow_factor = 1f;
			foreach (var effect in m_status_effects)
			{
				if (effect == null)
				{
					continue;
				}

				// Slow holds its full value until elapsed progress passes
				// m_slow_dissipate_begin_percent, then fades linearly to zero. Example: Duration
				// 10, Remaining 3, begin 0.5, Value 0.5: progress 0.7, fade (0.7 − 0.5) / 0.5 =
				// 0.4, strength 0.6, factor 1 − 0.3 = 0.7. Factors multiply across effects.
				if (effect.Description.StatusEffectType == StatusEffectType.Slow &&
				    effect.Duration > 0f)
				{
					var percentage_remaining = (effect.Duration - effect.RemainingTime) / effect.Duration;
					var dissipate_percent = Mathf.Clamp01(1f - ((percentage_remaining - m_slow_dissipate_begin_percent) / (1f - m_slow_dissipate_begin_percent)));
					slow_factor *= (1f - (effect.Value * dissipate_percent));
				}
				else if( effect.Description.StatusEffectType == StatusEffectType.SlowField ){
					// An open-ended SlowField applies its full value; a timed one fades linearly
					// from its start.
					if( effect.Duration == -1 ){
						slow_factor *= (1f - effect.Value);
					} else if( effect.Duration > 0f ){
						var percentage_remaining = (effect.Duration - effect.RemainingTime) / effect.Duration;			
						var dissipate_percent = Mathf.Clamp01(1f - percentage_remaining);
						slow_factor *= (1f - (effect.Value * dissipate_percent));
					}
				}
			}

			return slow_factor;
		}
	}

	#endregion

	#region Public Methods

	public StatusEffectType apply_projectile_effect(ProjectileEffectTypeDescription projectile_effect)
	{
		return apply_status_effect(projectile_effect.StatusEffectSource, projectile_effect.Duration, projectile_effect.EffectValue);
	}

	public StatusEffectType apply_status_effect(StatusEffectSource source, float duration, float value)
	{
		if (source == StatusEffectSource.Invalid)
		{
			return StatusEffectType.Invalid;
		}

		var status_effect = m_status_effects[(int) source];
		// A source with no configured description has an empty slot, so nothing is applied and
		// Invalid is returned.
		if (status_effect == null)
		{
			return StatusEffectType.Invalid;
		}

		activate_status_effect(status_effect, duration, value, m_attach_point_center);
		return status_effect.Description.StatusEffectType;
	}

	public void remove_projectile_effect( ProjectileEffectTypeDescription projectile_effect ){
		if( projectile_effect == null ){
			return;
		}

		// Completes the effect at once, with its remove effect and event, as if the timer had run
		// out.
		var status_effect = m_status_effects[(int)projectile_effect.StatusEffectSource];
		if (status_effect != null)
		{
			on_status_effect_complete(status_effect);
		}
	}

	public bool is_active( StatusEffectType status_effect ){
		if (status_effect == StatusEffectType.Invalid)
		{
			return false;
		}

		// True if any source's slot of that type is active.
		return Array.Exists( m_status_effects, x => x != null && x.Description.StatusEffectType == status_effect && x.IsActive );
	}

	public float remaining_time( StatusEffectType status_effect ){
		if (status_effect == StatusEffectType.Invalid)
		{
			return 0f;
		}

		// Largest remaining time among all slots of that type.
		return m_status_effects.Where(x => x != null && x.Description.StatusEffectType == status_effect).Max(x => x.RemainingTime);
	}

	public void set_up()
	{
		foreach (var description in m_status_effect_descriptions)
		{
			if (description.Source == StatusEffectSource.Invalid)
			{
				continue;
			}

			var status_effect = new StatusEffect
			{
				Description = description,
				Controller = this,
			};
			// A later description with the same source overwrites an earlier one.
			m_status_effects[(int)description.Source] = status_effect;
		}
	}

	public void reset()
	{
		// Clears each effect through reset_status_effect, which plays no remove effect, unlike
		// completion.
		foreach (var status_effect in m_status_effects)
		{
			if (status_effect != null)
			{
				reset_status_effect(status_effect);
			}
		}
	}

	public void update(float delta_time)
	{
		// Nothing counts down while the world is paused.
		if (Main.IsWorldPaused)
		{
			return;
		}

		// Shake cooldowns count down by Time.deltaTime, while effect timers use the delta_time
		// argument.
		if (m_shake_effect_timer_left > 0f)
		{
			m_shake_effect_timer_left -= Time.deltaTime;
		}
		if (m_shake_effect_timer_right > 0f)
		{
			m_shake_effect_timer_right -= Time.deltaTime;
		}

		foreach (var status_effect in m_status_effects)
		{
			if (status_effect != null)
			{
				update_status_effect(status_effect, delta_time);
			}
		}
	}

	public void reduce_effect_times(float amount, Direction direction)
	{
		foreach (var status_effect in m_status_effects)
		{
			if (status_effect != null)
			{
				reduce_time(status_effect, amount, direction);
			}
		}
	}

	#endregion

	#region Private Methods

	private void activate_status_effect(StatusEffect status_effect, float duration, float value, Transform attach_point)
	{
		// The add effect spawns on each application, even when an active effect is refreshed.
		if( status_effect.Description.AddEffect != VisualEffectStatusType.Invalid ){
			MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect( status_effect.Description.AddEffect, attach_point );
		}
		
		// Sound and visual start only when the effect was inactive and the new duration is
		// positive or open-ended, so a refresh does not duplicate them.
		if (!status_effect.IsActive)
		{
			if (duration > 0f || duration == -1f)
			{
				MonoBehaviourSingleton<SoundManager>.Instance.play_sound(status_effect.Description.SoundType);
			
				if (status_effect.Description.VisualID.IsValid)
				{
					status_effect.Visual = MonoBehaviourSingleton<ResourceManager>.Instance.create<StatusEffectVisual>(status_effect.Description.VisualID, attach_point);
					if (status_effect.Visual != null)
					{
						status_effect.Visual.ResourceID = status_effect.Description.VisualID.ID;
						status_effect.Visual.gameObject.SetActive(true);
					}
				}
			}
		}
		// Duration and value are replaced, not added, so re-applying restarts the timer with the
		// new value.
		status_effect.Duration = duration;
		status_effect.RemainingTime = duration;
		status_effect.Value = value;
	}

	/// <summary>
	/// Captures activity before zeroing, so the removed event fires only for an effect that was
	/// running, and only when no other slot of the same type is still active.
	/// </summary>
	private void reset_status_effect(StatusEffect status_effect)
	{
		// An open-ended effect at -1 counts as previously active too, so its removed event fires.
		var previously_active = status_effect.IsActive;

		status_effect.Duration = 0f;
		status_effect.RemainingTime = 0f;
		status_effect.Value = 0f;

		if (status_effect.Visual != null)
		{
			// Passes true to remove and plays no remove effect, unlike on_status_effect_complete.
			status_effect.Visual.remove(true);
			status_effect.Visual = null;
		}

		if (previously_active && on_status_effect_removed_event != null &&
		    !is_active(status_effect.Description.StatusEffectType))
		{
			on_status_effect_removed_event(status_effect.Description.StatusEffectType);
		}
	}

	private void update_status_effect(StatusEffect status_effect, float delta_time)
	{
		if (!status_effect.IsActive)
		{
			return;
		}
		// Open-ended effects never count down; they end only through completion or reset.
		if (status_effect.Duration == -1f)
		{
			return;
		}

		status_effect.RemainingTime -= delta_time;

		if( status_effect.RemainingTime <= 0f )
		{
			on_status_effect_complete(status_effect);
		}
	}

	private void reduce_time(StatusEffect status_effect, float amount, Direction direction)
	{
		// Only active, timed effects whose description allows it are shortened; a hit that does
		// not end the effect plays a shake on the given side.
		if (!status_effect.IsActive || !status_effect.Description.AllowTimeReduction)
		{
			return;
		}
		if (status_effect.Duration == -1f) {
			return;
		}

		status_effect.RemainingTime -= amount;

		if (status_effect.RemainingTime <= 0f)
		{
			on_status_effect_complete(status_effect);
		}
		else
		{
			play_shake_effect(status_effect, direction);
		}
	}

	private void on_status_effect_complete(StatusEffect status_effect)
	{
		// Zeroing both times makes IsActive false before is_active is checked, so the event
		// depends only on the other slots of this type.
		status_effect.Duration = 0f;
		status_effect.RemainingTime = 0f;
		if (status_effect.Visual != null)
		{
			// Completion plays the remove effect on both sides before the visual is removed.
			play_remove_effect(status_effect, Direction.Both);
			status_effect.Visual.remove(false);
			status_effect.Visual = null;
		}

		if (on_status_effect_removed_event != null && !is_active(status_effect.Description.StatusEffectType))
		{
			on_status_effect_removed_event(status_effect.Description.StatusEffectType);
		}
	}

	private void play_remove_effect(StatusEffect status_effect, Direction direction)
	{
		if (status_effect.Visual != null)
		{
			if( (direction & Direction.Left) != Direction.None ){
				status_effect.Visual.play_remove_effect(AttachPointLeft);
			}
			if( (direction & Direction.Right) != Direction.None ){
				status_effect.Visual.play_remove_effect(AttachPointRight);
			}
		}
	}

	private void play_shake_effect(StatusEffect status_effect, Direction direction)
	{
		if (status_effect.Visual == null)
		{
			return;
		}
		// Each side plays at most once per m_shake_effect_cooldown, across all effects.
		if( (direction & Direction.Left) != Direction.None && m_shake_effect_timer_left <= 0f ){
			status_effect.Visual.play_shake_effect(AttachPointLeft);
			m_shake_effect_timer_left = m_shake_effect_cooldown;
		}
		if( (direction & Direction.Right) != Direction.None && m_shake_effect_timer_right <= 0f ){
			status_effect.Visual.play_shake_effect(AttachPointRight);
			m_shake_effect_timer_right = m_shake_effect_cooldown;
		}
	}
	#endregion
}
