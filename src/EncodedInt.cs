using System;

/// <summary>
/// An int kept masked in memory, so the plain number is not sitting in the process for a memory editor
/// to find; it is saved and loaded plainly through SaveSystem.
/// </summary>
public class EncodedInt {
	private static readonly Random s_random = new Random();

	private int m_mask;
	private int m_encoded;

	public EncodedInt() {
		Value = 0;
	}

	public int Value {
		get { return m_encoded ^ m_mask; }
		set {
			m_mask = s_random.Next(int.MinValue, int.MaxValue);
			m_encoded = value ^ m_mask;
		}
	}

	/// <summary>Takes the value saved under the key, or the given value when nothing is saved there.</summary>
	public void load(string key, int value) {
		Value = SaveSystem.get_int(key, value);
	}

	/// <summary>Saves the value under the key.</summary>
	public void save(string key) {
		SaveSystem.set_int(key, Value);
	}
}
