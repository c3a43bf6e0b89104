/*
 * Power-up activation kinds; BallLaunch and Inventory are aliases sharing PreLevel's value 0.
 */
namespace Retro
{
    public enum PowerUpActivationType
    {
        Invalid = -1,

		PreLevel = 0,
		PreLaunch = 1,
		Loot = 2,
		BallLaunch = PreLevel,
		Inventory = PreLevel
    }
}
