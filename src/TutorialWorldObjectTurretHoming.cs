using UnityEngine;

/// <summary>
/// Introduces the turret that aims at the paddle in the first level that holds one.
/// </summary>
public class TutorialWorldObjectTurretHoming : TutorialBase
{
	public static void register()
	{
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
	}

	private static void on_level_setup_complete_listener()
	{
		if (level_has(x => x is WorldObjectTurret && is_homing((WorldObjectTurret)x)))
		{
			show<TutorialWorldObjectTurretHoming>();
		}
	}

	/// <summary>
	/// A homing turret aims at the player (where the paddle is, or was at launch).
	/// </summary>
	public static bool is_homing(WorldObjectTurret turret)
	{
		ProjectileTargetType target_type = turret.ProjectileLauncherData.ProjectileTargetType;
		return target_type == ProjectileTargetType.Player || target_type == ProjectileTargetType.PlayerPositionAtLaunch;
	}
}
