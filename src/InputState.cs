/// <summary>
/// What the player's finger is doing, as InputHandler reads it each frame.
/// </summary>
public enum InputState
{
	/// <summary>
	/// Input does not reach the game: the world is paused or a popup or tutorial is up.
	/// </summary>
	None = 0,

	/// <summary>
	/// Nothing touches the screen.
	/// </summary>
	Normal,

	/// <summary>
	/// A touch has just begun.
	/// </summary>
	NewTouch,

	/// <summary>
	/// A touch rests in place.
	/// </summary>
	Hold,

	/// <summary>
	/// A touch moves.
	/// </summary>
	Drag,

	/// <summary>
	/// A touch has just lifted.
	/// </summary>
	Release,

	/// <summary>
	/// A touch has just lifted at the end of a quick, long stroke.
	/// </summary>
	SwipeRelease
}
