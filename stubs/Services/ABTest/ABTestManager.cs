// Stand-in for the A/B test manager (the game's wrapper of the A/B server, used as
// Singleton<ABTestManager>.Instance). There is no A/B server: initialize finishes the "downloads"
// on the next frame with nothing received, so no variable is overridden and every A/B variable
// keeps its local value; all_ab_variable_data (the variables the server sent) stays empty unless a
// test's own call makes the server send one. User attributes go to the Leanplum stand-in, which
// keeps them on the device.
using System;
using System.Collections.Generic;
using LeanplumSDK;

public class ABTestManager {
	/// <summary>One A/B variable as the server sent it (dashboard name and value) beside the local one.</summary>
	public class ABVariableData {
		public string LeanplumName;
		public object LeanplumValue;
		public string LocalName;
		public object LocalValue;
	}

	public static event Action OnDownloadsFinished;
	public static List<ABVariableData> all_ab_variable_data = new List<ABVariableData>();

	float m_start_timeout;
	float m_download_timeout;
	string m_user_id;
	string m_state;

	public void set_network_timeout(float start_timeout, float download_timeout) {
		m_start_timeout = start_timeout;
		m_download_timeout = download_timeout;
	}

	/// <summary>Starts the session for the user; with no server the downloads finish empty on the next frame.</summary>
	public void initialize(string user_id) {
		m_user_id = user_id;
		ServiceRunner.next_frame(() => { OnDownloadsFinished?.Invoke(); });
	}

	/// <summary>The state (screen, level) the player is in, which the server's messages would key on.</summary>
	public void advance_to_state(string state) { m_state = state; }

	public void update_user_attributes(Dictionary<string, object> attributes) { Leanplum.SetUserAttributes(attributes); }

	/// <summary>For a test's own call only: the server sends this value for the variable (null: sends none).</summary>
	public static void make_server_send_for_test(string name, object value) {
		all_ab_variable_data.RemoveAll(x => x.LeanplumName == name);
		if (value != null) { all_ab_variable_data.Add(new ABVariableData { LeanplumName = name, LeanplumValue = value, LocalName = name }); }
	}
}
