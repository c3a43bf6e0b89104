using UnityEngine;

/// <summary>
/// A block that blows: its AirJet pushes balls along Direction, over the cells from the block to
/// the edge of the grid. The direction comes from the level's save data.
/// </summary>
public class WorldObjectAirJet : WorldObjectBase
{
	[SerializeField]
	private WorldObjectDirection m_direction = WorldObjectDirection.Up;

	/// <summary>
	/// The push on a ball inside the jet, in units per second.
	/// </summary>
	[SerializeField]
	private float m_force = 1f;

	private AirJet m_air_jet;

	public override WorldObjectType WorldObjectType { get { return WorldObjectType.AirJet; } }

	public WorldObjectDirection Direction { get { return m_direction; } }

	protected override bool apply_sub_class_data(WorldObjectSaveData data)
	{
		m_direction = data.Direction;
		return m_direction != WorldObjectDirection.None;
	}

	/// <summary>
	/// Aims the jet: it reaches from the next cell to the grid's edge.
	/// </summary>
	protected override void on_spawned()
	{
		base.on_spawned();

		if (m_air_jet == null)
		{
			m_air_jet = GetComponentInChildren<AirJet>(true);
		}

		if (m_air_jet == null || RootCell == null)
		{
			return;
		}

		Vector2 push = Vector2.zero;
		int range = 0;

		switch (m_direction)
		{
			case WorldObjectDirection.Down:
				push = Vector2.down;
				range = RootCell.Row;
				break;
			case WorldObjectDirection.Up:
				push = Vector2.up;
				range = LevelCells.NUM_ROWS - RootCell.Row - 1;
				break;
			case WorldObjectDirection.Left:
				push = Vector2.left;
				range = RootCell.Column;
				break;
			case WorldObjectDirection.Right:
				push = Vector2.right;
				range = LevelCells.NUM_COLUMNS - RootCell.Column - 1;
				break;
		}

		m_air_jet.resize(m_direction, range);
		m_air_jet.Force = push * m_force;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		if (m_air_jet != null)
		{
			m_air_jet.reset();
		}
	}
}
