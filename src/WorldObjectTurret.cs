/*
 * A turret that fires projectiles on a timer. on_spawned schedules the first launch after a random
 * delay between zero and LaunchDelay. Each launch_projectile then activates while a ball is in
 * play and reschedules itself through GameHelperBoA.wait_while_paused. The loop ends once the
 * turret has no HP left and is not invulnerable.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileLauncherData))]
public class WorldObjectTurret : WorldObjectActive
{
    private ProjectileLauncherData m_projectile_launcher_data;
    private float m_launch_timer = 0;

    public override WorldObjectType WorldObjectType
    {
        get { return WorldObjectType.Turret; }
    }

    public ProjectileLauncherData ProjectileLauncherData
    {
        get { return m_projectile_launcher_data; }
    }

    protected override void on_spawned()
    {
        base.on_spawned();

        if (m_projectile_launcher_data == null)
        {
            return;
        }

        m_launch_timer = Random.Range(0f, m_projectile_launcher_data.LaunchDelay.Value);

        GameHelperBoA.wait_while_paused(this, launch_projectile, m_launch_timer, false);
    }

    /// <summary>
    /// Invalid projectile data returns false and leaves the launcher unset, so on_spawned schedules
    /// no launches.
    /// </summary>
    protected override bool apply_sub_class_data(WorldObjectSaveData data)
    {
        if (data.ProjectileData.IsValid == false)
        {
            return false;
        }

        m_projectile_launcher_data = GetComponent<ProjectileLauncherData>();
        m_projectile_launcher_data.apply_data(data.ProjectileData);
        return true;
    }

    protected override void fetch_dynamic_dificulty_floats()
    {
        base.fetch_dynamic_dificulty_floats();
        DynamicDifficultyFloats.AddRange(m_projectile_launcher_data.fetch_dynamic_dificulty_floats());
    }

    protected override void on_activate()
    {
        MonoBehaviourSingleton<ProjectileManager>.Instance.spawn_projectiles(m_projectile_launcher_data, Position, SpawnSource.Normal);
    }

    /// <summary>
    /// When no ball is in play, the timer keeps its last value, the random first delay or
    /// LaunchDelay, and the check retries after it.
    /// </summary>
    private void launch_projectile()
    {
        if (Vitality != Vitality.Invulnerable && CurrentHP <= 0)
        {
            return;
        }

        if (MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.InPlay)
        {
            activate();
            m_launch_timer = m_projectile_launcher_data.LaunchDelay.Value;
        }

        GameHelperBoA.wait_while_paused(this, launch_projectile, m_launch_timer, false);
    }
}
