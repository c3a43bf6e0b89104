using UnityEngine;

/// <summary>
/// A score tier as stars: the first (int)tier stars show filled. Highlighted (the level just
/// played), the filled stars play their tweens.
/// </summary>
public class WidgetScoreTier : MonoBehaviour
{
	[SerializeField] private GameObject[] m_stars_filled;
	[SerializeField] private UITweener[] m_tweens_highlight;

	public void populate(ScoreTier score_tier, bool highlight = false)
	{
		int filled = Mathf.Max(0, (int)score_tier);

		for (int i = 0; i < m_stars_filled.Length; i++)
		{
			NGUITools.SetActive(m_stars_filled[i], i < filled);
		}

		for (int i = 0; i < m_tweens_highlight.Length; i++)
		{
			if (m_tweens_highlight[i] == null)
			{
				continue;
			}

			if (highlight && i < filled)
			{
				UIHelper.play_tween(m_tweens_highlight[i]);
			}
			else
			{
				m_tweens_highlight[i].enabled = false;
			}
		}
	}
}
