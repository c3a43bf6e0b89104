/// <summary>
/// The states an AI state machine can be in. The numbers are fixed (the AIStateTypeMapping enums of
/// the world objects give them their own names): the common states below 100, the lettered states
/// A to J from 100 on for what a particular enemy or boss does. UsePreviousState, as a state's next
/// state, returns to the state that was interrupted.
/// </summary>
public enum AIStateType
{
	Invalid = -1,

	Idle = 0,
	UsePreviousState = 1,
	Moving = 2,
	LaunchProjectile = 3,
	Die = 4,
	Hit = 5,
	Taunt = 6,
	RecoverLaunchProjectile = 7,
	MovePrep = 8,
	Transform = 9,
	AltIdle = 10,
	AltHit = 11,

	A = 100,
	B = 101,
	C = 102,
	D = 103,
	E = 104,
	F = 105,
	G = 106,
	H = 107,
	I = 108,
	J = 109
}
