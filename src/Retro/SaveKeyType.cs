namespace Retro
{
    /// <summary>
    /// Implicit values: inserting before Scale renumbers later types and breaks reading older
    /// saves.
    /// </summary>
    public enum SaveKeyType
    {
        Other = 0,

        BitArray,
        Vector3,
        Transform,

        // These types are retained for backward compatibiltiy reasons
        Position,
        Rotation,
        Scale
    }
}
