using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects (type and vitality, by weight) that dynamic difficulty may put in place of an object
/// marked with this table's variant. setup must run before the entries are picked from.
/// </summary>
public class DynamicWorldObjectTable : MonoBehaviour
{
	[SerializeField]
	private DynamicWorldObjectTableVariant m_variant = DynamicWorldObjectTableVariant.Invalid;
	[SerializeField]
	private List<Entry> m_entries = new List<Entry>();

	public DynamicWorldObjectTableVariant DynamicWorldObjectTableVariant { get { return m_variant; } }

	public List<Entry> Entries { get { return m_entries; } }

	public void setup()
	{
		m_entries.ForEach(x => x.setup());
	}

	/// <summary>
	/// One object the table offers. Weight is the one set up for play: zero when the object cannot
	/// be made in the footprint dynamic difficulty swaps.
	/// </summary>
	[Serializable]
	public class Entry : IWeightedObject
	{
		[SerializeField]
		private WorldObjectType m_world_object_type = WorldObjectType.Invalid;
		[SerializeField]
		private Vitality m_vitality = Vitality.One;
		[SerializeField]
		private int m_weight;

		private int m_adjusted_weight;

		public WorldObjectType WorldObjectType { get { return m_world_object_type; } }

		/// <summary>
		/// VariantA and VariantB are read from the A/B variables ("Type.VariantA").
		/// </summary>
		public Vitality Vitality
		{
			get
			{
				if (m_vitality == Vitality.VariantA || m_vitality == Vitality.VariantB)
				{
					return (Vitality)ABVariables.get_object_vitality(m_world_object_type.ToString() + "." + m_vitality.ToString());
				}

				return m_vitality;
			}
		}

		public int Weight { get { return m_adjusted_weight; } }

		public void setup()
		{
			ResourceID resource_id = MonoBehaviourSingleton<WorldObjectManager>.Instance.fetch_resource_id(m_world_object_type, DynamicDifficultyManager.VALID_FOOTPRINT);
			m_adjusted_weight = resource_id != null ? m_weight : 0;
		}
	}
}
