using UnityEngine;

/// <summary>
/// Introduces the explosive object in the first level that holds one.
/// </summary>
public class TutorialWorldObjectExplosive : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (level_has(x => x.WorldObjectType == WorldObjectType.Explosive))
		{
			show<TutorialWorldObjectExplosive>();
		}
	}
}
