using System;
using UnityEngine;

/// <summary>
/// A one-time lesson laid over the game: TutorialManager shows it (its pointer on a target, the
/// world paused) and a tap dismisses it for good. A subclass names what shows it in a public
/// static register(), which UIPrefabReferences calls once the prefabs are mapped.
/// </summary>
public abstract class TutorialBase : MonoBehaviour
{
	private const string COMPLETE_SAVE_KEY = "TutorialBase::Complete::{0}";

	public static event Action<TutorialBase> on_tutorial_dismiss_event;

	[SerializeField] private Transform m_pointer;

	public bool IsShowing { get; private set; }

	/// <summary>
	/// True once a tutorial of the type has been dismissed.
	/// </summary>
	public static bool is_complete(Type tutorial_type)
	{
		return SaveSystem.get_bool(string.Format(COMPLETE_SAVE_KEY, tutorial_type.Name), false);
	}

	/// <summary>
	/// Shows the tutorial with its pointer on the target, if both are there.
	/// </summary>
	public void show(Transform target)
	{
		IsShowing = true;
		NGUITools.SetActive(gameObject, true);

		if (m_pointer != null && target != null)
		{
			m_pointer.position = target.position;
		}

		Main.pause_world(this);
	}

	public void dismiss()
	{
		if (!IsShowing)
		{
			return;
		}

		IsShowing = false;
		SaveSystem.set_bool(string.Format(COMPLETE_SAVE_KEY, GetType().Name), true);
		Main.unpause_world(this);
		NGUITools.SetActive(gameObject, false);

		if (on_tutorial_dismiss_event != null)
		{
			on_tutorial_dismiss_event(this);
		}

		Destroy(gameObject);
	}

	protected static void show<T>(Transform target = null) where T : TutorialBase
	{
		MonoBehaviourSingleton<TutorialManager>.Instance.show<T>(target);
	}

	/// <summary>Shows T at a map button when the map is the active screen and the button is showing, both when asked and when its turn comes.</summary>
	protected static void show_at_map_button<T>(Func<ScreenMap, Transform> button) where T : TutorialBase
	{
		ScreenManager screens = MonoBehaviourSingleton<ScreenManager>.Instance;
		Func<bool> can_show = () => screens.is_active<ScreenMap>() && button(screens.get<ScreenMap>()).gameObject.activeInHierarchy;

		if (can_show())
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.show<T>(button(screens.get<ScreenMap>()), can_show);
		}
	}

	/// <summary>
	/// True when the current level holds a world object that matches.
	/// </summary>
	protected static bool level_has(Predicate<WorldObjectBase> match)
	{
		return MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null &&
			MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(match).Count > 0;
	}

	/// <summary>
	/// The kingdom of the current level.
	/// </summary>
	protected static KingdomType CurrentLevelKingdomType
	{
		get
		{
			LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition;
			return level_definition == null ? KingdomType.Invalid : MonoBehaviourSingleton<KingdomManager>.Instance.get_kingdom_type(level_definition.Index);
		}
	}

	/// <summary>
	/// The type of the level being played, Invalid outside a level.
	/// </summary>
	protected static LevelType CurrentLevelType
	{
		get
		{
			LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition;
			return level_definition == null ? LevelType.Invalid : level_definition.LevelType;
		}
	}
}
