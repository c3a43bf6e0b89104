/// <summary>
/// Why a level was left; listeners turn it into the matching PlayerResourceSource or metric.
/// </summary>
public enum LevelQuitSource
{
	Button = 0,
	ExitDome,
	LevelAbandoned,
	LevelComplete,
	LevelFailed,
	LevelRetry
}
