/// <summary>
/// States BallManager raises through on_ball_state_changed_event. It sets only Idle, PendingLaunch
/// and InPlay; the other names are the moments listeners wait for and share those values:
/// Initial (nothing launched yet), Initialized, Inactive, Launched and OUT_OF_BOUNDS (the balls are
/// gone, e.g. the last ball was lost with none left) all read as Idle. Idle is the default, so a
/// fresh manager reads Idle until the first ball is prepared.
/// </summary>
public enum BallState
{
	Idle = 0,
	PendingLaunch = 1,
	InPlay = 2,

	Initial = Idle,
	Initialized = Idle,
	Inactive = Idle,
	Launched = Idle,
	OUT_OF_BOUNDS = Idle
}
