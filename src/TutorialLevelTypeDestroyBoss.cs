using UnityEngine;

/// <summary>
/// Explains the goal of the first level where the player must defeat the boss.
/// </summary>
public class TutorialLevelTypeDestroyBoss : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (CurrentLevelType == LevelType.DestroyBoss)
		{
			show<TutorialLevelTypeDestroyBoss>();
		}
	}
}
