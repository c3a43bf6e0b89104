/*
 * Projectile direction modes with explicit values; Random is 4, not 3.
 */
namespace Retro
{
	public enum ProjectileDirection
	{
		Invalid = -1,

		Direct = 0,
		Dumbfire = 1,
		Homing = 2,
		Random = 4
	}
}
