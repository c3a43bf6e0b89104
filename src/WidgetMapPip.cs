/*
 * A level button on the map. populate binds a level, hides the pip when the level is null or its
 * resource ID is invalid, and fills the label and the objective icon. refresh compares the level's
 * index with the current progression index to choose the button, the lock display and the score
 * tier. on_click runs checks in order and shows a popup for the first that fails: a level past
 * progression, a level lock, no lives, then no pending level. Only when all pass does it open the
 * level-ready popup.
 */
using UnityEngine;

public class WidgetMapPip : MonoBehaviour
{
	public float BezierValue
	{
		// Stored as 0–100 for the inspector range and exposed as 0–1; e.g. 35 reads as 0.35.
		get { return m_bezier_value / 100f; }
		set
		{
			// Only works in the editor outside play mode.
			if (!Application.isPlaying && Application.isEditor)
				m_bezier_value = value * 100f;
		}
	}

#region Public Methods
	public void on_click()
	{
		if (m_level_definition == null)
			return;
		
		if (m_level_definition.Index > LevelManager.Instance.CurrentProgressionIndex)
		{
			PopupManager.Instance.get<PopupGenericMessage>().show(string.Empty, string.Format("Unlocks at Level {0}", m_level_definition.DisplayIndex));
			return;
		}

		// prep_level must run first, because LevelLock and PendingLevel are read after it.
		LevelManager.Instance.prep_level(m_level_definition);
		
		if (LevelManager.Instance.LevelLock != null)
		{
			// Any level lock stops the flow; the unlock popup appears only while time remains.
			if (LevelManager.Instance.LevelLock.TimeRemainingSeconds > 0f)
				PopupManager.Instance.get<PopupUnlockLevel>().show();

			return;
		}

		if (!PlayerResourceManager.Instance.has_amount(PlayerResourceType.Lives, 1))
		{
			PopupLivesMaxIAP.check_status();
			
			// The lives popup appears only when no pending lives purchase popup was shown.
			if (!PopupLivesMaxIAP.show_if_pending())
				PopupManager.Instance.get<PopupLives>().show();
			
			return;
		}

		if (LevelManager.Instance.PendingLevel == null)
		{
			PopupManager.Instance.get<PopupGenericMessage>().show("Error", string.Format("Invalid data:\n\n{0}", m_level_definition.ToString()));
			return;
		}
		
		PopupManager.Instance.get<PopupLevelReady>().show();
	}

	public void populate(LevelDefinition level_definition)
	{
		if (level_definition == null || !level_definition.ResourceID.IsValid)
		{
			NGUITools.SetActive(this, false);
			return;
		}
		
		NGUITools.SetActive(this, true);
		
		m_level_definition = level_definition;
		
		if (m_label_level != null)
			m_label_level.text = m_level_definition.DisplayIndex.ToString("N0");

		if (m_widget_objective_icon != null)
			m_widget_objective_icon.populate(m_level_definition.LevelType);

		if (m_widget_score_tier != null)
		{
			if (LevelManager.Instance.CurrentProgressionIndex > m_level_definition.Index)
			{
			NGUITools.SetActive(m_widget_score_tier, true);
				m_widget_score_tier.populate(m_level_definition.ScoreTier);
			}
			else
			NGUITools.SetActive(m_widget_score_tier, false);
		}
		
		refresh();
	}
	
	public void refresh()
	{
		if (m_level_definition == null)
			return;

		// A completed level with a score of 0 gets its score from the leaderboard once that has
		// loaded.
		if (LevelManager.Instance.CurrentProgressionIndex > m_level_definition.Index && m_level_definition.Score == 0 && SocialManager.Instance.IsLeaderboardLoaded)
			m_level_definition.update_score_from_leaderboard();
		
		// Exactly one button shows; e.g. progression 10 and level index 9 show only the completed
		// button.
		NGUITools.SetActive(m_button_active, LevelManager.Instance.CurrentProgressionIndex == m_level_definition.Index);
		NGUITools.SetActive(m_button_completed, LevelManager.Instance.CurrentProgressionIndex > m_level_definition.Index);
		NGUITools.SetActive(m_button_inactive, LevelManager.Instance.CurrentProgressionIndex < m_level_definition.Index);
		
		NGUITools.SetActive(m_display_level, m_level_definition.LevelType != LevelType.UnlockLevel);
		// Unlock levels show as locked until progression passes their index, and as unlocked after
		// that.
		NGUITools.SetActive(m_display_locked, m_level_definition.LevelType == LevelType.UnlockLevel && LevelManager.Instance.CurrentProgressionIndex <= m_level_definition.Index);
		NGUITools.SetActive(m_display_unlocked, m_level_definition.LevelType == LevelType.UnlockLevel && LevelManager.Instance.CurrentProgressionIndex > m_level_definition.Index);

		// The shared glow is moved under the current level's pip, with its local transform reset.
		if (ScreenMap.ActiveGlow != null && LevelManager.Instance.CurrentProgressionIndex == m_level_definition.Index)
		{
			ScreenMap.ActiveGlow.transform.parent = transform;
			GameHelper.reset_locals(ScreenMap.ActiveGlow.transform);
		}

		// The score tier is highlighted on the level that was just played.
		bool highlight_pip = m_level_definition == LevelManager.Instance.PreviousLevelDefinition;

		if (m_widget_score_tier != null)
		{
			if (LevelManager.Instance.CurrentProgressionIndex > m_level_definition.Index) 
			{
				NGUITools.SetActive(m_widget_score_tier, true);
				m_widget_score_tier.populate(m_level_definition.ScoreTier, highlight_pip);
			}
			else 
				NGUITools.SetActive(m_widget_score_tier, false);
		}
	}
#endregion

#region System Members
	[SerializeField] private WidgetObjectiveIcon m_widget_objective_icon;
	[SerializeField] private WidgetScoreTier m_widget_score_tier;
	
	[SerializeField] private UIButton m_button_active;
	[SerializeField] private UIButton m_button_completed;
	[SerializeField] private UIButton m_button_inactive;

	[SerializeField] private UILabel m_label_level;
	[SerializeField] private GameObject m_display_level;
	[SerializeField] private GameObject m_display_locked;
	[SerializeField] private GameObject m_display_unlocked;

	[SerializeField][Range(0f, 100f)] private float m_bezier_value;
	
	private LevelDefinition m_level_definition;
#endregion
}
