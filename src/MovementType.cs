/// <summary>
/// How an AIStateMovement moves its enemy: Patrol walks the enemy's waypoints cell by cell, there
/// and back.
/// </summary>
public enum MovementType
{
	Invalid = -1,

	Patrol = 0
}
