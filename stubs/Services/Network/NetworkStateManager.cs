// Stand-in for the network-state service (connectivity watch and network date query). Decision:
// the only network service the game asks for here is the date, and network time answers the
// machine's clock, which is always reachable; so the state is connected (true) for the whole run
// and never changes, and no address is called. A date query answers on the next frame, as a real
// query answers later, with the machine's clock in UTC; stop() drops a query not yet answered.
using System;

public static class NetworkStateManager {
	static int s_query;

	public static event Action<bool> OnConnectedEvent;
	public static event Action<DateTime> on_date_set_event;

	public static bool isConnected { get; } = true;

	public static void query_network_date() {
		int query = ++s_query;
		ServiceRunner.next_frame(() => {
			if (query != s_query) { return; }
			on_date_set_event?.Invoke(DateTime.UtcNow);
		});
	}

	public static void stop() { ++s_query; }
}
