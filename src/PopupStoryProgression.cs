/*
 * Shows story panels from the map screen at fixed progression indices. LEVELS and m_displays share
 * indices. Consecutive equal entries, such as the two zeros, form one multi-panel sequence.
 * int.MaxValue stands for being past KingdomManager's final level. show_if_pending re-enables
 * entries above the current index and then shows the popup if the current index, or int.MaxValue,
 * is listed and not suppressed. Next or back steps through the panels that share the index, and
 * dismissing saves a suppress flag for the last panel's level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PopupStoryProgression : PopupBase
{
	#region Constants
	private const string SUPPRESS_SAVE_KEY = "PopupStoryProgression::Suppress{0}";

	/// <summary>
	/// For example, progression 0 gives panels 0 and 1, and 30 gives panel 2. Past the final level
	/// the player sees panel 8.
	/// </summary>
	private static readonly List<int> LEVELS = new List<int>
	{
		0,
		0,
		30,
		62,
		94,
		126,
		158,
		190,
		int.MaxValue
	};
	#endregion

	#region Serialized
	[SerializeField]
	private GameObject[] m_displays;

	[SerializeField]
	private UILabel m_button_label_end;

	[SerializeField]
	private UILabel m_button_label_next;

	[SerializeField]
	private UILabel m_button_label_play;
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	#endregion

	#region Implementation
	private int m_story_index;
	#endregion

	#region Properties
	#endregion

	#region Public
	public static bool show_if_pending()
	{
		if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		if (!MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMap>() || ScreenMap.IsLoading)
			return false;

		int progression_index = MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex;
		// The last entry is skipped, but its flag is cleared whenever any entry lies above the
		// current index. For example, progression 40 clears the flags for 62 through 190 and
		// int.MaxValue, so those stories can show again.
		for (int index = 0; index < LEVELS.Count - 1; ++index)
		{
			if (LEVELS[index] > progression_index)
			{
				SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, LEVELS[index].ToString()), false);
				SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, LEVELS[LEVELS.Count - 1].ToString()), false);
			}
		}
		// Runs after the loop, so the loop above always uses the real progression index.
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex > MonoBehaviourSingleton<KingdomManager>.Instance.FinalLevelIndex)
			progression_index = int.MaxValue;

		if (!LEVELS.Contains(progression_index))
			return false;

		if (SaveSystem.get_bool(string.Format(SUPPRESS_SAVE_KEY, progression_index.ToString()), false))
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupStoryProgression>().show();
		return true;
	}
	#endregion

	#region Overrides
	public override bool navigate_backwards()
	{
		// Back is ignored while input-disable requests remain; otherwise it acts like a next click
		// instead of the base back behaviour.
		validate_disable_input_requests();
		if (m_disable_input_requests.Count > 0)
			return false;

		//pretend you clicked next
		advance_story();

		return true;
	}
	#endregion

	public void on_next_click()
	{
		advance_story();
	}

	#region Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		m_story_index = 0;
		// Past the final level the last entry is used; otherwise FindIndex returns the first
		// match, for example 0 for progression 0.
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex > MonoBehaviourSingleton<KingdomManager>.Instance.FinalLevelIndex)
			m_story_index = LEVELS.Count - 1;
		else
			m_story_index = LEVELS.FindIndex(x => x == MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		for (int i = 0; i < m_displays.Length; ++i)
			NGUITools.SetActive(m_displays[i], i == m_story_index);

		update_button();
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// The key comes from the last panel shown. For the zero sequence that is index 1, and
		// LEVELS[1] is 0, the same key show_if_pending checks.
		SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, LEVELS[m_story_index].ToString()), true);
	}
	#endregion

	private void advance_story()
	{
		NGUITools.SetActive(m_displays[m_story_index], false);

		int next_index = m_story_index + 1;
		// Advances only while the next entry equals the current index. At progression 0, panel 0
		// moves to 1; from 1, LEVELS[2] is 30, so the popup dismisses.
		if (GameHelper.is_index_valid(LEVELS, next_index) && LEVELS[next_index] == MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex)
		{
			NGUITools.SetActive(m_displays[++m_story_index], true);
			update_button();
		}
		else
			dismiss();
	}

	private void update_button()
	{
		NGUITools.SetActive(m_button_label_end, false);
		NGUITools.SetActive(m_button_label_next, false);
		NGUITools.SetActive(m_button_label_play, false);

		int next_index = m_story_index + 1;
		// At index 8 the end label shows. At index 0 the next label shows, since LEVELS[1] equals
		// LEVELS[0]. At index 1 the play label shows.
		if (next_index == LEVELS.Count)
			NGUITools.SetActive(m_button_label_end, true);
		else if (GameHelper.is_index_valid(m_displays, next_index) && GameHelper.is_index_valid(LEVELS, next_index) && LEVELS[next_index] == LEVELS[m_story_index])
			NGUITools.SetActive(m_button_label_next, true);
		else
			NGUITools.SetActive(m_button_label_play, true);
	}
}
