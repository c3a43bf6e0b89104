using UnityEngine;

/// <summary>
/// Introduces the desert kingdom's spawner in the first level that holds one.
/// </summary>
public class TutorialWorldObjectSpawnerDesert : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (level_has(x => x.WorldObjectType == WorldObjectType.Spawner && CurrentLevelKingdomType == KingdomType.Desert))
		{
			show<TutorialWorldObjectSpawnerDesert>();
		}
	}
}
