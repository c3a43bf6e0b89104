using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>World objects of a level: hits, murder and an objective about them.</summary>
public class WorldObjectTests : EngineTest {
	static WorldObjectBase add_brick(LevelBase level, string name, Vitality vitality, Vector3 position) {
		var go = new GameObject(name);
		go.transform.SetParent(level.transform, false);
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>();
		var brick = go.AddComponent<WorldObjectBase>();
		typeof(WorldObjectBase).GetField("m_vitality", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(brick, vitality);
		return brick;
	}

	static DamageEventData hit(int amount) {
		return new DamageEventData { DamageType = DamageType.Impact, Amount = amount };
	}

	[Fact]
	public void hits_wear_a_brick_down_and_the_last_one_murders_it() {
		var level = new GameObject("Level").AddComponent<LevelBase>();
		var brick = add_brick(level, "Brick", Vitality.Three, Vector3.zero);
		MonoBehaviourSingleton<WorldObjectManager>.Instance.load_world_objects(level);

		var murdered = new List<DamageEventData>();
		System.Action<DamageEventData> listener = x => murdered.Add(x);
		WorldObjectBase.on_world_object_murder_complete_event += listener;
		try {
			brick.apply_damage(hit(1));
			brick.apply_damage(hit(1));
			Assert.Equal(1, brick.CurrentHP);
			Assert.Empty(murdered);
			Assert.Equal(1, MonoBehaviourSingleton<WorldObjectManager>.Instance.get_spawned_object_count(Vitality.One));

			brick.apply_damage(hit(1));
			Assert.Single(murdered);
			Assert.Same(brick, murdered[0].Victim);
			Assert.False(brick.gameObject.activeSelf);
			Assert.Equal(0, MonoBehaviourSingleton<WorldObjectManager>.Instance.get_spawned_object_count(Vitality.One));

			// A murdered object takes no more hits.
			brick.apply_damage(hit(1));
			Assert.Single(murdered);
		}
		finally {
			WorldObjectBase.on_world_object_murder_complete_event -= listener;
		}
	}

	[Fact]
	public void destroying_the_targets_completes_the_objective() {
		var level = new GameObject("Level").AddComponent<LevelBase>();
		var target = add_brick(level, "Target", Vitality.One, Vector3.zero);
		var other = add_brick(level, "Other", Vitality.One, Vector3.right);
		var objective = new GameObject("Objective").AddComponent<ObjectiveDestroyTargets>();
		objective.transform.SetParent(level.transform, false);
		objective.Targets.Add(target);

		MonoBehaviourSingleton<WorldObjectManager>.Instance.load_world_objects(level);
		level.setup();

		var completed = new List<ObjectiveBase>();
		System.Action<ObjectiveBase> listener = x => completed.Add(x);
		LevelBase.on_all_objectives_complete_event += listener;
		try {
			other.apply_damage(hit(1));
			Engine.step(0.1f);
			Assert.Empty(completed);
			Assert.Equal(0f, objective.Progress);

			target.apply_damage(hit(1));
			Engine.step(0.1f);
			Assert.Equal(1f, objective.Progress);
			Assert.Equal(new ObjectiveBase[] { objective }, completed);
		}
		finally {
			LevelBase.on_all_objectives_complete_event -= listener;
		}
	}
}
