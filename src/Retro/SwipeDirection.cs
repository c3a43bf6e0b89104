namespace Retro
{
	/// <summary>
	/// Swipe direction enumeration.
	/// </summary>
	public enum SwipeDirection
	{
		/// <summary>
		/// Not swiping.
		/// </summary>
		None = 0,

		/// <summary>
		/// Swiping up.
		/// </summary>
		Up,

		/// <summary>
		/// Swiping down.
		/// </summary>
		Down,

		/// <summary>
		/// Swiping left.
		/// </summary>
		Left,

		/// <summary>
		/// Swiping right.
		/// </summary>
		Right
	}
}
