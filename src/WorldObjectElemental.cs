#if WIP_F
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
	/// The save data reports anything that is not a power-up as Invalid, which does not suit.
	/// </summary>
	protected override bool apply_sub_class_data(WorldObjectSaveData data)
	{
		m_power_up_type = data.PowerUpType;
		return m_power_up_type != PlayerResourceType.Invalid;
	}
}
#endif
