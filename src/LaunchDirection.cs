/// <summary>
/// Direct launches toward the touch; Inverse launches away from it (a touch below the paddle).
/// </summary>
public enum LaunchDirection
{
	Direct = 0,
	Inverse
}
