// Stand-in for the device utilities plugin (advertising id, vendor id, storage path). An
// advertising id is a device-local identifier, made without any network; this device makes one
// (a random id kept in "advertising_id.txt" in the data folder, so it stays the same between runs)
// and hands it to each subscriber on the next frame, as the asynchronous request does. The vendor
// id is the device's id; the internal storage path exists on Android only.
using System;
using System.IO;
using UnityEngine;

public static class DeviceUtilities {
	static Action<string> s_handlers;
	static string s_advertiser_id;

	/// <summary>Subscribing asks the device for the id; the answer comes on the next frame.</summary>
	public static event Action<string> OnAdvertiserIDObtained {
		add {
			s_handlers += value;
			ServiceRunner.next_frame(() => deliver(value));
		}
		remove { s_handlers -= value; }
	}

	public static bool IsAdvertiserIDObtained { get { return s_advertiser_id != null; } }

	public static string vendor_id { get { return SystemInfo.deviceUniqueIdentifier; } }

	public static string internal_storage_path {
		get { return Application.platform == RuntimePlatform.Android ? Application.persistentDataPath : null; }
	}

	static void deliver(Action<string> handler) {
		if (s_handlers == null || Array.IndexOf(s_handlers.GetInvocationList(), handler) < 0) { return; }
		if (s_advertiser_id == null) { s_advertiser_id = read_or_make_id(); }
		handler(s_advertiser_id);
	}

	static string read_or_make_id() {
		string file = Path.Combine(Application.persistentDataPath, "advertising_id.txt");
		if (File.Exists(file)) {
			string stored = File.ReadAllText(file).Trim();
			if (stored.Length > 0) { return stored; }
		}
		string id = Guid.NewGuid().ToString();
		File.WriteAllText(file, id);
		return id;
	}
}
