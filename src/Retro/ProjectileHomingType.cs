/*
 * Projectile homing modes, with Invalid -1 meaning none chosen.
 */
namespace Retro
{
    public enum ProjectileHomingType
    {
        Invalid = -1,

        PinPoint = 0,
        Approximately = 1
    }
}
