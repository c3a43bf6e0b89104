using UnityEngine;

/// <summary>
/// One hit: who dealt it (Culprit), who took it (Victim, filled in by the one hit), its kind and
/// amount, and where it came from when that is known. A negative Amount heals. A struct, so each
/// receiver works on its own copy.
/// </summary>
public struct DamageEventData
{
	public MonoBehaviour Culprit { get; set; }

	public MonoBehaviour Victim { get; set; }

	public DamageType DamageType { get; set; }

	public int Amount { get; set; }

	/// <summary>
	/// The way the hit travelled, when it had one.
	/// </summary>
	public Vector2? Direction { get; set; }

	/// <summary>
	/// The surface normal at the contact, pointing away from the one hit.
	/// </summary>
	public Vector2? Normal { get; set; }

	public Vector3? ContactPoint { get; set; }
}
