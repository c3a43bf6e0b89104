// Stand-in for the network-state service (connectivity watch and network date query). The state
// is the device's (Application.internetReachability): connected unless the run sets DEVICE_OFFLINE=1,
// and it never changes during a run; no address is called. A date query answers on the next frame,
// as a real query answers later, with the machine's clock in UTC; stop() drops a query not yet answered.
using System;

public static class NetworkStateManager {
	static int s_query;

	public static event Action<bool> OnConnectedEvent;
	public static event Action<DateTime> on_date_set_event;

	public static bool isConnected { get { return UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable; } }

	public static void query_network_date() {
		int query = ++s_query;
		ServiceRunner.next_frame(() => {
			if (query != s_query) { return; }
			on_date_set_event?.Invoke(DateTime.UtcNow);
		});
	}

	public static void stop() { ++s_query; }
}
