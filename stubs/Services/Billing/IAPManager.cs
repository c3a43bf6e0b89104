// Stand-in for the billing library's store connection. This device has no store: initialize finds
// no billing service, so the store stays unavailable and nothing can be bought.
using UnityEngine;

public class IAPManager {
	static IAPManager s_instance;

	public static IAPManager Instance {
		get {
			if (s_instance == null) { s_instance = new IAPManager(); }
			return s_instance;
		}
	}

	public void initialize() {
		Debug.Log("Billing: no store on this device, purchases are unavailable");
	}
}
