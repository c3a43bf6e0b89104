/*
 * Score tiers Zero to Three take 0 to 3, and Invalid is -1.
 */
namespace Retro
{
	public enum ScoreTier
	{
		Invalid = -1,

		Zero = 0,
		One,
		Two,
		Three
	}
}
