using UnityEngine;

namespace CyveTor {
	/// <summary>
	/// One touch as InputManager read it this frame: where it is on the screen, how far it moved
	/// since the last frame and at what point of its life it is.
	/// </summary>
	public class TouchResult
	{
		public enum TouchPhase
		{
			Began,
			Moved,
			Stationary,
			Ended
		}

		public int FingerId { get; private set; }
		public Vector2 ScreenPosition { get; private set; }
		public Vector2 DeltaPosition { get; private set; }
		public TouchPhase Phase { get; private set; }

		public TouchResult(int finger_id, Vector2 screen_position, Vector2 delta_position, TouchPhase phase)
		{
			FingerId = finger_id;
			ScreenPosition = screen_position;
			DeltaPosition = delta_position;
			Phase = phase;
		}
	}
}
