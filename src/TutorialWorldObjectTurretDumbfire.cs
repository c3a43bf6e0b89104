using UnityEngine;

/// <summary>
/// Introduces the turret that fires straight ahead in the first level that holds one.
/// </summary>
public class TutorialWorldObjectTurretDumbfire : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (level_has(x => x is WorldObjectTurret && !TutorialWorldObjectTurretHoming.is_homing((WorldObjectTurret)x)))
		{
			show<TutorialWorldObjectTurretDumbfire>();
		}
	}
}
