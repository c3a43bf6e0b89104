using UnityEngine;

/// <summary>
/// Just used by the weighted base classes. If it's too awkward for it to be IWeightedObject compliant, this'll be the base instead.
/// </summary>
public class WeightedObject : IWeightedObject
{
    /// <summary>
    /// Any int is accepted. WeightedObjectHelper treats negative weights as zero.
    /// </summary>
    public WeightedObject(int weight)
    {
        Weight = weight;
    }

    public int Weight { get; set; }
}
// End of class: WeightedObject
