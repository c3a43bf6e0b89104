/*
 * Stores the identity and grid placement common to saved world objects: type, raw vitality, visual
 * variant, flip, first cell and resource id. A record can be built from a live object or copied
 * from another record, and change_world_object_type swaps its type and resource in place. The
 * resource id is kept as a plain int for serialization and wrapped in a ResourceID on demand.
 */
using System;
using UnityEngine;


[Serializable]
public class WorldObjectSaveDataCommon
{
	[SerializeField]
	protected WorldObjectType			m_world_object_type		= WorldObjectType.Invalid;

	[SerializeField]
	protected Vitality					m_vitality				= Vitality.Invulnerable;

	[SerializeField]
	protected VisualVariant				m_visaul_variant		= VisualVariant.Invalid;

	[HideInInspector]
	[SerializeField]
	protected int						m_resource_id			= -1;

	[SerializeField]
	protected bool						m_flipped				= false;

	[SerializeField]
	[HideInInspector]
	protected int						m_column				= -1;

	[SerializeField]
	[HideInInspector]
	protected int						m_row					= -1;

	/// <summary>
	/// Not serialized, since it is private without SerializeField, so after loading it is null and
	/// ResourceID rebuilds it from m_resource_id on first read.
	/// </summary>
	private ResourceID					m_resource_id_object	= null;



	public WorldObjectSaveDataCommon( WorldObjectBase world_object )
	{
		m_world_object_type			= world_object.WorldObjectType;
		m_vitality					= world_object.VitalityVariant;
		m_visaul_variant			= world_object.VisualVariant;
		m_column					= world_object.Cells[ 0, 0 ].Column;
		m_row						= world_object.Cells[ 0, 0 ].Row;
		m_resource_id				= world_object.ResourceID;
		m_flipped					= world_object.Flipped;
	}

	/// <summary>
	/// Reads the source's ResourceID, which creates the source's cached wrapper if it was absent;
	/// the cache on this copy starts null.
	/// </summary>
	public WorldObjectSaveDataCommon( WorldObjectSaveDataCommon world_object_save_data )
	{
		m_world_object_type		= world_object_save_data.WorldObjectType;
		m_vitality				= world_object_save_data.VitalityVariant;
		m_visaul_variant		= world_object_save_data.VisualVariant;
		m_flipped				= world_object_save_data.Flipped;
		m_column				= world_object_save_data.Column;
		m_row					= world_object_save_data.Row;
		m_resource_id			= world_object_save_data.ResourceID.ID;
	}



	public WorldObjectType WorldObjectType
	{
		get { return m_world_object_type; }
	}

	/// <summary>
	/// Both constructors store the raw VitalityVariant, so a VariantA or VariantB choice is
	/// resolved again through ABVariables on every read; for type Invalid the key would be
	/// "Invalid.VariantA".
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
	public VisualVariant VisualVariant	{ get { return m_visaul_variant; } }
	public bool Flipped					{ get { return m_flipped; } }

	public ResourceID ResourceID
	{
		get
		{
			if ( m_resource_id_object == null )
			{
				m_resource_id_object = new ResourceID( m_resource_id );
			}

			return m_resource_id_object;
		}
	}

	public int Column	{ get { return m_column; } }
	public int Row		{ get { return m_row; } }

	/// <summary>
	/// Ignored unless the type and resource are valid. It updates m_resource_id as well as the cached
	/// ResourceID, so the change is written when serialized.
	/// </summary>
	public void change_world_object_type( ResourceID resource_id, WorldObjectType world_object_type, Vitality vitality )
	{
		if ( world_object_type == WorldObjectType.Invalid || resource_id == null || !resource_id.IsValid ) { return; }

		m_resource_id_object		= new ResourceID( resource_id );
		m_resource_id				= resource_id.ID;
		m_world_object_type			= world_object_type;
		m_vitality					= vitality;
	}
}
