using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What one loot pickup gave: the loot itself, the resources it granted and where it was picked up,
/// on screen and in the world.
/// </summary>
public class LootEventData
{
	public LootBase Loot { get; set; }

	public List<PlayerResourceChangeData> PlayerResources { get; set; }

	public Vector2 ScreenPosition { get; set; }

	public Vector3 WorldPosition { get; set; }
}
