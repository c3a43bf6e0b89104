/// <summary>
/// An A/B test variable holding a float.
/// </summary>
public class ABVariableFloat : ABVariable<float> {
	public ABVariableFloat(string name, float default_value) : base(name, default_value) { }
}
