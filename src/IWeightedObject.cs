/// <summary>
/// Something picked at random in proportion to its weight (see WeightedObjectHelper).
/// </summary>
public interface IWeightedObject {
	/// <summary>The chance of being picked, relative to the others; zero or less is never picked.</summary>
	int Weight { get; }
}
