/*
 * Multi-ball power-up: once the ball is no longer pending launch, it spawns one extra ball per
 * configured angle range, aimed at a random angle within that range.
 */
using UnityEngine;
using System.Collections;

public class PowerUpMultiBall : PowerUpBase {
	[SerializeField] private AngleDefinition[] m_angles;
	
	public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpMultiBall; } }
	public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_MULTI_BALL.Value; } }

	/// <summary>
	/// Stops any earlier activation that is still waiting, so activations do not stack, and reports
	/// completion at once.
	/// </summary>
	protected override bool on_activate() {
		base.StopAllCoroutines();

		StartCoroutine(activation_coroutine());
		
		return true;
	}
	
	private IEnumerator activation_coroutine() {
		while (MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.PendingLaunch) {
			yield return new WaitForFixedUpdate();
		}

		for (int i = 0; i < m_angles.Length; ++i) {
			float angle = Random.Range(m_angles[i].MinAngle, m_angles[i].MaxAngle);

			float radians = angle * Mathf.Deg2Rad;
			
			// x is negated, so 0 degrees points left and 90 straight up; e.g. 60 degrees gives
			// (-0.5, 0.87).
			Vector2 direction = new Vector2(-Mathf.Cos(radians), Mathf.Sin(radians));
			
			MonoBehaviourSingleton<BallManager>.Instance.spawn_new_ball(direction);
		}
	}
	
	[System.Serializable]
	private class AngleDefinition {
		[SerializeField, Range(0, 180)] private float m_min_angle;
		[SerializeField, Range(0, 180)] private float m_max_angle;
		
		public float MinAngle { get { return m_min_angle; } }
		public float MaxAngle { get { return m_max_angle; } }
	}
}
