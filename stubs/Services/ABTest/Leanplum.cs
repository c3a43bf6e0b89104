// Stand-in for the Leanplum SDK (A/B server and analytics). No server: user attributes are kept on
// the device, merged as the SDK merges them, and never sent.
using System.Collections.Generic;

namespace LeanplumSDK {
	public static class Leanplum {
		static readonly Dictionary<string, object> s_user_attributes = new Dictionary<string, object>();

		public static void SetUserAttributes(IDictionary<string, object> attributes) {
			if (attributes == null) { return; }
			foreach (var pair in attributes) { s_user_attributes[pair.Key] = pair.Value; }
		}
	}
}
