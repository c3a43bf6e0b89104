using UnityEngine;

/// <summary>
/// A singleton that saves data: save writes the version of the data's form (SystemVersion) beside it,
/// under SystemSaveKey, and load tells when the saved data is of another version.
/// </summary>
public abstract class MonoBehaviourSingletonVersioned<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour {
	public abstract int SystemVersion { get; }
	protected abstract string SystemSaveKey { get; }

	private string VersionSaveKey { get { return SystemSaveKey + "::Version"; } }

	public virtual void load() {
		int saved_version = SaveSystem.get_int(VersionSaveKey, SystemVersion);
		if (saved_version != SystemVersion) {
			Debug.LogWarning(string.Format("{0}: the saved data is version {1}, this build reads version {2}.", SystemSaveKey, saved_version, SystemVersion));
		}
	}

	public virtual void save() {
		SaveSystem.set_int(VersionSaveKey, SystemVersion);
	}
}
