using UnityEngine;

/// <summary>
/// Introduces the lava minion, the lava kingdom's 2x2 enemy in the first level that holds one.
/// </summary>
public class TutorialWorldObjectEnemyLava2x2 : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (level_has(x => x.WorldObjectType == WorldObjectType.Enemy && x.Footprint == Footprint._2x2 && CurrentLevelKingdomType == KingdomType.Lava))
		{
			show<TutorialWorldObjectEnemyLava2x2>();
		}
	}
}
