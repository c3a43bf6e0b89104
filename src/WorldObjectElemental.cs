using UnityEngine;

/// <summary>
/// A brick that carries a power-up type (PowerUpType), set by the level's save data.
/// </summary>
public class WorldObjectElemental : WorldObjectBase
{
	[SerializeField]
	private PlayerResourceType m_power_up_type = PlayerResourceType.PowerUpInvalid;

	public override WorldObjectType WorldObjectType { get { return WorldObjectType.Elemental; } }

	public PlayerResourceType PowerUpType { get { return m_power_up_type; } }

	/// <summary>
	/// Only a real power-up suits; the save data reports anything below the power-ups as Invalid.
	/// </summary>
	protected override bool apply_sub_class_data(WorldObjectSaveData data)
	{
		m_power_up_type = data.PowerUpType;
		return m_power_up_type > PlayerResourceType.PowerUpInvalid;
	}
}
