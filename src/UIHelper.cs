using UnityEngine;

/// <summary>
/// Helpers the views share: playing tweens and particles, and attaching a power-up's icon widget.
/// </summary>
public static class UIHelper
{
	/// <summary>
	/// Plays the tween forward or in reverse; with reset it starts over from its beginning (its
	/// end, when reversed), delay included. The tween's object is shown first.
	/// </summary>
	public static void play_tween(UITweener tween, bool forward = true, bool reset = true)
	{
		if (tween == null)
		{
			return;
		}

		NGUITools.SetActive(tween.gameObject, true);

		if (forward)
		{
			tween.PlayForward();
		}
		else
		{
			tween.PlayReverse();
		}

		if (reset)
		{
			tween.ResetToBeginning();
		}
	}

	/// <summary>
	/// Plays every tween as play_tween does and returns the one that ends last (delay plus
	/// duration), or null when there is none.
	/// </summary>
	public static UITweener play_tweens(UITweener[] tweens, bool forward, bool reset = true)
	{
		if (tweens == null)
		{
			return null;
		}

		UITweener longest = null;

		foreach (UITweener tween in tweens)
		{
			if (tween == null)
			{
				continue;
			}

			play_tween(tween, forward, reset);

			if (longest == null || tween.delay + tween.duration > longest.delay + longest.duration)
			{
				longest = tween;
			}
		}

		return longest;
	}

	/// <summary>
	/// Seconds until the last of the tweens ends (delay plus duration); 0 for none.
	/// </summary>
	public static float get_tween_duration(UITweener[] tweens)
	{
		float duration = 0f;

		if (tweens == null)
		{
			return duration;
		}

		foreach (UITweener tween in tweens)
		{
			if (tween != null)
			{
				duration = Mathf.Max(duration, tween.delay + tween.duration);
			}
		}

		return duration;
	}

	public static void play_particles(ParticleSystem[] particle_systems)
	{
		if (particle_systems == null)
		{
			return;
		}

		foreach (ParticleSystem particle_system in particle_systems)
		{
			if (particle_system != null)
			{
				particle_system.Play();
			}
		}
	}

	/// <summary>
	/// Stops the systems; with clear the particles already out go too, so nothing lingers on a
	/// view being closed.
	/// </summary>
	public static void stop_particles(ParticleSystem[] particle_systems, bool clear)
	{
		if (particle_systems == null)
		{
			return;
		}

		foreach (ParticleSystem particle_system in particle_systems)
		{
			if (particle_system == null)
			{
				continue;
			}

			particle_system.Stop();

			if (clear)
			{
				particle_system.Clear();
			}
		}
	}

	/// <summary>
	/// Replaces whatever hangs under attach with the power-up's icon widget, placed on attach's
	/// origin.
	/// </summary>
	public static void attach_widget(PowerUpBase power_up, Transform attach)
	{
		if (power_up == null || attach == null)
		{
			return;
		}

		GameHelper.destroy_children(attach);
		MonoBehaviourSingleton<ResourceManager>.Instance.create(power_up.WidgetID, attach, true);
	}

	/// <summary>
	/// The centre of the sprite in its own local space, which its pivot moves off the origin.
	/// </summary>
	public static Vector3 local_center(UISprite sprite)
	{
		if (sprite == null)
		{
			return Vector3.zero;
		}

		switch (sprite.pivot)
		{
			case UIWidget.Pivot.Left:
				return new Vector3(sprite.width * 0.5f, 0f, 0f);
			case UIWidget.Pivot.Right:
				return new Vector3(-sprite.width * 0.5f, 0f, 0f);
			default:
				return Vector3.zero;
		}
	}
}
