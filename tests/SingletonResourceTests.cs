/*
 * Checks the MonoBehaviourSingleton base and the resource pool through small probe types. One
 * probe has a prefab under Resources and the other has none. PoolProbe holds the ID that the pool
 * gives to what it creates.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SingletonProbe : MonoBehaviourSingleton<SingletonProbe> {
	[SerializeField] private int m_lives;
	public int Lives { get { return m_lives; } }
}

public class PlainSingletonProbe : MonoBehaviourSingleton<PlainSingletonProbe> { }

public class PoolProbe : MonoBehaviour, IPoolResource {
	public int ResourceID { get; set; }
}

public class SingletonResourceTests : EngineTest {
	[Fact]
	public void singleton_is_made_once_from_its_prefab() {
		string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		Directory.CreateDirectory(folder);
		// The JSON under Resources, named after the type, is the prefab that Instance loads, and
		// its m_lives of 5 is what Lives reads back.
		File.WriteAllText(Path.Combine(folder, "SingletonProbe.json"), "{ \"components\": [ { \"type\": \"SingletonProbe\", \"fields\": { \"m_lives\": 5 } } ] }");

		SingletonProbe first = SingletonProbe.Instance;

		Assert.Same(first, SingletonProbe.Instance);
		Assert.Equal(5, first.Lives);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SingletonProbe>());
	}

	[Fact]
	public void singleton_without_prefab_is_a_new_object_made_again_once_destroyed() {
		PlainSingletonProbe first = PlainSingletonProbe.Instance;
		Assert.Same(first, PlainSingletonProbe.Instance);

		UnityEngine.Object.Destroy(first.gameObject);
		// Destroy takes effect only after the frame, so the step has to come before Instance sees
		// that the object is gone and makes a new one.
		Engine.step(0.1f);

		Assert.NotSame(first, PlainSingletonProbe.Instance);
		Assert.True(PlainSingletonProbe.Instance != null);
	}

	[Fact]
	public void resource_returned_to_the_pool_is_handed_out_again() {
		var id = new ResourceID(900001);
		Transform container = new GameObject("container").transform;
		PoolProbe first = ResourceManager.Instance.create<PoolProbe>(id, container);
		PoolProbe second = ResourceManager.Instance.create<PoolProbe>(id, container);
		Assert.NotSame(first, second);
		Assert.Equal(900001, first.ResourceID);

		// Once first is back in the pool, the next create for the same ID hands out that same
		// object and takes it out of the pool.
		first.gameObject.SetActive(false);
		ResourceManager.Instance.return_to_pool(first);
		Assert.True(ResourceManager.Instance.resource_exists_in_pool(first));

		Assert.Same(first, ResourceManager.Instance.create<PoolProbe>(id, container));
		Assert.False(ResourceManager.Instance.resource_exists_in_pool(first));
	}
}
