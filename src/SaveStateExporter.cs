using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for importing and exporting game data.
/// </summary>
public static class SaveStateExporter
{
	/// <summary>
	/// The byte indices, in the zeroth element of the header, of the fields of the header tracking the version and header size.
	/// </summary>
	enum FileHeaderIndices : byte
	{
		/// <summary>
		/// These are indices into the uint[] form of the header, 4 bytes each: bytes 0-3 hold the
		/// size, 4-7 the version and 8-11 the encryption flag.
		/// </summary>
		HeaderSizeIndex = 0,
		SaveFileVersion = 1,
		FileEncryptionIndex = 2,
		/// <summary>
		/// NumIndices times 4 must equal FILE_HEADER_SIZE (3 × 4 = 12). Adding a field means
		/// changing both, plus the array size in read_file_header.
		/// </summary>
		NumIndices = 3
	}

	/// <summary>
	/// Turn on/off compression of save game data.
	/// </summary>
	public static bool CompressionEnabled { get; set;}

	/// <summary>
	/// The key to use in the save file encryption.
	/// </summary>
	public static string EncryptionKey
	{
		get {
			return s_encryption_key;
		}
		set {
			// Null or empty values are ignored, so once a key is set it cannot be cleared.
			if (String.IsNullOrEmpty(value)) {
				return;
			}
			s_encryption_key = value;
		}
	}
	private static string s_encryption_key;

	/// <summary>
	/// Turn on/off encryption of save game data.
	/// </summary>
	public static bool EncryptionEnabled
	{
		get {
			return s_encryption_enabled;
		}
		set {
			// Refuse to enable encryption without a key.
			if (value && String.IsNullOrEmpty(EncryptionKey)) {
				// Enabling before EncryptionKey is set is silently ignored, so set the key first.
				return;
			}
			s_encryption_enabled = value;
		}
	}
	private static bool s_encryption_enabled;

	/// <summary>
	/// The save file version. If the save file loaded in does not match this, we don't know how to parse it, thus it is unloadable.
	/// </summary>
	private const byte SAVE_FILE_VERSION = 1;
	/// <summary>
	/// The byte size of the file header.
	/// </summary>
	const int FILE_HEADER_SIZE = 12;

	/// <summary>
	/// The extension of all save game save files.
	/// </summary>
	const string SAVE_FILE_EXTENSION = ".sav";



	// Cache the file header of the loaded save file.
	private static uint[] s_file_header = null;

	//
	// Builds the byte array to save out for this save file.
	//
	public static byte[] build_serialized_bytes(
		Dictionary<string, int> int_dictionary,
		Dictionary<string, float> float_dictionary,
		Dictionary<string, string> string_dictionary
	)
	{
		// Serialize the data.
		byte[] int_bytes = serialize_dictionary<int>(int_dictionary);
		// The int, float, string order is the file layout. There are no section lengths, so
		// parse_data must read the sections in this same order.
		byte[] float_bytes = serialize_dictionary<float>(float_dictionary);
		byte[] string_bytes = serialize_string_dictionary(string_dictionary);

		// Calculate the total size of the save file.
		int total_payload_size = int_bytes.Length + float_bytes.Length + string_bytes.Length;

		// Any exception inside yields null rather than propagating.
		try
		{
			// Allocate a buffer large enough to hold the entire save file.
			byte[] buffer = new byte[total_payload_size];

			// Set the offset in the buffer to zero.
			uint offset = 0;

			// Copy all the serialized bytes to the allocated byte buffer.
			concatenate_data(int_bytes, buffer, ref offset);
			concatenate_data(float_bytes, buffer, ref offset);
			concatenate_data(string_bytes, buffer, ref offset);

			// If we should encrypt the data, do so here.
			if (EncryptionEnabled) {
				// Only the payload is encrypted. The header is written separately, so the
				// encryption flag stays readable.
				CryptoUtilities.gc_rc4_byte_encrypt(buffer, EncryptionKey);
			}

			// Return the byte array to use as the save file.
			return buffer;
		}
		catch (Exception)
		{
		}

		return null;
	}

	//
	// Saves the entire game state to a player save file.
	//
	public static byte[] save_game_state_to_file(
		string save_file_name,
		Dictionary<string, int> int_dictionary,
		Dictionary<string, float> float_dictionary,
		Dictionary<string, string> string_dictionary
	)
	{
		// Returns the payload without the header, encrypted if enabled, or null on any failure.
		if (string.IsNullOrEmpty(save_file_name))
		{
			return null;
		}

		// Serialize all game data into a byte array.
		byte[] buffer = build_serialized_bytes(
			int_dictionary,
			float_dictionary,
			string_dictionary
		);

		if (null == buffer)
			return null;

		try
		{
			// Create the file header.
			byte[] header = create_file_header();

			// Get the path to the save file.
			string save_file_path = get_save_file_path(save_file_name);

			// Create the data directory.
			create_data_directory_if_needed();

			// Write out the save file.
			using (FileStream stream = new FileStream(save_file_path, FileMode.Create))
			{
				// The header comes first, and loading skips exactly FILE_HEADER_SIZE bytes before
				// the payload.
				stream.Write(header, 0, header.Length);
				stream.Write(buffer, 0, buffer.Length);
			}

			// If this is a debug build on Android, also write a copy of the save file to the sdcard.
			// This is a double safety valve in case we mess up the production save data.
			if (Debug.isDebugBuild && Application.platform == RuntimePlatform.Android) {
				// A failure writing this copy is caught below, and the method then returns null
				// even though the main file was already written.
				using (FileStream stream = new FileStream("/sdcard/" + save_file_name + SAVE_FILE_EXTENSION, FileMode.Create))
				{
					stream.Write(header, 0, header.Length);
					stream.Write(buffer, 0, buffer.Length);
				}
			}
			return buffer;
		}
		catch (Exception)
		{
		}

		return null;
	}

	//
	// Loads the save file from a given file path.
	//
	public static byte[] load_bytes_from_file(string save_file_name)
	{
		// Guarantee the save file exists.
		if (string.IsNullOrEmpty(save_file_name))
		{
			return null;
		}

		// Get the path to the save file.
		string save_file_path = get_save_file_path(save_file_name);

		// No save file, no load.
		if (!File.Exists(save_file_path))
		{
			return null;
		}

		// Read the save file header
		s_file_header = read_file_header(save_file_path);

		// The file header is invalid or unreadable, thus we cannot tell what type of format this file is.
		if (null == s_file_header) {
			return null;
		}

		// Read the rest of the file.
		byte[] buffer = null;

		try
		{
			using (FileStream stream = new FileStream(save_file_path, FileMode.Open, FileAccess.Read))
			{
				// How big is the file?
				int file_size = (int)stream.Length;

				// Is the file real, or is there not enough room for at least a header?
				if (file_size <= FILE_HEADER_SIZE) {
					// Even three empty sections take 3 × 4 = 12 bytes of payload, so a file
					// holding only a header cannot be a valid save.
					return null;
				}

				// Instead of seeking using the header's size from the zeroth element, assume this file is the only version of itself and seek to the size of the header.
				stream.Seek(FILE_HEADER_SIZE, SeekOrigin.Begin);

				// Calculate the size of the actual data minus the header.
				int save_data_size = file_size - FILE_HEADER_SIZE;

				// Allocate a buffer large enough to hold all the save game data.
				buffer = new byte[save_data_size];

				// Read in the rest of the bytes.
				int bytes_read = stream.Read(buffer, 0, save_data_size);

				// Guarantee we didn't read in to end of the file accidentally. 
				if (bytes_read != save_data_size)
				{
					// Stream.Read may return fewer bytes than asked for. This method treats a
					// short read as failure and does not retry.
					return null;
				}
			}
		}
		catch (Exception)
		{
			return null;
		}
		return buffer;

	}

	//
	// Loads the save file from a given file path.
	//
	public static bool load_game_state_from_file(
		string save_file_name,
		ref Dictionary<string, int> int_dictionary,
		ref Dictionary<string, float> float_dictionary,
		ref Dictionary<string, string> string_dictionary
	)
	{

		// This call caches the header in s_file_header. The encryption flag read next comes from
		// that cache, so this call must come first.
		byte[] buffer = load_bytes_from_file(save_file_name);
		if (null == buffer)
			return false;

		// Read out whether the save file is encrypted.
		bool isEncrypted = Convert.ToBoolean(s_file_header[(byte)FileHeaderIndices.FileEncryptionIndex]);

		// If this save game is encrypted, decrypt the contents of the save file into the buffer for actual file parsing.
		if (isEncrypted && !decrypt_data_in_place(buffer)) {
			// A decrypt failure, including having no key set, aborts the load.
			return false;
		}

		return parse_data(
			buffer,
			ref int_dictionary,
			ref float_dictionary,
			ref string_dictionary
		);

	}

	//
	// Loads the game state from an encrypted data buffer.
	//
	public static bool load_game_state_from_data(
		byte[] data,
		ref Dictionary<string, int> int_dictionary,
		ref Dictionary<string, float> float_dictionary,
		ref Dictionary<string, string> string_dictionary
	)
	{
		// Decrypt the buffer before parsing it.
		if (!decrypt_data_in_place(data)) {
			// This always decrypts, so pass only headerless buffers that were produced with
			// encryption enabled.
			return false;
		}

		return parse_data(
			data,
			ref int_dictionary,
			ref float_dictionary,
			ref string_dictionary
		);
	}

	//
	// Deletes the save file with the given name, if it exists.
	//
	public static void delete_save_files(string save_file_name)
	{
		if (string.IsNullOrEmpty(save_file_name))
		{
			return;
		}

		string save_file_path = get_save_file_path(save_file_name);
		if (File.Exists(save_file_path))
		{
			// Only the main save file is deleted; the debug copy on /sdcard stays.
			File.Delete(save_file_path);
		}
	}

	//
	// Gets the correct save file directory, whether Android has external storage enabled or not.
	//
	public static string get_save_file_directory()
	{
		// Store our save files in the Android data folder alongside the asset bundle. This prevents us from being able to trick Unity's
		// asset bundle manager by simply setting the PlayerPreference for the version, and instead it will force a legitimate install or 
		// update.
		string android_persistent_data_path = DeviceUtilities.internal_storage_path;
		// A non-empty internal storage path wins; otherwise Unity's persistentDataPath is used.
		if (!string.IsNullOrEmpty(android_persistent_data_path))
		{
			return android_persistent_data_path;
		}
		return Application.persistentDataPath;
	}

	//
	// Gets the complete path to a save file located in the persistent data path.
	//
	static string get_save_file_path(string save_file_name)
	{
		string output_save_file_name = save_file_name + SAVE_FILE_EXTENSION;
		return get_save_file_directory() + "/" + output_save_file_name;
	}

	// Decrypts the data buffer in place.
	static bool decrypt_data_in_place(byte[] data)
	{
		// No key  = no decrypt for you.
		if (string.IsNullOrEmpty(EncryptionKey))
			return false;

		if (CryptoUtilities.gc_rc4_byte_decrypt(data, EncryptionKey)) {
			return true;
		}
		return false;
	}

	// Using the given save game data, populate the dictionary in the order serialized into the data.
	static bool parse_data(
		byte[] data,
		ref Dictionary<string, int> int_dictionary,
		ref Dictionary<string, float> float_dictionary,
		ref Dictionary<string, string> string_dictionary
	)
	{
		// Decode the game data.
		try
		{
			// Begin at the head of the buffer with this index.
			int save_data_byte_index = 0;

			// Get the data back out.
			populate_dictionary<int>(data, ref int_dictionary, ref save_data_byte_index);
			// populate_dictionary leaves the reference untouched when it rejects the count. This
			// check therefore reports failure only if the caller passed in null.
			if (null == int_dictionary)
			{
				return false;
			}

			populate_dictionary<float>(data, ref float_dictionary, ref save_data_byte_index);
			if (null == float_dictionary)
			{
				return false;
			}

			populate_string_dictionary(data, ref string_dictionary, ref save_data_byte_index);
			if (null == string_dictionary)
			{
				return false;
			}
		}
		catch (Exception)
		{
			// Truncated or corrupt data makes BitConverter or BlockCopy throw, and that throw ends
			// up here. Dictionaries assigned before the failure stay assigned.
			return false;
		}
		return true;
	}

	// Reads the file header out of a given file.
	static uint[] read_file_header(string save_file_path)
	{
		try
		{
			// Open the file for reading.
			using (FileStream stream = new FileStream(save_file_path, FileMode.Open, FileAccess.Read))
			{
				// Read the first 12 bytes of the header.
				byte[] data = new byte[FILE_HEADER_SIZE];
				int bytes_read = stream.Read(data, 0, FILE_HEADER_SIZE);
				if (bytes_read != FILE_HEADER_SIZE)
				{
					return null;
				}

				// Convert the byte version of the header to the integer version.
				uint[] file_header = new uint[3];
				// This uses the machine's byte order, matching create_file_header.
				Buffer.BlockCopy(data, 0, file_header, 0, FILE_HEADER_SIZE);

				// Validate the header size
				uint header_size = file_header[(byte)FileHeaderIndices.HeaderSizeIndex];
				// The size field must read exactly 12.
				if (header_size != FILE_HEADER_SIZE)
				{
					return null;
				}

				// Make sure this is the drop we expect.
				uint version = file_header[(byte)FileHeaderIndices.SaveFileVersion];
				// Raising SAVE_FILE_VERSION makes every existing save unloadable.
				if (version != SAVE_FILE_VERSION)
				{
					return null;
				}

				// This is a valid, readable header for this type of save file.
				return file_header;
			}
		}
		catch (Exception)
		{
		}

		return null;
	}

	// Creates a new file header.
	static byte[] create_file_header()
	{
		// Create the file header.
		uint[] file_header = new uint[(byte)FileHeaderIndices.NumIndices];
		file_header[(byte)FileHeaderIndices.HeaderSizeIndex] = FILE_HEADER_SIZE;
		file_header[(byte)FileHeaderIndices.SaveFileVersion] = SAVE_FILE_VERSION;
		// Recorded at write time, so a load decrypts based on the file, not on the current
		// EncryptionEnabled.
		file_header[(byte)FileHeaderIndices.FileEncryptionIndex] = EncryptionEnabled ? (uint)1 : 0;

		byte[] header = new byte[FILE_HEADER_SIZE];
		Buffer.BlockCopy(file_header, 0, header, 0, FILE_HEADER_SIZE);
		return header;
	}

	// Create the directory the save file will live in, if needed.
	static void create_data_directory_if_needed()
	{
		string save_file_directory = get_save_file_directory();
		if (!Directory.Exists(save_file_directory))
		{
			Directory.CreateDirectory(save_file_directory);
		}
	}

	// Serializes dictionaries to a sequential byte array.
	static byte[] serialize_dictionary<T>(Dictionary<string, T> dictionary)
	{
		// A missing dictionary is saved as an empty one: its entry count header of zero.
		if (null == dictionary)
		{
			// populate_dictionary reads this back as an empty dictionary, not null.
			return (new byte[4]);
		}

		byte[] buffer = null;

		// First serialize all accumulated assets into a byte buffer.

		// Get the number of elements in this dictionary.
		int dictionary_count = dictionary.Count;

		// Create a list of buffers, one per value and key in the dictionary.
		List<string> key_list = new List<string>(dictionary_count);
		List<T> value_list = new List<T>(dictionary_count);

		// Keep track of the total character count to create the underlying buffer later.
		int char_size = dictionary_count * 4;

		// For each key-value pair in the dictionary, gather the keys into a list of strings and the values into a list of the appropriate array type.
		foreach (var kvp in dictionary)
		{
			value_list.Add(kvp.Value);
			key_list.Add(kvp.Key);
			// Length counts UTF-16 characters, and ASCII encoding writes one byte per character
			// (non-ASCII becomes '?'), so the sizes agree.
			char_size += kvp.Key.Length;
		}

		// Get the size of a element in the value list.
		int value_size = get_size_of_type<T>();

		// In order to illuminate the complexities of serializing and deserializing a dictionary to an array of bytes, store the following number of data:
		//   - 4 bytes for storing the dictionary entry count header
		//   - The number of dictionary elements times the size of the type each element in the dictionary holds (int, uint, float)
		//   - And finally an array element storing the length string and each characters ascii encoding.
		int total_size = 4 + (dictionary_count * value_size) + char_size;
		buffer = new byte[total_size];

		// Create the byte version of the integer = dictionary element count.
		byte[] byte_dictionary_count = System.BitConverter.GetBytes(dictionary_count);

		// Copy this header to the buffer.
		System.Buffer.BlockCopy(byte_dictionary_count, 0, buffer, 0, 4);

		// Set the offset in which to store the actual data in the buffer from here.
		int offset = 4;

		// Encode all the dictionary values first.
		for (int dictionary_index = 0; dictionary_index < value_list.Count; ++dictionary_index)
		{
			// This is a convenient way to create a temporary array of a given type of 1 element (or an array in this case)
			T[] value = new T[1];

			// Get the ith element of the value list.
			value[0] = value_list[dictionary_index];

			// Copy the value at the given offset into the buffer to save out.
			System.Buffer.BlockCopy(value, 0, buffer, offset, value_size);

			// Shift the offset to past the saved value.
			offset += value_size;
		}

		// Encode all the dictionary keys next.
		for (int key_list_index = 0; key_list_index < dictionary_count; ++key_list_index)
		{
			// Get the length of this asset string.
			int dictionary_key_length = key_list[key_list_index].Length;

			// Create the byte version of the integer = string length.
			byte[] byte_dictionary_key_length = System.BitConverter.GetBytes(dictionary_key_length);

			// Copy this header to the buffer.
			System.Buffer.BlockCopy(byte_dictionary_key_length, 0, buffer, offset, 4);

			// Shift the offset to past this integer.
			offset += 4;

			// Encode the string into its ascii representation.
			byte[] dictionary_string_bytes = System.Text.Encoding.ASCII.GetBytes(key_list[key_list_index]);

			// Copy the string that represents this type's text to the buffer.
			System.Buffer.BlockCopy(dictionary_string_bytes, 0, buffer, offset, dictionary_key_length);

			// Shift the offset past the byte representation of the string.
			offset += dictionary_string_bytes.Length;
		}
		return buffer;
	}

	// Deserializes byte data into a dictionary.
	static void populate_dictionary<T>(
		byte[] raw_save_data,
		ref Dictionary<string, T> dictionary,
		ref int save_data_byte_index
	)
	{
		// The first four bytes of the save game are that of an integer of the dictionary element count.
		int element_count = System.BitConverter.ToInt32(raw_save_data, save_data_byte_index);

		// Do a bounds check here in the data: each element takes at least its value and its key's length.
		if (element_count < 0 || element_count > (raw_save_data.Length / (get_size_of_type<T>() + 4)))
			return;

		// Shift the offset by four positions.
		save_data_byte_index += 4;

		// Create a temporary value array to hold the dictionary values.
		T[] key_value_pair_values = new T[element_count];

		// Calculate the total byte size this array of values will consume.
		int total_value_size = element_count * get_size_of_type<T>();

		// Get the data as the correct type.
		System.Buffer.BlockCopy(raw_save_data, save_data_byte_index, key_value_pair_values, 0, total_value_size);

		// Move the offset past that array of values.
		save_data_byte_index += total_value_size;

		// Create an array to hold the dictionary keys in.
		string[] dictionary_keys = new string[element_count];

		// Each key (string) in the map is preceded by an integer value denoting how many characters the string holds.
		for (int key_count_index = 0; key_count_index < element_count; ++key_count_index)
		{
			// Get the string length out of the raw data and shift the offset past it.
			int string_length = System.BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			save_data_byte_index += 4;

			// Copy the string our of the raw data and shift the offset past it.
			byte[] ascii_key = new byte[string_length];
			// A negative length or one past the buffer's end throws; parse_data catches it.
			System.Buffer.BlockCopy(raw_save_data, save_data_byte_index, ascii_key, 0, string_length);
			save_data_byte_index += string_length;

			// Convert the ascii version to a system string in an array of all the keys this dictionary holds.
			string key = System.Text.Encoding.ASCII.GetString(ascii_key);
			dictionary_keys[key_count_index] = key;
		}

		// Create the return value, which is a dictionary of elcount number of elements and the result of the keys (int) to corresponding value in the dictionary relationship.
		dictionary = new Dictionary<string, T>(element_count);
		// With duplicate keys, the later value overwrites the earlier one without throwing.
		for (int populate_dictionary_index = 0; populate_dictionary_index < element_count; ++populate_dictionary_index)
		{
			string key = dictionary_keys[populate_dictionary_index];

			// The value of the dictionary is the element at the given index in the value array.
			dictionary[key] = key_value_pair_values[populate_dictionary_index];
		}
	}

	// Serializes dictionaries to a sequential byte array.
	static byte[] serialize_string_dictionary(Dictionary<string, string> dictionary)
	{
		// A missing dictionary is saved as an empty one: its entry count header of zero.
		if (null == dictionary)
		{
			// populate_string_dictionary reads this back as an empty dictionary, not null.
			return (new byte[4]);
		}

		byte[] buffer = null;

		// First serialize all accumulated assets into a byte buffer.

		// Get the number of elements in this dictionary.
		int dictionary_count = dictionary.Count;

		// Create a list of buffers, one per value and key in the dictionary.
		List<string> key_list = new List<string>(dictionary_count);
		List<string> value_list = new List<string>(dictionary_count);

		// Keep track of the total character count to create the underlying buffer later.
		uint value_string_character_count = (uint)(dictionary_count * 4);
		// Both counters include 4 bytes per entry for length prefixes. For example, key "a" with
		// value "xyz" gives 4 + (4+1) + (4+3) = 16 bytes.
		uint key_string_character_count = (uint)(dictionary_count * 4);

		// For each key-value pair in the dictionary, gather the keys into a list of strings and the values into a list of the appropriate array type.
		foreach (var kvp in dictionary)
		{
			key_list.Add(kvp.Key);
			value_list.Add(kvp.Value);
			key_string_character_count += (uint)kvp.Key.Length;
			// A null key or value throws here. build_serialized_bytes calls this outside its try,
			// so the exception reaches its caller.
			value_string_character_count += (uint)kvp.Value.Length;
		}

		// In order to illuminate the complexities of serializing and deserializing a dictionary to an array of bytes, store the following number of data:
		//   - 4 bytes for number of elcount
		//   - 4 bytes per element to store the length of the value
		//   - And length of all values string array element storing the value string and each characters ascii encoding.
		//   - 4 bytes per element to store the length of the key
		//   - And length of all keys string array element storing the key string and each characters ascii encoding.
		uint total_size = 4 + key_string_character_count + value_string_character_count;
		buffer = new byte[total_size];

		// Create the byte version of the integer = dictionary element count.
		byte[] byte_dictionary_count = System.BitConverter.GetBytes(dictionary_count);

		// Copy this header to the buffer.
		System.Buffer.BlockCopy(byte_dictionary_count, 0, buffer, 0, 4);

		// Set the offset in which to store the actual data in the buffer from here.
		int offset = 4;

		// Encode all the dictionary values first.
		for (int dictionary_index = 0; dictionary_index < value_list.Count; ++dictionary_index)
		{
			// Get the length of this asset string.
			int dictionary_value_length = value_list[dictionary_index].Length;

			// Create the byte version of the integer = string length.
			byte[] byte_dictionary_value_length = System.BitConverter.GetBytes(dictionary_value_length);

			// Copy this header to the buffer.
			System.Buffer.BlockCopy(byte_dictionary_value_length, 0, buffer, offset, 4);

			// Shift the offset to past this integer.
			offset += 4;

			// Encode the string into its ascii representation.
			byte[] dictionary_string_bytes = System.Text.Encoding.ASCII.GetBytes(value_list[dictionary_index]);

			// Copy the string that represents this type's text to the buffer.
			System.Buffer.BlockCopy(dictionary_string_bytes, 0, buffer, offset, dictionary_value_length);

			// Shift the offset past the byte representation of the string.
			offset += dictionary_string_bytes.Length;
		}

		// Encode all the dictionary keys next.
		for (int key_list_index = 0; key_list_index < dictionary_count; ++key_list_index)
		{
			// Get the length of this asset string.
			int dictionary_key_length = key_list[key_list_index].Length;

			// Create the byte version of the integer = string length.
			byte[] byte_dictionary_key_length = System.BitConverter.GetBytes(dictionary_key_length);

			// Copy this header to the buffer.
			System.Buffer.BlockCopy(byte_dictionary_key_length, 0, buffer, offset, 4);

			// Shift the offset to past this integer.
			offset += 4;

			// Encode the string into its ascii representation.
			byte[] dictionary_string_bytes = System.Text.Encoding.ASCII.GetBytes(key_list[key_list_index]);

			// Copy the string that represents this type's text to the buffer.
			System.Buffer.BlockCopy(dictionary_string_bytes, 0, buffer, offset, dictionary_key_length);

			// Shift the offset past the byte representation of the string.
			offset += dictionary_string_bytes.Length;
		}

		return buffer;
	}

	// Deserializes byte data into a dictionary.
	static void populate_string_dictionary(
		byte[] raw_save_data,
		ref Dictionary<string, string> dictionary,
		ref int save_data_byte_index
	)
	{
		// The first four bytes of the save game are that of an integer of the dictionary element count.
		int element_count = System.BitConverter.ToInt32(raw_save_data, save_data_byte_index);

		// Sanity check here in the data: each element takes at least its value's length and its key's length.
		if (element_count < 0 || element_count > (raw_save_data.Length / 8))
			return;

		// Shift the offset by four positions.
		save_data_byte_index += 4;

		// Create a dictionary to hold the dictionary values.
		string[] key_value_pair_values = new string[element_count];

		// Get the data into the value string values.
		for (int value_count_index = 0; value_count_index < element_count; ++value_count_index)
		{
			// Get the string length out of the raw data and shift the offset past it.
			int string_length = System.BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			// Each element needs at least 8 bytes (two length prefixes), so a 100-byte buffer
			// passes the count check for up to 12 elements.
			save_data_byte_index += 4;

			// Copy the string our of the raw data and shift the offset past it.
			byte[] ascii_value = new byte[string_length];
			System.Buffer.BlockCopy(raw_save_data, save_data_byte_index, ascii_value, 0, string_length);
			save_data_byte_index += string_length;

			// Convert the ascii version to a system string in an array of all the values this dictionary holds.
			string value = System.Text.Encoding.ASCII.GetString(ascii_value);
			key_value_pair_values[value_count_index] = value;
		}

		// Create an array to hold the dictionary keys in.
		string[] dictionary_keys = new string[element_count];

		// Each key (string) in the map is preceded by an integer value denoting how many characters the string holds.
		for (int key_count_index = 0; key_count_index < element_count; ++key_count_index)
		{
			// Get the string length out of the raw data and shift the offset past it.
			int string_length = System.BitConverter.ToInt32(raw_save_data, save_data_byte_index);
			save_data_byte_index += 4;

			// Copy the string our of the raw data and shift the offset past it.
			byte[] ascii_key = new byte[string_length];
			System.Buffer.BlockCopy(raw_save_data, save_data_byte_index, ascii_key, 0, string_length);
			save_data_byte_index += string_length;

			// Convert the ascii version to a system string in an array of all the keys this dictionary holds.
			string key = System.Text.Encoding.ASCII.GetString(ascii_key);
			dictionary_keys[key_count_index] = key;
		}

		// Create the return value, which is a dictionary of elcount number of elements and the result of the keys (int) to corresponding value in the dictionary relationship.
		dictionary = new Dictionary<string, string>(element_count);
		// With duplicate keys, the later value overwrites the earlier one.
		for (int populate_dictionary_index = 0; populate_dictionary_index < element_count; ++populate_dictionary_index)
		{
			string key = dictionary_keys[populate_dictionary_index];

			// The value of the dictionary is the element at the given index in the value array.
			dictionary[key] = key_value_pair_values[populate_dictionary_index];
		}
	}


	// Get the size of all supported dictionary types.
	static int get_size_of_type<T>()
	{
		// Lots of input error checks.
		Type type = typeof(T);

		if (type == typeof(System.Int32))
			return 4;

		if (type == typeof(System.UInt32))
			return 4;

		if (type == typeof(System.Single))
			return 4;

		// Returning 0 keeps populate_dictionary's bounds divisor at 4 rather than dividing by
		// zero.
		return 0;
	}

	// Shorthand method for copying one buffer to another and updating a tracked offset.
	static void concatenate_data(byte[] source_buffer, byte[] target_buffer, ref uint target_offset)
	{
		// The target must have room; build_serialized_bytes sizes it as the exact sum of the three
		// sections.
		System.Buffer.BlockCopy(source_buffer, 0, target_buffer, (int)target_offset, source_buffer.Length);
		target_offset += (uint)source_buffer.Length;
	}
}
