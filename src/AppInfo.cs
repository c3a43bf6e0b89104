using System.Globalization;
using UnityEngine;

/// <summary>
/// The version of the running build, read once from the engine's Application.version, which has
/// the form "major.minor[.revision]". Version is major.minor as a number, so saves from a newer
/// build compare greater: "1.3.7" gives Version 1.3 and Revision 7; "2.0" gives 2.0 and 0.
/// </summary>
public class AppInfo {
	private static AppInfo s_instance;

	public static AppInfo Instance {
		get {
			if (s_instance == null) { s_instance = new AppInfo(Application.version); }
			return s_instance;
		}
	}

	public float Version { get; private set; }
	public float Revision { get; private set; }

	private AppInfo(string version) {
		string[] parts = (version ?? string.Empty).Split('.');
		float value;
		string major_minor = parts.Length > 1 ? parts[0] + "." + parts[1] : parts[0];
		if (float.TryParse(major_minor, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { Version = value; }
		if (parts.Length > 2 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { Revision = value; }
	}
}
