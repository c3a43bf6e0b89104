using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the pooled effect prefab mapped to each effect type and takes it back when its life span
/// ends. A type without a mapping (or Invalid) spawns nothing and returns null.
/// </summary>
public class VisualEffectsManager : MonoBehaviourSingleton<VisualEffectsManager>
{
	/// <summary>
	/// One prefab per effect type; Type holds the enum value of the list's effect kind.
	/// </summary>
	[Serializable]
	private class EffectMapping
	{
		[SerializeField]
		private int m_type = -1;
		[SerializeField]
		private ResourceID m_resource_id;

		public int Type { get { return m_type; } }
		public ResourceID ResourceID { get { return m_resource_id; } }
	}

	[SerializeField]
	private Transform m_temp_object_container;
	[SerializeField]
	private List<EffectMapping> m_murder_effects;
	[SerializeField]
	private List<EffectMapping> m_impact_effects;
	[SerializeField]
	private List<EffectMapping> m_miscellaneous_effects;
	[SerializeField]
	private List<EffectMapping> m_beam_effects;
	[SerializeField]
	private List<EffectMapping> m_status_effects;

	public VisualEffectBase spawn_visual_effect(VisualEffectMurderType type, Vector3 position)
	{
		return spawn(m_murder_effects, (int)type, position, null, 0f);
	}

	public VisualEffectBase spawn_visual_effect(VisualEffectImpactType type, Vector3 position)
	{
		return spawn(m_impact_effects, (int)type, position, null, 0f);
	}

	/// <summary>
	/// A positive duration keeps the effect alive that long instead of its own life span.
	/// </summary>
	public VisualEffectBase spawn_visual_effect(VisualEffectMiscellaneousType type, Vector3 position, float duration = 0f)
	{
		return spawn(m_miscellaneous_effects, (int)type, position, null, duration);
	}

	/// <summary>
	/// The beam follows its origin and ends at target.
	/// </summary>
	public VisualEffectBase spawn_visual_effect(VisualEffectBeamType type, Transform origin, Vector3 target)
	{
		VisualEffectBase effect = spawn(m_beam_effects, (int)type, origin.position, origin, 0f);

		if (effect != null)
		{
			effect.Target = target;
		}

		return effect;
	}

	/// <summary>
	/// Status effects sit on the attach point and move with it.
	/// </summary>
	public VisualEffectBase spawn_visual_effect(VisualEffectStatusType type, Transform attach_point)
	{
		return spawn(m_status_effects, (int)type, attach_point.position, attach_point, 0f);
	}

	public void recycle(VisualEffectBase effect)
	{
		effect.gameObject.SetActive(false);
		MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(effect);
	}

	private VisualEffectBase spawn(List<EffectMapping> mappings, int type, Vector3 position, Transform parent, float duration)
	{
		if (type == -1)
		{
			return null;
		}

		EffectMapping mapping = mappings.Find(x => x.Type == type);

		if (mapping == null)
		{
			return null;
		}

		VisualEffectBase effect = MonoBehaviourSingleton<ResourceManager>.Instance.create<VisualEffectBase>(mapping.ResourceID, parent != null ? parent : m_temp_object_container);

		if (effect == null)
		{
			return null;
		}

		effect.ResourceID = mapping.ResourceID.ID;
		effect.Position = position;
		effect.gameObject.SetActive(true);
		effect.play(duration);

		return effect;
	}

	private void Awake()
	{
		MonoBehaviourSingleton<VisualEffectsManager>.Instance = this;
	}
}
