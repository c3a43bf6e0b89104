using UnityEngine;

/// <summary>
/// Marks a world object as one dynamic difficulty may swap, and names the table it is swapped from.
/// </summary>
public class DynamicWorldObjectTableEntryData : MonoBehaviour
{
	[SerializeField]
	private DynamicWorldObjectTableVariant m_variant = DynamicWorldObjectTableVariant.Invalid;

	public DynamicWorldObjectTableVariant DynamicWorldObjectTableVariant { get { return m_variant; } }

	public void apply_data(WorldObjectSaveDataDynamicDifficulty data)
	{
		m_variant = data.DynamicWorldObjectTableVariant;
	}
}
