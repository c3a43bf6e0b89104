/*
 * Spawn origins, counting up implicitly from Normal 0 to Debug 3.
 */
namespace Retro
{
    public enum SpawnSource
    {
        Normal = 0,
        Tutorial,
        AdVideo,
        Debug
    }
}
