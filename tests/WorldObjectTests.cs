/*
 * Builds levels by hand from bare GameObjects, registers them with the WorldObjectManager
 * singleton and checks two things: how apply_damage wears a brick down to its murder, and how an
 * objective on a target completes. add_brick gives each object a collider and sets its vitality by
 * field name. target_completes attaches an objective, loads and sets up the level, then acts on a
 * non-target before the target. Listeners on the static events are removed in finally blocks, so
 * they cannot outlive the test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>World objects of a level: hits, murder and an objective about them.</summary>
public class WorldObjectTests : EngineTest {
	static T add_brick<T>(LevelBase level, string name, Vitality vitality, Vector3 position) where T : WorldObjectBase {
		var go = new GameObject(name);
		go.transform.SetParent(level.transform, false);
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>();
		var brick = go.AddComponent<T>();
		set(brick, "m_vitality", vitality);
		return brick;
	}

	static DamageEventData hit(int amount) {
		return new DamageEventData { DamageType = DamageType.Impact, Amount = amount };
	}

	[Fact]
	public void hits_wear_a_brick_down_and_the_last_one_murders_it() {
		var level = new GameObject("Level").AddComponent<LevelBase>();
		// Vitality.Three starts the brick at 3 HP, so two hits of 1 leave it at 1.
		var brick = add_brick<WorldObjectBase>(level, "Brick", Vitality.Three, Vector3.zero);
		MonoBehaviourSingleton<WorldObjectManager>.Instance.load_world_objects(level);

		var murdered = new List<DamageEventData>();
		System.Action<DamageEventData> listener = x => murdered.Add(x);
		WorldObjectBase.on_world_object_murder_complete_event += listener;
		try {
			brick.apply_damage(hit(1));
			brick.apply_damage(hit(1));
			Assert.Equal(1, brick.CurrentHP);
			Assert.Empty(murdered);
			// At 1 HP the manager counts the brick under Vitality.One, so the count follows the HP
			// left, not the starting vitality.
			Assert.Equal(1, MonoBehaviourSingleton<WorldObjectManager>.Instance.get_spawned_object_count(Vitality.One));

			brick.apply_damage(hit(1));
			Assert.Single(murdered);
			Assert.Same(brick, murdered[0].Victim);
			// The third hit brings HP to 0: the GameObject is deactivated and the Vitality.One
			// count drops from 1 to 0.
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

	/// <summary>
	/// The level of the target and another object, with an objective of type T on the target: what
	/// the other object gets leaves the objective undone, what the target gets completes it.
	/// </summary>
	static void target_completes<T>(WorldObjectBase target, WorldObjectBase other, System.Action<WorldObjectBase> done) where T : ObjectiveWorldObject {
		LevelBase level = target.transform.parent.GetComponent<LevelBase>();
		var objective = new GameObject("Objective").AddComponent<T>();
		objective.transform.SetParent(level.transform, false);
		objective.Targets.Add(target);

		MonoBehaviourSingleton<WorldObjectManager>.Instance.load_world_objects(level);
		level.setup();

		var completed = new List<ObjectiveBase>();
		System.Action<ObjectiveBase> listener = x => completed.Add(x);
		LevelBase.on_all_objectives_complete_event += listener;
		try {
			// The other object goes first. Its action must leave progress at 0 and fire no event,
			// and only the target's action may bring progress to 1 with a single completion.
			done(other);
			Engine.step(0.1f);
			Assert.Empty(completed);
			Assert.Equal(0f, objective.Progress);

			done(target);
			Engine.step(0.1f);
			Assert.Equal(1f, objective.Progress);
			Assert.Equal(new ObjectiveBase[] { objective }, completed);
		}
		finally {
			LevelBase.on_all_objectives_complete_event -= listener;
		}
	}

	[Fact]
	public void destroying_the_targets_completes_the_objective() {
		var level = new GameObject("Level").AddComponent<LevelBase>();
		target_completes<ObjectiveDestroyTargets>(add_brick<WorldObjectBase>(level, "Target", Vitality.One, Vector3.zero),
			add_brick<WorldObjectBase>(level, "Other", Vitality.One, Vector3.right), x => x.apply_damage(hit(1)));
	}

	[Fact]
	public void activating_the_targets_completes_the_activation_objective() {
		var level = new GameObject("Level").AddComponent<LevelBase>();
		// Locks are Invulnerable, so this objective is met through activate() rather than through
		// damage.
		target_completes<ObjectiveActivate>(add_brick<WorldObjectLock>(level, "Cage", Vitality.Invulnerable, Vector3.zero),
			add_brick<WorldObjectLock>(level, "Other", Vitality.Invulnerable, Vector3.right), x => ((WorldObjectLock)x).activate());
	}
}
