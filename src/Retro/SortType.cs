/*
 * Sort orderings, with None at 0 so it is the enum's default value.
 */
namespace Retro
{
	public enum SortType
	{
		None = 0,
		DisplayName,
		ObjectName,
		Weight
	}
}
