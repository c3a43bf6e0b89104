using UnityEngine;

/// <summary>
/// Explains the magic missile the first time the player uses it.
/// </summary>
public class TutorialPowerUpMagicMissile : TutorialBase
{
	public static void register()
	{
		PowerUpBase.on_power_up_activation_start_event -= on_power_up_activation_start_listener;
		PowerUpBase.on_power_up_activation_start_event += on_power_up_activation_start_listener;
	}

	private static void on_power_up_activation_start_listener(PowerUpBase power_up)
	{
		if (power_up is PowerUpMagicMissile)
		{
			show<TutorialPowerUpMagicMissile>();
		}
	}
}
