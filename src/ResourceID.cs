using System;
using UnityEngine;

/// <summary>
/// Names a resource (a prefab) by its id in ResourceRecords, which gives the path to load it from.
/// On a prefab it is written { "m_id": 12 }. Ids start at 1: an unset id (0) or a negative one
/// names no resource.
/// </summary>
[Serializable]
public class ResourceID {
	[SerializeField] private int m_id;

	public ResourceID() { }
	public ResourceID(int id) { m_id = id; }
	public ResourceID(ResourceID resource_id) { m_id = resource_id.m_id; }

	public int ID { get { return m_id; } }
	public bool IsValid { get { return m_id > 0; } }
}
