using UnityEngine;

/// <summary>
/// Introduces the tentacle, the fishing kingdom's 1x2 enemy in the first level that holds one.
/// </summary>
public class TutorialWorldObjectEnemyFishing1x2 : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (level_has(x => x.WorldObjectType == WorldObjectType.Enemy && x.Footprint == Footprint._1x2 && CurrentLevelKingdomType == KingdomType.Fishing))
		{
			show<TutorialWorldObjectEnemyFishing1x2>();
		}
	}
}
