/*
 * Weighted loot table component whose entries each pair one or more player resource changes with a
 * weight. setup on the table runs setup on every entry. Each entry resets its adjusted weight to
 * the serialized default, then scales it or drops it to zero depending on premium currency
 * permission and power-up state. get_entries and zero_out_weight both select entries that contain
 * a given resource type anywhere in their change list. Zeroing only touches the adjusted weight,
 * so the next setup restores it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LootTable : MonoBehaviour, IWeightedObject {
	[SerializeField] private int m_weight;
	[SerializeField] private LootTableVariant m_variant = LootTableVariant.Invalid;
	[SerializeField] private List<Entry> m_entries = new List<Entry>();

	/*===========================================================================
    PUBLIC API
    ===========================================================================*/
	public LootTableVariant LootTableVariant {
		get { return m_variant; }
	}

	public int Weight {
		get { return m_weight; }
	}

	public List<Entry> Entries {
		get { return m_entries; }
	}

	/// <summary>
	/// Builds a new list, so callers can change it without touching m_entries. An entry matches
	/// even when the type is not its dominant one, and the result is empty when nothing matches.
	/// </summary>
	public List<Entry> get_entries(PlayerResourceType player_resource_type) {
		var entries = new List<Entry>(m_entries.Count);
		foreach (var entry in m_entries) {
			var change_data = entry.PlayerResources.Find(x => { return x.PlayerResourceType == player_resource_type; });
			if (change_data != null) {
				entries.Add(entry);
			}
		}
		return entries;
	}

	// Setup the entries for gameplay evaluation.
	public void setup() {
		m_entries.ForEach(x => x.setup());
	}

	// Zeros out the weight of any entries that include the given player resource type.
	public void zero_out_weight(PlayerResourceType player_resource_type) {
		foreach (var entry in m_entries) {
			var change_data = entry.PlayerResources.Find(x => { return x.PlayerResourceType == player_resource_type; });
			if (change_data != null) {
				entry.zero_out_weight();
			}
		}
	}

	[Serializable] public class Entry : IWeightedObject {
		[SerializeField] private List<PlayerResourceChangeData> m_player_resources;
		[SerializeField] private int m_weight;
		/// <summary>
		/// Not serialized, so deserialized entries report a Weight of zero until setup runs. The
		/// constructor calls setup for that reason.
		/// </summary>
		private int m_adjusted_weight;

		/*===========================================================================
        PUBLIC API
        ===========================================================================*/
		public Entry(PlayerResourceChangeData player_resource, int weight) {
			m_player_resources = new List<PlayerResourceChangeData>() { player_resource };
			m_weight = weight;
			setup();
		}

		public List<PlayerResourceChangeData> PlayerResources {
			get { return m_player_resources; }
		}

		public int Weight {
			get { return m_adjusted_weight; }
		}

		public int DefaultWeight {
			get { return m_weight; }
		}

		public override string ToString() {
			return string.Format("[Entry: DominantPlayerResource={0}, Weight={1}]", get_dominant_player_resource_type(), Weight);
		}

		// Returns the player resource with the highest change amount.
		public PlayerResourceType get_dominant_player_resource_type() {
			// An empty change list yields Invalid instead of indexing element zero.
			if (m_player_resources.Count == 0) { return PlayerResourceType.Invalid; }

			// sorted to ensure highest change amount is listed first
			m_player_resources.Sort((x, y) => y.ChangeAmount.CompareTo(x.ChangeAmount));

			return m_player_resources[0].PlayerResourceType;
		}

		// Setup the entry for gameplay evaluation.
		public void setup() {
			// Resetting first keeps repeated setup calls from compounding the multiplier or
			// leaving an old zero in place.
			m_adjusted_weight = m_weight;

			// Invalid resource changes are removed from the list itself, not just skipped.
			m_player_resources.RemoveAll(x => x.PlayerResourceType == PlayerResourceType.Invalid);
			m_player_resources.RemoveAll(x => x.PlayerResourceType == PlayerResourceType.PowerUpInvalid);

			// check if we should even make using the entry an option
			if (m_player_resources.Exists(x => x.PlayerResourceType == PlayerResourceType.CurrencyPremium)) {
				if (PlayerResourceManager.Instance.can_spawn_premium_currency()) {
					// Rounds up, so weight 10 with a multiplier of 1.25 gives CeilToInt(12.5) =
					// 13.
					m_adjusted_weight = Mathf.CeilToInt(m_adjusted_weight * ABVariables.PLAYER_RESOURCE_GEMS_SPAWN_RATE_MULTIPLIER.Value);
				} else {
					zero_out_weight();
				}
			}

			// Resource types whose underlying value exceeds 100 are looked up as power-ups. Once
			// the weight is zero, nothing in this method raises it again.
			var list_of_power_ups = m_player_resources.FindAll(x => (int)x.PlayerResourceType > 100);
			if (list_of_power_ups.Count == 0) { return; }

			foreach (var power_up_data in list_of_power_ups) {
				var power_up = PowerUpManager.Instance.get_power_up(power_up_data.PlayerResourceType);

				// A type with no power-up found is skipped and leaves the weight as it is.
				if (power_up == null) { continue; }

				// make sure we have unlocked the power up
				if (!power_up.IsUnlocked) {
					zero_out_weight();
					// The weight is already zero, so the remaining power-ups need no check.
					break;
				}

				var explosive_barrel = power_up as PowerUpExplosiveBarrel;
				if (explosive_barrel != null) {
					// A barrel or meteor storm power-up with no available cells makes the whole
					// entry unrollable.
					if (explosive_barrel.NumAvailableCells == 0) {
						zero_out_weight();
						break;
					}
				}

				var meteor_storm = power_up as PowerUpMeteorStorm;
				if (meteor_storm != null) {
					if (meteor_storm.NumAvailableCells == 0) {
						zero_out_weight();
						break;
					}
				}
			}
		}

		// Zeros out the weight of an entry.
		public void zero_out_weight() {
			m_adjusted_weight = 0;
		}
	}
}
