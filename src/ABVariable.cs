using System;
using System.Globalization;

/// <summary>
/// A value the A/B test server may tune, known by its server name. Until the server gives one,
/// Value is the default the game ships with.
/// </summary>
public abstract class ABVariable<T> {
	private readonly T m_default_value;

	protected ABVariable(string name, T default_value) {
		Name = name;
		m_default_value = default_value;
	}

	public string Name { get; }

	public T Value {
		get {
			ABTestManager.ABVariableData data = ABTestManager.all_ab_variable_data.Find(x => x.LeanplumName == Name);
			if (data == null || data.LeanplumValue == null) { return m_default_value; }
			return (T)Convert.ChangeType(data.LeanplumValue, typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
