/*
 * Holds a level's total score and three tier scores, and turns them into each tier's required
 * score and the tier a given score reaches. The setters write only in the editor outside play
 * mode, so the stored values cannot change while the game runs.
 */
using UnityEngine;

public class ScoreDefinition : MonoBehaviour
{
	[SerializeField]
	int m_score_total;

	[SerializeField]
	int m_score_tier_one;

	[SerializeField]
	int m_score_tier_two;

	[SerializeField]
	int m_score_tier_three;

	public int ScoreTotal
	{
		get { return m_score_total; }
		set
		{
			if(!Application.isEditor || Application.isPlaying)
				return;

			m_score_total = value;
		}
	}
	
	public int ScoreTierOne
	{
		get { return m_score_tier_one; }
		set
		{
			if(!Application.isEditor || Application.isPlaying)
				return;

			m_score_tier_one = value;
		}
	}
	
	public int ScoreTierTwo
	{
		get { return m_score_tier_two; }
		set
		{
			if(!Application.isEditor || Application.isPlaying)
				return;

			m_score_tier_two = value;
		}
	}
	
	public int ScoreTierThree
	{
		get { return m_score_tier_three; }
		set
		{
			if(!Application.isEditor || Application.isPlaying)
				return;

			m_score_tier_three = value;
		}
	}

	/// <summary>
	/// A zero total returns 0 for every tier and avoids dividing by zero. Any tier value not listed
	/// in the switch maps to 1, the full total.
	/// </summary>
	public float get_percent(ScoreTier score_tier)
	{
		if(m_score_total == 0)
			return 0f;

		switch(score_tier)
		{
			case ScoreTier.Invalid: // Fall Through
			case ScoreTier.Zero: return 0f;
			case ScoreTier.One: return m_score_tier_one / (float)m_score_total;
			case ScoreTier.Two: return m_score_tier_two / (float)m_score_total;
			case ScoreTier.Three: return m_score_tier_three / (float)m_score_total;
			default: return 1f;
		}
	}

	public int get_required_score(ScoreTier score_tier)
	{
		return Mathf.CeilToInt(m_score_total * get_percent(score_tier));
	}

	public ScoreTier get_score_tier(int score)
	{
		ScoreTier score_tier = ScoreTier.Invalid;
		// Tries (ScoreTier)0 through 3 and stops at the first one whose next tier is out of reach.
		// With a zero total every requirement is 0, so any non-negative score ends at
		// (ScoreTier)3.
		for(var i = 0; i <= 3; ++i)
		{
			score_tier = (ScoreTier)i;
			if(score < get_required_score(score_tier + 1))
				break;
		}

		return score_tier;
	}
}
