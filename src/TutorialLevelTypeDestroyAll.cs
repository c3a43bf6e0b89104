using UnityEngine;

/// <summary>
/// Explains the goal of the first level where the player must destroy every object.
/// </summary>
public class TutorialLevelTypeDestroyAll : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (CurrentLevelType == LevelType.DestroyAll)
		{
			show<TutorialLevelTypeDestroyAll>();
		}
	}
}
