using System;
using UnityEngine;

/// <summary>
/// One blast of the end-of-level celebration: it destroys what is left of the level, shakes the
/// camera and throws loot from its table variant out of its own position.
/// </summary>
public class LevelCelebrationExplosion : MonoBehaviour
{
	public static event Action on_level_celebration_explosion_start_event;

	[SerializeField]
	private VisualEffectMurderType m_visual_effect = VisualEffectMurderType.Explosion_00;
	[SerializeField]
	private SoundType m_sound = SoundType.EventCelebrationExplosion00;
	[SerializeField]
	private float m_camera_shake_intensity;
	[SerializeField]
	private float m_camera_shake_duration;

	/// <summary>
	/// Listeners hear the start before the level is cleared, so the balls leave first.
	/// </summary>
	public void explode(LootTableVariant loot_table_variant, int num_loot_rolls)
	{
		if (on_level_celebration_explosion_start_event != null)
		{
			on_level_celebration_explosion_start_event();
		}

		Vector3 position = transform.position;

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound);
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect, position);
		MonoBehaviourSingleton<CameraShaker>.Instance.shake(m_camera_shake_intensity, m_camera_shake_duration);

		MonoBehaviourSingleton<WorldObjectManager>.Instance.doom_all_world_objects(DamageType.LevelCelebration);

		for (int i = 0; i < num_loot_rolls; ++i)
		{
			MonoBehaviourSingleton<LootManager>.Instance.spawn_random(loot_table_variant, position, SpawnSource.Normal);
		}
	}
}
