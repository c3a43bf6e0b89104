using UnityEngine;

/// <summary>
/// A hit reaction that also sends the ball back: a ball hitting the enemy leaves straight away from
/// the enemy's centre, with a speed boost.
/// </summary>
public class AIStateHitReflection : AIStateBase
{
	[SerializeField]
	private float m_boost;

	/// <summary>
	/// Turns direction away from the enemy and returns the boost.
	/// </summary>
	public float reflect_and_boost(ref Vector2 direction, Ball ball)
	{
		Vector2 away = ball.Position - Owner.Center;

		if (away.sqrMagnitude > 0f)
		{
			direction = away.normalized;
		}

		return m_boost;
	}
}
