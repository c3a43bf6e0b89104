/*
 * Maps a world object's visual variant and current hit points to a sprite or prefab, plus the
 * impact and murder effects and sounds for that variant. Each variant holds HP threshold mappings;
 * get_visual_mapping picks one, and get_sprite, attach_prefab and are_variant_mappings_equal all
 * build on it. An unknown variant falls back to the first listed variant, and an empty variant
 * list yields defaults or null. Static tables give each footprint's cell, column and row counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class WorldObjectVisualDefinition : MonoBehaviour {

	/// <summary>
	/// Each count is columns times rows from NUM_COLUMNS and NUM_ROWS; for _4x3, 4 columns by 3
	/// rows gives 12, and _1x2 is one column by two rows.
	/// </summary>
	public static readonly Dictionary<Footprint, int>	CELL_COUNT =
		new Dictionary<Footprint, int>()
		{
			{ Footprint.Invalid, 0 },
			{ Footprint._1x1, 1 },
			{ Footprint._1x2, 2 },
			{ Footprint._1x3, 3 },
			{ Footprint._2x2, 4 },
			{ Footprint._3x3, 9 },
			{ Footprint._4x3, 12 },
			{ Footprint._4x4, 16 },
			{ Footprint._5x4, 20 },
		};

	public static readonly Dictionary<Footprint, int>	NUM_COLUMNS =
		new Dictionary<Footprint, int>()
		{
			{ Footprint.Invalid, 0 },
			{ Footprint._1x1, 1 },
			{ Footprint._1x2, 1 },
			{ Footprint._1x3, 1 },
			{ Footprint._2x2, 2 },
			{ Footprint._3x3, 3 },
			{ Footprint._4x3, 4 },
			{ Footprint._4x4, 4 },
			{ Footprint._5x4, 5 },
		};

	public static readonly Dictionary<Footprint, int>	NUM_ROWS =
		new Dictionary<Footprint, int>()
		{
			{ Footprint.Invalid, 0 },
			{ Footprint._1x1, 1 },
			{ Footprint._1x2, 2 },
			{ Footprint._1x3, 3 },
			{ Footprint._2x2, 2 },
			{ Footprint._3x3, 3 },
			{ Footprint._4x3, 3 },
			{ Footprint._4x4, 4 },
			{ Footprint._5x4, 4 },
		};

	[SerializeField]
	private VisualVariantDefinition[]	m_variants			= null;

	[SerializeField]
	private WorldObjectType				m_world_object_type	= WorldObjectType.Invalid;

	[SerializeField]
	private Footprint					m_footprint			= Footprint.Invalid;

	[SerializeField]
	private Vitality					m_vitality			= Vitality.Invulnerable;

	public WorldObjectType WorldObjectType	{ get { return m_world_object_type; } }
	public Footprint Footprint				{ get { return m_footprint; } }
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


	/// <summary>
	/// The ref parameters are always overwritten, either with the matched or first variant's values
	/// or with the default effect and sound types when the variant list is empty.
	/// </summary>
	public void assign_effects(
			VisualVariant		variant,
		ref	VisualEffectImpactType 	impact_type,
		ref	VisualEffectMurderType 			murder_type,
		ref	SoundType			sound_type_impact,
		ref SoundType			sound_type_murder
	)
	{
		VisualVariantDefinition variant_definition		= get_visual_variant_definition( variant );

		//  Default NONE
		if ( variant_definition == null )
		{
			impact_type			= VisualEffectImpactType.Default;
			murder_type			= VisualEffectMurderType.Default;
			sound_type_impact	= SoundType.ImpactDefault;
			sound_type_murder	= SoundType.MurderDefault;
		}
		else
		{
			impact_type			= variant_definition.VisualEffectImpactType;
			murder_type			= variant_definition.VisualEffectMurderType;
			sound_type_impact	= variant_definition.SoundImpact;
			sound_type_murder	= variant_definition.SoundMurder;
		}
	}

				
	
	/// <summary>
	/// Two HP values count as equal when they select the same threshold; with thresholds 0, 50 and
	/// 100, hp 60 and 90 both select 50 and return true, while 40 and 60 return false. Either
	/// lookup failing returns false.
	/// </summary>
	public bool are_variant_mappings_equal( int hp_a, int hp_b, VisualVariant variant )
	{
		VisualMapping mapping_a		= get_visual_mapping( hp_a, variant );
		if ( mapping_a == null ) { return false; }
		VisualMapping mapping_b		= get_visual_mapping( hp_b, variant );
		if ( mapping_b == null ) { return false; }

		return mapping_b.HP == mapping_a.HP;
	}

	public Sprite get_sprite( int hp, VisualVariant variant )
	{
		VisualMapping mapping = get_visual_mapping( hp, variant );
		if ( mapping == null ) { return null; }
		return mapping.Sprite;
	}

	/// <summary>
	/// Returns null without calling destroy_children when there is no parent, mapping, valid prefab
	/// id or created object.
	/// </summary>
	public GameObject attach_prefab( int hp, VisualVariant variant, Transform parent )
	{
		if ( parent == null ) { return null; }
		VisualMapping mapping = get_visual_mapping( hp, variant );
		if ( mapping == null ) { return null; }
		if ( !mapping.PrefabID.IsValid ) { return null; }

		GameObject visual_object = MonoBehaviourSingleton<ResourceManager>.Instance.create( mapping.PrefabID );
		if ( visual_object == null ) { return null; }

		// destroy_children runs only after creation succeeded, so a failed create leaves the
		// parent's current children in place.
		GameHelper.destroy_children( parent );
		GameHelper.add_child_to_parent( visual_object.transform, parent );

		return visual_object;
	}

	public bool has_variant( VisualVariant variant )
	{
		return ( Array.Find( m_variants, x => x.VisualVariant == variant ) != null );
	}

	private VisualVariantDefinition get_visual_variant_definition( VisualVariant variant )
	{
		// An unmatched variant gets the first entry, so the caller's variant is a preference, not
		// a filter.
		if ( m_variants.Length == 0 ) { return null; }

		VisualVariantDefinition variant_definition = Array.Find( m_variants, x => x.VisualVariant == variant );
		
		if ( variant_definition == null ) { variant_definition = m_variants[0]; }

		return variant_definition;
	}

	private VisualMapping get_visual_mapping( int hp, VisualVariant variant )
	{
		VisualVariantDefinition		variant_definition		= get_visual_variant_definition( variant );
		if ( variant_definition == null || variant_definition.Mappings.Length == 0 ) { return null; }

		// Keeps thresholds at or below hp; with thresholds 0, 50 and 100 and hp 75, that leaves 0
		// and 50.
		VisualMapping[] array = Array.FindAll( variant_definition.Mappings, x => hp >= x.HP );
		// When hp is below every threshold, the first mapping in array order is used, whichever
		// threshold it has.
		if ( array.Length == 0 ) { return variant_definition.Mappings[0]; }

		// Sorts descending by threshold, so for hp 75 the result is the mapping at 50.
		Array.Sort( array, (x, y) => y.HP.CompareTo( x.HP ) );

		//	return the mapping with the highest threshold that is not above HP
		return array[0];
	}

	[Serializable]
	private class VisualVariantDefinition
	{
		[SerializeField]
		private VisualVariant				m_variant			= VisualVariant.Invalid;

		[SerializeField]
		private VisualEffectImpactType		m_impact_type;

		[SerializeField]
		private VisualEffectMurderType				m_murder_type;

		[SerializeField]
		private SoundType					m_sound_impact		= SoundType.ImpactDefault;

		[SerializeField]
		private SoundType					m_sound_murder		= SoundType.MurderDefault;

		[SerializeField]
		VisualMapping[]						m_mappings			= null;

		public VisualVariant VisualVariant					{ get { return m_variant; } }

		public VisualEffectImpactType VisualEffectImpactType{ get { return m_impact_type; } }

		public VisualEffectMurderType VisualEffectMurderType		{ get { return m_murder_type; } }

		public SoundType SoundImpact						{ get { return m_sound_impact; } }

		public SoundType SoundMurder						{ get { return m_sound_murder; } }

		public VisualMapping[] Mappings						{ get { return m_mappings; } }
	}

	[Serializable]
	private class VisualMapping
	{
		[SerializeField]
		private int					m_hp_threshold	= 0;

		[SerializeField]
		private Sprite				m_sprite		= null;

		[SerializeField]
		private ResourceID			m_mesh_id		= null;
		
		/// <summary>
		/// Minimum hit points at which this mapping applies.
		/// </summary>
		public int HP					{ get { return m_hp_threshold; } }

		public Sprite Sprite			{ get { return m_sprite; } }

		public ResourceID PrefabID		{ get { return m_mesh_id; } }
	}
}
