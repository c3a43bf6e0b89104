using UnityEngine;

/// <summary>
/// One of the two halves a slime boss splits into. It starts with the hit points the boss had left,
/// flies from the boss to its own cells, spawns the boss's minions when hit, and shares its hit
/// points with its sibling: a hit on one counts for both, so they die together.
/// </summary>
public class WorldObjectBossSlimeDoppelganger : WorldObjectBossSlimeBase
{
	[SerializeField]
	private float m_travel_duration = 0.5f;

	private Vector3 m_travel_start;
	private Vector3 m_travel_end;
	private float m_travel_time;

	public WorldObjectBossSlimeDoppelganger Sibling { get; set; }

	public override WorldObjectType WorldObjectType
	{
		get { return WorldObjectType.BossSlimeDoppelganger; }
	}

	/// <summary>
	/// Called right after the spawn (its save data is applied by then): takes the boss's minions and
	/// hit points, and flies from start_position to its cells.
	/// </summary>
	public void setup(Vector3 start_position, WorldObjectSaveDataSpawnable minion_spawnable_data, int hp)
	{
		m_minion_spawnable_data = minion_spawnable_data;
		CurrentHP = hp;

		m_travel_start = start_position;
		m_travel_end = Position;
		m_travel_time = 0f;
		transform.position = start_position;
		start_traveling();
	}

	public override void apply_damage(DamageEventData damage_event_data)
	{
		// The sibling is kept first: a killing hit resets this one's link.
		WorldObjectBossSlimeDoppelganger sibling = Sibling;

		base.apply_damage(damage_event_data);

		if (sibling != null && !sibling.IsMurdered && sibling.CurrentHP != CurrentHP)
		{
			sibling.share_hp(CurrentHP, damage_event_data);
		}
	}

	protected override void reset_data()
	{
		Sibling = null;
		m_travel_time = 0f;
		base.reset_data();
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if (!IsTraveling || Main.IsWorldPaused)
		{
			return;
		}

		m_travel_time += Time.deltaTime;
		float t = m_travel_duration > 0f ? m_travel_time / m_travel_duration : 1f;
		transform.position = Vector3.Lerp(m_travel_start, m_travel_end, t);

		if (t >= 1f)
		{
			stop_traveling();
		}
	}

	/// <summary>
	/// Takes over the sibling's hit points without a hit of its own; none left is a murder.
	/// </summary>
	private void share_hp(int hp, DamageEventData damage_event_data)
	{
		CurrentHP = Mathf.Max(hp, 0);

		if (CurrentHP == 0)
		{
			murder(damage_event_data);
		}
	}
}
