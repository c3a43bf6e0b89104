/// <summary>
/// A value the A/B test server may tune, known by its server name. Until the server gives one,
/// Value is the default the game ships with.
/// </summary>
public abstract class ABVariable<T> {
	protected ABVariable(string name, T default_value) {
		Name = name;
		Value = default_value;
	}

	public string Name { get; }
	public T Value { get; }
}
