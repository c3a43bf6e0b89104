using UnityEngine;

/// <summary>
/// Explains the slow field the first time the player uses it.
/// </summary>
public class TutorialPowerUpSlowField : TutorialBase
{
	public static void register()
	{
		PowerUpBase.on_power_up_activation_start_event -= on_power_up_activation_start_listener;
		PowerUpBase.on_power_up_activation_start_event += on_power_up_activation_start_listener;
	}

	private static void on_power_up_activation_start_listener(PowerUpBase power_up)
	{
		if (power_up is PowerUpSlowField)
		{
			show<TutorialPowerUpSlowField>();
		}
	}
}
