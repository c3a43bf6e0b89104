using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyveTor {
	/// <summary>
	/// Reads the touch screen each frame (one finger: the device's first touch, as the pointer
	/// reports it) and tells its listeners about every frame that has a touch.
	/// </summary>
	public class InputManager : MonoBehaviourSingleton<InputManager>
	{
		public static event Action<List<TouchResult>> OnTouchResultEvent;

		private List<TouchResult> m_touch_results = new List<TouchResult>();
		private bool m_was_down;
		private Vector2 m_last_position;

		private void Update()
		{
			bool down = Input.GetMouseButton(0);

			if (!down && !m_was_down)
			{
				return;
			}

			Vector2 position = Input.mousePosition;
			Vector2 delta = m_was_down ? position - m_last_position : Vector2.zero;
			TouchResult.TouchPhase phase;

			if (!m_was_down)
			{
				phase = TouchResult.TouchPhase.Began;
			}
			else if (!down)
			{
				phase = TouchResult.TouchPhase.Ended;
			}
			else
			{
				phase = delta.sqrMagnitude > 0f ? TouchResult.TouchPhase.Moved : TouchResult.TouchPhase.Stationary;
			}

			m_was_down = down;
			m_last_position = position;

			m_touch_results.Clear();
			m_touch_results.Add(new TouchResult(0, position, delta, phase));

			if (OnTouchResultEvent != null)
			{
				OnTouchResultEvent(m_touch_results);
			}
		}

		private void Awake()
		{
			MonoBehaviourSingleton<InputManager>.Instance = this;
		}
	}
}
