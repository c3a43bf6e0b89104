using UnityEngine;

/// <summary>
/// A brick that takes hits on one side only, the side AnisotropicDirection names; hits on the
/// other sides, and hits with no known contact side, leave it whole. The side comes from the
/// level's save data.
/// </summary>
public class WorldObjectAnisotropic : WorldObjectBase
{
	[SerializeField]
	private WorldObjectDirection m_anisotropic_direction = WorldObjectDirection.Down;

	public override WorldObjectType WorldObjectType { get { return WorldObjectType.Anisotropic; } }

	public WorldObjectDirection AnisotropicDirection { get { return m_anisotropic_direction; } }

	/// <summary>
	/// The contact normal points away from the brick, so it names the side that was hit.
	/// </summary>
	public override bool can_be_damaged(DamageEventData damage_event_data)
	{
		if (!base.can_be_damaged(damage_event_data) || !damage_event_data.Normal.HasValue)
		{
			return false;
		}

		Vector2 normal = damage_event_data.Normal.Value;

		switch (m_anisotropic_direction)
		{
			case WorldObjectDirection.Down:
				return normal.y < 0f && Mathf.Abs(normal.y) >= Mathf.Abs(normal.x);
			case WorldObjectDirection.Up:
				return normal.y > 0f && Mathf.Abs(normal.y) >= Mathf.Abs(normal.x);
			case WorldObjectDirection.Left:
				return normal.x < 0f && Mathf.Abs(normal.x) >= Mathf.Abs(normal.y);
			case WorldObjectDirection.Right:
				return normal.x > 0f && Mathf.Abs(normal.x) >= Mathf.Abs(normal.y);
			default:
				return false;
		}
	}

	protected override bool apply_sub_class_data(WorldObjectSaveData data)
	{
		m_anisotropic_direction = data.Direction;
		return m_anisotropic_direction != WorldObjectDirection.None;
	}
}
