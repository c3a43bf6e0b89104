/*
 * Object directions: None is -1, the vertical pair takes 0 and 1, and the horizontal pair takes 2
 * and 3.
 */
namespace Retro
{
	public enum WorldObjectDirection
	{
		None = -1,

		Down = 0,
		Up = 1,

		Left = 2,
		Right = 3
	}
}
