/*
 * Projectile target kinds, counting up from None 0 to Cell 5.
 */
namespace Retro
{
	public enum ProjectileTargetType
	{
		Invalid = -1,

		None = 0,
		Player,
		WorldObjectType,
		Random,
		PlayerPositionAtLaunch,
		Cell,
	}
}
