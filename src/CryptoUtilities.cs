using System.Text;

/// <summary>
/// The stream cipher of the save file (RC4), applied in place with a key the caller gives.
/// </summary>
public static class CryptoUtilities {
	/// <summary>Encrypts the bytes in place with the key; nothing happens without data or a key.</summary>
	public static void gc_rc4_byte_encrypt(byte[] data, string key) {
		rc4(data, key);
	}

	/// <summary>Decrypts the bytes in place with the key; false when there is no data or no key.</summary>
	public static bool gc_rc4_byte_decrypt(byte[] data, string key) {
		return rc4(data, key);
	}

	// RC4 is its own inverse: the key stream is XORed over the data.
	static bool rc4(byte[] data, string key) {
		if (data == null || string.IsNullOrEmpty(key)) { return false; }
		byte[] key_bytes = Encoding.UTF8.GetBytes(key);

		byte[] state = new byte[256];
		for (int i = 0; i < 256; ++i) { state[i] = (byte)i; }
		for (int i = 0, j = 0; i < 256; ++i) {
			j = (j + state[i] + key_bytes[i % key_bytes.Length]) & 0xFF;
			swap(state, i, j);
		}

		for (int n = 0, i = 0, j = 0; n < data.Length; ++n) {
			i = (i + 1) & 0xFF;
			j = (j + state[i]) & 0xFF;
			swap(state, i, j);
			data[n] ^= state[(state[i] + state[j]) & 0xFF];
		}
		return true;
	}

	static void swap(byte[] state, int a, int b) {
		byte value = state[a];
		state[a] = state[b];
		state[b] = value;
	}
}
