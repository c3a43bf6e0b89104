using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// Serves as an interface for getting paths from resource IDs.
/// </summary>
public class ResourceRecords : ScriptableObject {

	#region public static fields

	/// <summary>
	/// The name of the asset file.
	/// </summary>
	private const string ASSET_FILE_NAME = "ResourceRecords";

	/// <summary>
	/// The singleton instance of the ResourceRecords class.
	/// </summary>
	static ResourceRecords s_instance = null;
	/// <summary>
	/// Loads the asset from a Resources folder on first access. If it is missing, this logs an
	/// error and returns null, and every later access tries the load again. Outside play mode the
	/// dictionary is never filled, and lookups scan m_resources instead.
	/// </summary>
	public static ResourceRecords Instance {
		get {
			// Load the records if we haven't loaded them already.
			if (null == s_instance) {
				s_instance = Resources.Load(ASSET_FILE_NAME) as ResourceRecords;
				// We have to hard exit here because this class is our dictionary class for
				// late binding paths. Without this asset, we cannot continue and thus are SOL.
				if (null == s_instance) {
					Debug.LogError(ASSET_FILE_NAME + ".asset does not exists!");
				} else if (Application.isPlaying) {
					// The dictionary is built only in play mode. In the editor, get_path reads the
					// serialized list directly, so edits to the list show up without rebuilding
					// anything.
					s_instance.init();
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Get the path of a resource based on a resource ID.
	/// </summary>
	public string get_path(ResourceID resource_id) {
		// No resource ID, no path.
		if (null == resource_id) {
			return null;
		}
		return get_path(resource_id.ID);
	}

	/// <summary>
	/// Get the path of a resource based on an integer ID.
	/// </summary>
	public string get_path(int id) {
		if (Application.isPlaying) {
			// Try to get the path out of the dictionary.
			string out_path = null;
			// An unknown ID falls through to the final return null.
			if (m_resource_dictionary.TryGetValue(id, out out_path)) {
				return out_path;
			}
		}
		// If we aren't playing, just fish the path out of the list.
		else {
			// This is a linear scan, so with duplicate IDs the first record wins here. init keeps
			// the last one instead.
			var path = m_resources.FirstOrDefault(r => r.ID == id);
			if (null != path) {
				return path.Path;
			}
		}
		return null;
	}
	#endregion // public methods

	#region private methods
	/// <summary>
	/// Initialize the instance data out of the serialized version of the data.
	/// </summary>
	void init() {
		foreach (var record in m_resources) {
			// The indexer assignment means duplicate IDs do not throw; a later record overwrites
			// an earlier one.
			m_resource_dictionary[record.ID] = record.Path;
		}
	}
	#endregion // private methods

	#region private member data
	/// <summary>
	/// The serialized version of the resource data.
	/// </summary>
	[SerializeField]
	List<ResourceMetaData> m_resources;
	/// <summary>
	/// The instance-based dictionary version of the data.
	/// </summary>
	Dictionary<int, string> m_resource_dictionary = new Dictionary<int, string>();
	#endregion // private member data

	#region subclasses
	/// <summary>
	/// A serializable container that holds the resorce data.
	/// </summary>
	[System.Serializable]
	class ResourceMetaData {
		/// <summary>
		/// The constructor for this class, used to initialize all the data.
		/// </summary>
		public ResourceMetaData(int id, string path, string file_extension) {
			this.ID = id;
			this.Path = path;
			this.FileExtension = file_extension;
		}

		#region properties
		/// <summary>
		/// The path of the resource.
		/// </summary>
		public string Path {
			get {
				return m_path;
			}
			set {
				m_path = value;
			}
		}

		/// <summary>
		/// The file extension of this resource.
		/// </summary>
		public string FileExtension {
			get {
				return m_file_extension;
			}
			set {
				m_file_extension = value;
			}
		}

		/// <summary>
		/// The integer ID of this resource.
		/// </summary>
		public int ID {
			get {
				return m_id;
			}
			// Only the constructor sets the ID in code; deserialization writes m_id directly.
			private set {
				m_id = value;
			}
		}
		#endregion // properties

		#region data
		/// <summary>
		/// Unity serializes these backing fields, not the properties above them.
		/// </summary>
		[SerializeField]
		string m_path;
		[SerializeField]
		string m_file_extension;
		[SerializeField]
		int m_id;
		#endregion // data
	}
	#endregion // subclasses
}
