/// <summary>Where in the game an interstitial ad may be shown.</summary>
public enum InterstitialPlacement {
	Debug,
	GameStart,
	Idle,
	LevelAttempt,
	LevelComplete,
	QuitGame
}
