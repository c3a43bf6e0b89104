namespace Retro
{
    /// <summary>
    /// Tuning table entry kinds with explicit values from 0 to 4, and Invalid at -1.
    /// </summary>
    public enum TuningTableEntryType
    {
        Invalid = -1,

        BallAcceleration        = 0,
        DynamicFloat            = 1,
        Loot                    = 2,
        WorldObject             = 3,
        PaddleLength            = 4
    }
}
