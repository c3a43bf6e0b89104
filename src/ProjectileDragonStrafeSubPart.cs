/*
 * A projectile sub-part that scatters lightning effects along its path. While the world is
 * unpaused, it spawns an effect at a jittered copy of its position, then waits a random interval
 * between the min and max before the next one. The timer is zeroed in OnEnable, so the first
 * effect appears on the first unpaused frame after each enable.
 */
using UnityEngine;

public class ProjectileDragonStrafeSubPart : ProjectileSubPart
{ 
    [SerializeField]
    private Vector3 m_fx_spawn_location_range = Vector3.zero;

    [SerializeField]
    private float m_fx_spawn_frequency_min = 0.1f;

    [SerializeField]
    private float m_fx_spawn_frequency_max = 0.5f;

    private float m_time_to_visual_effect;

    private void OnEnable()
    {
        m_time_to_visual_effect = 0.0f;
    }

    private void Update()
    {
        if(Main.IsWorldPaused)
        {
            return;
        }

        if(m_time_to_visual_effect > 0.0f)
        {
            m_time_to_visual_effect -= Time.deltaTime;
            return;
        }

        Vector3 spawn_position = transform.position;
        MathHelper.jitter(ref spawn_position, m_fx_spawn_location_range);

        MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectMiscellaneousType.StrafeLightning, spawn_position);
        m_time_to_visual_effect = Random.Range(m_fx_spawn_frequency_min, m_fx_spawn_frequency_max);
    }
}
