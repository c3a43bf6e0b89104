using UnityEngine;

/// <summary>
/// Shows how to aim and launch the first time a ball waits for its launch.
/// </summary>
public class TutorialInputGesture : TutorialBase
{
	public static void register()
	{
		BallManager.on_ball_state_changed_event -= on_ball_state_changed_listener;
		BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
	}

	private static void on_ball_state_changed_listener(BallState state)
	{
		if (state == BallState.PendingLaunch)
		{
			show<TutorialInputGesture>();
		}
	}
}
