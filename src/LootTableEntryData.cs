/*
 * Holds one object's loot settings, a table variant and a resource type, plus the entry rolled for
 * it from LootManager. apply_data copies saved values in and rolls PendingLootEntry only while
 * playing with a current level. improve_pending_loot rerolls toward a requested resource type.
 */
using UnityEngine;

public class LootTableEntryData : MonoBehaviour {
	[SerializeField] private LootTableVariant m_loot_table_variant = LootTableVariant.A;
	[SerializeField] private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;

	/*===========================================================================
    PUBLIC API
    ===========================================================================*/

	public LootTable.Entry PendingLootEntry {
		get;
		private set;
	}

	public LootTableVariant LootTableVariant {
		get { return m_loot_table_variant; }
		set {
			// Writes only in the editor outside play mode; at runtime the assignment is silently
			// ignored.
			if (Application.isEditor == true && Application.isPlaying == false) { m_loot_table_variant = value; }
		}
	}

	public PlayerResourceType PlayerResourceType {
		get { return m_player_resource_type; }
	}

	public override string ToString() {
		return string.Format("[LootTableEntryData: PendingLootEntry={0}, Variant={1}, PlayerResourceType={2}]", PendingLootEntry, LootTableVariant, PlayerResourceType);
	}

	public void apply_data(WorldObjectSaveDataLoot data) {
		m_loot_table_variant = data.LootTableVariant;
		m_player_resource_type = data.PlayerResourceType;

		// The fields are updated even when this returns early, and PendingLootEntry keeps whatever
		// it held before.
		if (Application.isPlaying == false || LevelManager.Instance.CurrentLevel == null) { return; }

		// When applying our loot data is a great time to evaluate our entry
		PendingLootEntry = LootManager.Instance.get_random_entry(this);
	}

	// Rolls new item drop appropriately improved
	public bool improve_pending_loot(PlayerResourceType player_resource_type) {
		var entry = LootManager.Instance.get_random_entry(this, player_resource_type);
		// A null roll keeps the existing pending entry and reports failure to the caller.
		if (entry == null ) { return false; }

		PendingLootEntry = entry;

		return true;
	}
}
