using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends flyoffs: one at a time from an origin, or a batch of resource flyoffs to the top HUD
/// counter of the resource, which waits for them before it counts the new amount. Flyoffs are
/// made from the prefabs UIPrefabReferences maps and reused once done.
/// </summary>
public class FlyoffManager : MonoBehaviourSingleton<FlyoffManager>
{
	/// <summary>
	/// A batch never sends more flyoffs than this, however large the amount.
	/// </summary>
	private const int MAX_FLYOFFS = 10;

	private Dictionary<Type, List<FlyoffBase>> m_flyoffs = new Dictionary<Type, List<FlyoffBase>>();

	public void show_flyoff<T>(Choreography.Options options) where T : FlyoffBase
	{
		FlyoffBase flyoff = get_flyoff<T>();

		if (flyoff != null)
		{
			flyoff.play(options, null);
		}
	}

	/// <summary>
	/// Seconds from sending count flyoffs of type T together until the last one is done; 0 when
	/// T has no prefab.
	/// </summary>
	public float get_flyoff_duration<T>(int count) where T : FlyoffBase
	{
		FlyoffBase flyoff = get_flyoff<T>();

		if (flyoff == null)
		{
			return 0f;
		}

		return flyoff.Duration + Mathf.Max(0, count - 1) * flyoff.Interval;
	}

	/// <summary>
	/// True while a flyoff carrying the resource is in the air.
	/// </summary>
	public bool is_any_active(PlayerResourceType resource_type)
	{
		foreach (List<FlyoffBase> flyoffs in m_flyoffs.Values)
		{
			foreach (FlyoffBase flyoff in flyoffs)
			{
				if (flyoff != null && flyoff.IsFlying && flyoff.PlayerResourceType == resource_type)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Sends the amount of the resource from a popup's origin to its counter after delay seconds;
	/// the counter is brought in front of the popup until it has counted the amount and the popup
	/// has closed. Returns the seconds until the last flyoff arrives, delay included.
	/// </summary>
	public float show_popup_resource_flyoffs(PopupBase popup, PlayerResourceType resource_type, int amount, float delay, Transform origin)
	{
		switch (resource_type)
		{
			case PlayerResourceType.CurrencyPremium:
				return send<FlyoffPopupCurrencyPremium00, FlyoffPopupCurrencyPremium01>(resource_type, amount, delay, origin, popup);
			case PlayerResourceType.Lives:
				return send<FlyoffPopupLives, FlyoffPopupLives>(resource_type, amount, delay, origin, popup);
			default:
				return send<FlyoffPopupPowerUp, FlyoffPopupPowerUp>(resource_type, amount, delay, origin, popup);
		}
	}

	/// <summary>
	/// Sends the amount of T's resource from a point of the screen to its counter after delay
	/// seconds.
	/// </summary>
	public void show_resource_flyoffs<T>(int amount, float delay, Vector2 screen_position) where T : FlyoffBase
	{
		Transform origin = GameHelper.add_child<Transform>(this, "FlyoffOrigin");
		Camera ui_camera = get_ui_camera();
		Vector3 screen_point = new Vector3(screen_position.x, screen_position.y, 0f);
		origin.position = ui_camera != null ? ui_camera.ScreenToWorldPoint(screen_point) : screen_point;

		FlyoffBase flyoff = get_flyoff<T>();
		PlayerResourceType resource_type = flyoff != null ? flyoff.PlayerResourceType : PlayerResourceType.Invalid;
		float duration = send<T, T>(resource_type, amount, delay, origin, null);

		Destroy(origin.gameObject, duration + 0.1f);
	}

	/// <summary>
	/// Sends min(amount, MAX_FLYOFFS) flyoffs, alternating between the two types, to the counter
	/// of the resource; the counter waits (paused) until the last arrives. Sent from a popup, the
	/// counter comes in front of it.
	/// </summary>
	private float send<T0, T1>(PlayerResourceType resource_type, int amount, float delay, Transform origin, PopupBase popup) where T0 : FlyoffBase where T1 : FlyoffBase
	{
		int count = Mathf.Clamp(Mathf.Abs(amount), 1, MAX_FLYOFFS);
		float duration = get_flyoff_duration<T0>(count);

		if (duration <= 0f)
		{
			return delay;
		}

		HUDTop hud_top = MonoBehaviourSingleton<UIManager>.Instance.HUDTop;
		WidgetPlayerResource widget = hud_top != null ? hud_top.get_widget(resource_type) : null;

		if (widget != null && !widget.Paused)
		{
			widget.pause(popup != null ? Mathf.Max(delay, 0.01f) : -1f);
		}

		StartCoroutine(send_coroutine<T0, T1>(count, delay, origin, widget, popup));

		return delay + duration;
	}

	private IEnumerator send_coroutine<T0, T1>(int count, float delay, Transform origin, WidgetPlayerResource widget, PopupBase popup) where T0 : FlyoffBase where T1 : FlyoffBase
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		int arrived = 0;

		for (int i = 0; i < count; i++)
		{
			FlyoffBase flyoff = i % 2 == 0 ? (FlyoffBase)get_flyoff<T0>() : get_flyoff<T1>();

			if (flyoff == null)
			{
				++arrived;
				continue;
			}

			Choreography.Options options = new Choreography.Options();
			options.ChoreographyOrigin = origin;
			options.BezierOptions.Start = origin;

			if (widget != null)
			{
				options.BezierOptions.End = widget.FlyoffDestination;
				options.BezierOptions.IsEndMoving = true;
			}

			flyoff.play(options, () => { ++arrived; });

			yield return new WaitForSeconds(flyoff.Interval);
		}

		while (arrived < count)
		{
			yield return null;
		}

		if (widget == null)
		{
			yield break;
		}

		// The counter counts the amount now, every pause on it released.
		while (widget.Paused)
		{
			widget.unpause();
		}

		if (popup != null)
		{
			yield return null;

			while (widget.IsDisplayUpdating || popup.IsShowing)
			{
				yield return null;
			}

			widget.restore_parent();
		}
	}

	/// <summary>
	/// An idle flyoff of type T, made from its prefab under this object when none is idle; null
	/// when T has no prefab.
	/// </summary>
	private T get_flyoff<T>() where T : FlyoffBase
	{
		List<FlyoffBase> flyoffs;

		if (!m_flyoffs.TryGetValue(typeof(T), out flyoffs))
		{
			flyoffs = new List<FlyoffBase>();
			m_flyoffs[typeof(T)] = flyoffs;
		}

		flyoffs.RemoveAll(x => x == null);

		foreach (FlyoffBase flyoff in flyoffs)
		{
			if (!flyoff.IsFlying)
			{
				return (T)flyoff;
			}
		}

		T new_flyoff = UIPrefabReferences.instantiate<T>(transform);

		if (new_flyoff != null)
		{
			NGUITools.SetActive(new_flyoff, false);
			flyoffs.Add(new_flyoff);
		}

		return new_flyoff;
	}

	private Camera get_ui_camera()
	{
		UICamera ui_camera = FindObjectOfType<UICamera>();
		Camera camera = ui_camera != null ? ui_camera.GetComponent<Camera>() : null;
		return camera != null ? camera : Camera.main;
	}
}
