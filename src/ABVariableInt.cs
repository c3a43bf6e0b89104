/// <summary>
/// An A/B test variable holding an int.
/// </summary>
public class ABVariableInt : ABVariable<int> {
	public ABVariableInt(string name, int default_value) : base(name, default_value) { }
}
