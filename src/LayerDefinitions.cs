/// <summary>
/// The engine layers the game puts its objects on (the first user layer is 8). Physics queries
/// build their masks from these, and the HUD moves between the two UI layers to draw above or
/// below popups. Prefabs must use the same numbers.
/// </summary>
public static class LayerDefinitions {
	public const int WorldObject = 8;
	public const int WorldBounds = 9;
	public const int Projectile = 10;
	public const int Paddle = 11;
	public const int UIUpper = 12;
	public const int UILower = 13;
}
