// Stand-in for the ad system's reward report: who served the incentivized ad, for which placement,
// and the reward (or the error when none was granted).
public struct RewardInfo {
	public string m_provider_name;
	public string m_placement_alias;
	public string m_placement_id;
	public bool m_is_offerwall;
	public int m_reward_amount;
	public string m_error;
	public string m_additional_data;

	public RewardInfo(string provider_name, string placement_alias, string placement_id, bool is_offerwall, int reward_amount, string error, string additional_data) {
		m_provider_name = provider_name;
		m_placement_alias = placement_alias;
		m_placement_id = placement_id;
		m_is_offerwall = is_offerwall;
		m_reward_amount = reward_amount;
		m_error = error;
		m_additional_data = additional_data;
	}
}
