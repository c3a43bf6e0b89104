using UnityEngine;

/// <summary>
/// Explains the goal of the first level where the player must rescue the captives.
/// </summary>
public class TutorialLevelTypeRescueTargets : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (CurrentLevelType == LevelType.RescueTargets)
		{
			show<TutorialLevelTypeRescueTargets>();
		}
	}
}
