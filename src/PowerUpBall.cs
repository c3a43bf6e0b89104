/*
 * Base for power-ups that act on the current launch ball: activation needs a launch ball and
 * attaches this power-up to it. The power-up counts as active while that ball reports it applied.
 * Subclasses supply their effect flags, and the inspector sets the damage.
 */
using UnityEngine;

public abstract class PowerUpBall : PowerUpBase
{
	#region Schema

	/// <summary>
	/// Flags, so a combined effect such as FireLightning can be tested bit by bit.
	/// </summary>
	[System.Flags]
	public enum EffectType
	{
		None = 0,
		Fire = 1 << 0,
		Lightning = 1 << 1,
		FireLightning = Fire | Lightning
	}
	
	#endregion

	#region Inspector Variables

	[SerializeField]
	private int m_damage;
	#endregion

	#region Properties

	public override bool IsActive
	{
		get
		{
			var ball = MonoBehaviourSingleton< BallManager >.Instance.LaunchBall;
			if (ball == null)
			{
				return false;
			}

			return ball.is_power_up_active(this);
		}
	}

	public int Damage
	{
		get { return m_damage; }
	}

	public abstract EffectType Effect { get; }

	/// <summary>
	/// A ball power-up needs a launch ball to be applied to.
	/// </summary>
	protected override bool CanActivate
	{
		get { return MonoBehaviourSingleton< BallManager >.Instance.LaunchBall != null; }
	}
	#endregion

	#region Protected Methods
	protected override bool on_activate()
	{
		var ball = MonoBehaviourSingleton< BallManager >.Instance.LaunchBall;
		if (ball == null)
		{
			return false;
		}

		ball.apply_power_up(this);
		return true;
	}
	#endregion
}
