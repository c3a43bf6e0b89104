using System.Collections.Generic;

/// <summary>
/// A world object that spawns others from a list of entries; its save data keeps a copy of them.
/// </summary>
public interface IWorldObjectSpawner
{
	List<WorldObjectSaveDataSpawnable> SpawnableData { get; }
}
