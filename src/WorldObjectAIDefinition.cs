/*
 * Holds the inspector-set AI setup for one world object kind: its type, footprint, vitality and a
 * list that pairs each AI variant with a state machine resource. get_ai_state_machine_resource_id
 * looks up a variant's resource and falls back to the first listed entry.
 */
using UnityEngine;
using System;


public class WorldObjectAIDefinition : MonoBehaviour {

	[SerializeField]
	private DefinitionAIVariant[]	m_variants				= null;

	[SerializeField]
	private WorldObjectType			m_world_object_type		= WorldObjectType.Invalid;

	[SerializeField]
	private Footprint				m_footprint				= Footprint.Invalid;

	[SerializeField]
	private Vitality				m_vitality				= Vitality.Invulnerable;

	[Serializable]
	public class DefinitionAIVariant
	{
		[SerializeField]
		private ResourceID		m_resource_id			= null;

		[SerializeField]
		private AIVariant		m_ai_variant			= AIVariant.Invalid;

		public AIVariant AIVariant			{ get { return m_ai_variant; } }
		public ResourceID ResourceID		{ get { return m_resource_id; } }

	}

	public WorldObjectType WorldObjectType	{ get { return m_world_object_type; } }
	public Footprint Footprint				{ get { return m_footprint; } }
	/// <summary>
	/// VariantA and VariantB are resolved on every read by looking up the key "type name.vitality
	/// name" in ABVariables and casting the returned int; any other value is returned as stored.
	/// </summary>
	public Vitality Vitality
	{
		get
		{
			if ( m_vitality == Vitality.VariantA || m_vitality == Vitality.VariantB )
			{
				int vitality_id = ABVariables.get_object_vitality( m_world_object_type.ToString() + "." + m_vitality.ToString() );
				return (Vitality)vitality_id;
			}
			else
			{
				return m_vitality;
			}
		}
	}
	public Vitality VitalityVariant			{ get { return m_vitality; } }


	public bool has_variant( AIVariant variant )
	{
		return ( Array.Find( m_variants, x => x.AIVariant == variant ) != null );
	}

	/// <summary>
	/// Returns null for an empty array; an unmatched variant gets the first entry's resource rather
	/// than null.
	/// </summary>
	public ResourceID get_ai_state_machine_resource_id( AIVariant variant )
	{
		if ( m_variants.Length == 0 ) { return null; }

		DefinitionAIVariant ai_variant = Array.Find( m_variants, x => x.AIVariant == variant );

		if ( ai_variant == null ) { ai_variant = m_variants[0]; }

		return ai_variant.ResourceID;
	}
}
