using CyveTor;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the touches InputManager reads into the game's InputState and the point in the world
/// under the finger. The state is worked out once a frame, after the updates, so every reader of
/// the next frame sees the same one; a state lasts at least a frame.
/// </summary>
public class InputHandler : MonoBehaviourSingleton<InputHandler>
{
	public static event Action<InputState, InputState> on_input_changed_event;

	/// <summary>
	/// A release ends a swipe when the touch went at least this far (screen pixels) ...
	/// </summary>
	[SerializeField] private float m_swipe_min_distance = 100f;

	/// <summary>
	/// ... within this many seconds.
	/// </summary>
	[SerializeField] private float m_swipe_max_duration = 0.3f;

	private TouchResult m_touch;
	private Vector2 m_touch_start_position;
	private float m_touch_start_time;

	public InputState InputState { get; private set; }

	public Vector2 WorldPoint { get; private set; }

	private void on_touch_result_listener(List<TouchResult> touch_results)
	{
		m_touch = touch_results.Count > 0 ? touch_results[0] : null;
	}

	private InputState read_state()
	{
		if (m_touch == null)
		{
			return InputState.Normal;
		}

		Camera camera = Main.Camera != null ? Main.Camera : Camera.main;
		WorldPoint = camera != null ? (Vector2)camera.ScreenToWorldPoint(m_touch.ScreenPosition) : m_touch.ScreenPosition;

		switch (m_touch.Phase)
		{
			case TouchResult.TouchPhase.Began:
				m_touch_start_position = m_touch.ScreenPosition;
				m_touch_start_time = Time.realtimeSinceStartup;
				return InputState.NewTouch;
			case TouchResult.TouchPhase.Moved:
				return InputState.Drag;
			case TouchResult.TouchPhase.Stationary:
				return InputState.Hold;
			default:
				bool is_swipe = Vector2.Distance(m_touch.ScreenPosition, m_touch_start_position) >= m_swipe_min_distance &&
					Time.realtimeSinceStartup - m_touch_start_time <= m_swipe_max_duration;
				return is_swipe ? InputState.SwipeRelease : InputState.Release;
		}
	}

	private bool is_blocked()
	{
		return Main.IsWorldPaused ||
			MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
			MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active();
	}

	private void LateUpdate()
	{
		InputState next_state = read_state();

		if (is_blocked())
		{
			next_state = InputState.None;
		}

		m_touch = null;

		if (next_state == InputState)
		{
			return;
		}

		InputState previous_state = InputState;
		InputState = next_state;

		if (on_input_changed_event != null)
		{
			on_input_changed_event(previous_state, next_state);
		}
	}

	private void Awake()
	{
		MonoBehaviourSingleton<InputHandler>.Instance = this;
		InputState = InputState.Normal;

		InputManager.OnTouchResultEvent += on_touch_result_listener;

		// The touches come from InputManager, made here if it is not there yet.
		_ = MonoBehaviourSingleton<InputManager>.Instance;
	}

	private void OnDestroy()
	{
		InputManager.OnTouchResultEvent -= on_touch_result_listener;
	}
}
