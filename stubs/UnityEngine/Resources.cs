// Stand-in for the game engine's Resources: Load reads a prefab or an asset from the file
// Resources/<path>.json in the application's folder (AppContext.BaseDirectory), once per path.
//
// File format (JSON; comments and trailing commas are allowed):
//   A prefab is a tree of objects. An object is
//     { "name": "Ball",                    the root's defaults to the file's name, a child's to "GameObject"
//       "tag": "Ball", "layer": 8, "active": true,
//       "position": [x, y, z], "rotation": [x, y, z], "scale": [x, y, z],   local; rotation in euler degrees
//       "components": [ { "type": "Ball", "enabled": true, "fields": { "m_speed": 4.5 } } ],
//       "children": [ { another object } ] }
//   Every key may be left out. A component type already on the object (its Transform, or one added by
//   [RequireComponent]) is filled in rather than added twice.
//   Any other asset (a ScriptableObject) is { "type": "ResourceRecords", "fields": { ... } }.
//   A "type" is a class name, or a full name with its namespace, from the loaded assemblies.
//   "fields" sets serialized fields (public or [SerializeField]) by name; the value by the field's type:
//     number, string, bool; enum: its name ("Fire", flags "A, B") or number;
//     Vector2/3/4, Quaternion, Rect, Color and other structs: an array of their fields in order
//       ([x, y, z]; Color [r, g, b] has alpha 1) or an object by field name;
//     array or List: a JSON array; [Serializable] class: an object by field name;
//     GameObject or component: "Child/Sub", a path from the prefab's root ("" is the root itself);
//       "Child/Sub:UILabel" names the component's type; "prefab:Path" (or "prefab:Path:Type") is the
//       root of another file here;
//     any other asset type (ScriptableObject, texture, sprite, sound...): its path here ("prefab:"
//       optional); where no file exists, a placeholder named after the path's last part: missing art
//       is just a name;
//     null: no reference.
//   Fields not given keep what AddComponent gives (empty lists and arrays, new [Serializable] objects).
// A loaded prefab is a template: not in the scene, never awoken, never updated; Object.Instantiate
// gives a live copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		static bool s_game_loaded;

		static string folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>The asset at the path, or the component of that type on a prefab's root; null when there is none.</summary>
		public static Object Load(string path, Type type) {
			Object asset = load_asset(path, type);
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) { return go.GetComponent(type); }
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>Forgets the asset: the next Load of its path makes it anew.</summary>
		public static void UnloadAsset(Object asset) {
			foreach (var pair in new List<KeyValuePair<string, Object>>(s_assets)) {
				if (ReferenceEquals(pair.Value, asset)) { s_assets.Remove(pair.Key); }
			}
		}

		/// <summary>Forgets every loaded asset; objects made from them keep what they hold.</summary>
		public static AsyncOperation UnloadUnusedAssets() {
			s_assets.Clear();
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		static Object load_asset(string path, Type type) {
			if (s_assets.TryGetValue(path, out Object asset)) { return asset; }
			string file = Path.Combine(folder, path + ".json");
			if (File.Exists(file)) { return read(path, file); }
			if (!is_placeholder_type(type)) { return null; }
			string key = type.FullName + ":" + path;
			if (!s_assets.TryGetValue(key, out asset)) {
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = last_part(path);
				s_assets[key] = asset;
			}
			return asset;
		}

		static bool is_scene_type(Type t) {
			return t == typeof(Object) || typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t);
		}

		static bool is_placeholder_type(Type t) {
			return typeof(Object).IsAssignableFrom(t) && !is_scene_type(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract;
		}

		static string last_part(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

		static Object read(string path, string file) {
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), s_options)) {
				JsonElement root = doc.RootElement;
				if (root.TryGetProperty("type", out JsonElement type_name)) {
					var asset = (Object)Activator.CreateInstance(find_type(type_name.GetString(), typeof(Object), path), true);
					asset.name = last_part(path);
					Engine.prepare_serialized(asset);
					s_assets[path] = asset;
					try { if (root.TryGetProperty("fields", out JsonElement values)) { apply(asset, values, null, path); } }
					catch { s_assets.Remove(path); throw; }
					if (asset is ScriptableObject) { Engine.call(asset, "Awake", null); Engine.call(asset, "OnEnable", null); }
					return asset;
				}
				var pending = new List<(object target, JsonElement values)>();
				GameObject prefab = build(root, last_part(path), null, pending, path);
				// Cached before the fields are read, so prefabs that refer to each other load once.
				s_assets[path] = prefab;
				try { foreach (var (target, values) in pending) { apply(target, values, prefab, path); } }
				catch { s_assets.Remove(path); throw; }
				return prefab;
			}
		}

		static GameObject build(JsonElement e, string default_name, GameObject parent, List<(object, JsonElement)> pending, string path) {
			var go = new GameObject(e.TryGetProperty("name", out JsonElement name) ? name.GetString() : default_name, false);
			Engine.unregister(go);
			if (parent != null) { go.transform.SetParent(parent.transform, false); }
			if (e.TryGetProperty("tag", out JsonElement tag)) { go.tag = tag.GetString(); }
			if (e.TryGetProperty("layer", out JsonElement layer)) { go.layer = layer.GetInt32(); }
			if (e.TryGetProperty("active", out JsonElement active)) { go.m_active_self = active.GetBoolean(); }
			if (e.TryGetProperty("position", out JsonElement position)) { go.transform.localPosition = (Vector3)convert(position, typeof(Vector3), null, path); }
			if (e.TryGetProperty("rotation", out JsonElement rotation)) { go.transform.localRotation = Quaternion.Euler((Vector3)convert(rotation, typeof(Vector3), null, path)); }
			if (e.TryGetProperty("scale", out JsonElement scale)) { go.transform.localScale = (Vector3)convert(scale, typeof(Vector3), null, path); }
			if (e.TryGetProperty("components", out JsonElement components)) {
				var filled = new List<Component>();
				foreach (JsonElement c in components.EnumerateArray()) {
					Type type = find_type(c.GetProperty("type").GetString(), typeof(Component), path);
					Component component = go.m_components.Find(x => x.GetType() == type && !filled.Contains(x)) ?? go.add_component_raw(type);
					filled.Add(component);
					if (c.TryGetProperty("enabled", out JsonElement enabled)) {
						PropertyInfo p = type.GetProperty("enabled");
						if (p == null) { throw new InvalidDataException(path + ": " + type.Name + " has no enabled flag"); }
						p.SetValue(component, enabled.GetBoolean());
					}
					if (c.TryGetProperty("fields", out JsonElement values)) { pending.Add((component, values)); }
				}
			}
			if (e.TryGetProperty("children", out JsonElement children)) {
				foreach (JsonElement child in children.EnumerateArray()) { build(child, "GameObject", go, pending, path); }
			}
			return go;
		}

		static void apply(object target, JsonElement values, GameObject root, string path) {
			foreach (JsonProperty p in values.EnumerateObject()) {
				FieldInfo field = null;
				foreach (FieldInfo f in Object.serialized_fields(target.GetType())) { if (f.Name == p.Name) { field = f; break; } }
				if (field == null) { throw new InvalidDataException(path + ": " + target.GetType().Name + " has no serialized field " + p.Name); }
				field.SetValue(target, convert(p.Value, field.FieldType, root, path));
			}
		}

		static object convert(JsonElement v, Type t, GameObject root, string path) {
			if (v.ValueKind == JsonValueKind.Null) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
			if (t == typeof(string)) { return v.GetString(); }
			if (t == typeof(bool)) { return v.GetBoolean(); }
			if (t.IsEnum) { return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64()); }
			if (t == typeof(float) || t == typeof(double)) { return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture); }
			if (t.IsPrimitive) { return Convert.ChangeType(v.GetInt64(), t, CultureInfo.InvariantCulture); }
			if (typeof(Object).IsAssignableFrom(t)) { return reference(v.GetString(), t, root, path); }
			if (t.IsArray) {
				var array = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray()) { array.SetValue(convert(item, t.GetElementType(), root, path), i++); }
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in v.EnumerateArray()) { list.Add(convert(item, t.GetGenericArguments()[0], root, path)); }
				return list;
			}
			if (t.IsValueType) {
				object value = Activator.CreateInstance(t);
				if (v.ValueKind != JsonValueKind.Array) { apply(value, v, root, path); return value; }
				var fields = new List<FieldInfo>(Object.serialized_fields(t));
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray()) {
					if (i >= fields.Count) { throw new InvalidDataException(path + ": too many numbers for a " + t.Name); }
					fields[i].SetValue(value, convert(item, fields[i].FieldType, root, path));
					i++;
				}
				if (value is Color color && i == 3) { color.a = 1f; value = color; }
				return value;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)) {
				object value = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				Engine.prepare_serialized(value);
				apply(value, v, root, path);
				return value;
			}
			throw new InvalidDataException(path + ": a " + t.Name + " cannot be read from " + v.GetRawText());
		}

		// An object or component inside this prefab, the root of another file, or an asset by its path.
		static Object reference(string text, Type t, GameObject root, string path) {
			string target = text, type_name = null;
			bool other_file = target.StartsWith("prefab:", StringComparison.Ordinal);
			if (other_file) { target = target.Substring("prefab:".Length); }
			int colon = target.IndexOf(':');
			if (colon >= 0) { type_name = target.Substring(colon + 1); target = target.Substring(0, colon); }
			Object found = null;
			if (other_file || !is_scene_type(t)) { found = load_asset(target, t); }
			else if (root != null) { found = target.Length == 0 ? root : root.transform.Find(target)?.gameObject; }
			Type wanted = type_name == null ? t : find_type(type_name, typeof(Component), path);
			if (found is GameObject go && typeof(Component).IsAssignableFrom(wanted)) { found = go.GetComponent(wanted); }
			if (found == null || !t.IsInstanceOfType(found)) { throw new InvalidDataException(path + ": no " + t.Name + " at \"" + text + "\""); }
			return found;
		}

		static Type find_type(string name, Type base_type, string path) {
			if (!s_types.TryGetValue(name, out Type found)) {
				if (!s_game_loaded) {
					s_game_loaded = true;
					try { Assembly.Load(new AssemblyName("Game")); } catch (FileNotFoundException) { }
				}
				string stubs = typeof(Object).Assembly.GetName().Name;
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
					if (assembly != typeof(Object).Assembly && !Array.Exists(assembly.GetReferencedAssemblies(), a => a.Name == stubs)) { continue; }
					foreach (Type t in assembly.GetTypes()) {
						if (typeof(Object).IsAssignableFrom(t) && (t.FullName == name || t.Name == name)) { found = t; break; }
					}
					if (found != null) { s_types[name] = found; break; }
				}
			}
			if (found == null || !base_type.IsAssignableFrom(found) || found.IsAbstract) {
				throw new InvalidDataException(path + ": no " + base_type.Name + " type named " + name);
			}
			return found;
		}
	}
}
