/*
 * Beam visual effects: Lightning 0, FireLightning 1, Invalid -1.
 */
namespace Retro
{
	public enum VisualEffectBeamType
	{
		Invalid = -1,

		Lightning = 0,
		FireLightning = 1
	}
}
