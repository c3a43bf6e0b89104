using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An objective about particular world objects of the level (its targets): done when every target
/// is off the list. Subclasses take a target off when it is destroyed or activated.
/// </summary>
public abstract class ObjectiveWorldObject : ObjectiveBase
{
	[SerializeField]
	private List<WorldObjectBase> m_targets = new List<WorldObjectBase>();

	public List<WorldObjectBase> Targets { get { return m_targets; } }

	public int TotalTargetCount { get; private set; }

	/// <summary>
	/// The share of targets done; with no targets the objective counts as done.
	/// </summary>
	public override float Progress
	{
		get { return TotalTargetCount > 0 ? (float)(TotalTargetCount - m_targets.Count) / TotalTargetCount : 1f; }
	}

	/// <summary>
	/// Drops targets the level no longer has and counts the rest.
	/// </summary>
	public override void setup()
	{
		m_targets.RemoveAll(x => x == null || !x.gameObject.activeInHierarchy);
		TotalTargetCount = m_targets.Count;
	}

	/// <summary>
	/// Dooms every target left; the ones that activate when they die (switch, chest) activate.
	/// </summary>
	public override void debug_complete()
	{
		foreach (WorldObjectBase target in m_targets.ToArray())
		{
			MonoBehaviourSingleton<WorldObjectManager>.Instance.doom_world_object(target, DamageType.Impact);
		}
	}

	private void Awake()
	{
		TotalTargetCount = m_targets.Count;
	}
}
