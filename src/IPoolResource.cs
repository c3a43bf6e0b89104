/// <summary>
/// An object that ResourceManager can take back into its pool and hand out again. ResourceID is the
/// id of the resource it was made from (set by ResourceManager.create); it picks the pool.
/// </summary>
public interface IPoolResource {
	int ResourceID { get; set; }
}
