/*
 * Saves a dynamic difficulty table variant; the constructor sets IsValid to true, so a false
 * IsValid marks data never filled from a table entry.
 */
using System;
using UnityEngine;


[Serializable]
public class WorldObjectSaveDataDynamicDifficulty
{
	[HideInInspector]
	[SerializeField]
	private bool							m_is_valid					= false;

	[SerializeField]
	private DynamicWorldObjectTableVariant	m_variant					= DynamicWorldObjectTableVariant.Invalid;



	public WorldObjectSaveDataDynamicDifficulty( DynamicWorldObjectTableEntryData table_entry_data )
	{
		m_variant					= table_entry_data.DynamicWorldObjectTableVariant;
		m_is_valid					= true;
	}



	public DynamicWorldObjectTableVariant DynamicWorldObjectTableVariant	{ get { return m_variant; } }
	

	public bool IsValid
	{
		get { return m_is_valid; }
	}
}
