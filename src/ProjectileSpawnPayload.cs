/*
 * Carries everything on_spawned needs to launch one projectile. The constructor fills the type,
 * homing mode and the difficulty-scaled speed and status duration from launcher data. It defaults
 * to straight down, no rotation and no target, and callers can change the public fields before
 * passing the payload on.
 */
using UnityEngine;

public struct ProjectileSpawnPayload
{ 
    public ProjectileType ProjectileType;

    public SpawnSource Source;

    public ProjectileHomingType HomingType;

    public Vector3 Origin;

    public Vector2 Direction;

    public Quaternion Rotation;

    public Transform Target;

    public float Speed;

    public float StatusEffectDuration;

    public ProjectileSpawnPayload(ProjectileLauncherData launcher_data, Vector3 origin_position, SpawnSource source)
    {
        ProjectileType = launcher_data.ProjectileType;
        HomingType = launcher_data.ProjectileHomingType;
        Source = source;
        Origin = origin_position;
        Direction = new Vector2(0f, -1f);
        Rotation = Quaternion.identity;
        Target = null;
        Speed = launcher_data.ProjectileSpeed.Value;
        StatusEffectDuration = launcher_data.StatusEffectDuration.Value;
    }
}
