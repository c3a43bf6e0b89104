/*
 * Adds a countdown to a power-up. Each activation adds ActivationDuration to the remaining time,
 * so activations stack. Update subtracts frame time while the world runs and the ball is not
 * pending launch, and calls deactivate when the clamped value reaches zero. The power-up counts as
 * active while any time remains.
 */
using UnityEngine;

public abstract class PowerUpTimed : PowerUpBase
{
    private float m_time_remaining;

    public float TimeRemaining
    {
        get { return m_time_remaining; }
        private set { m_time_remaining = Mathf.Max(value, 0f); }
    }

    public override bool IsActive { get { return TimeRemaining > 0f; } }

    public abstract float ActivationDuration { get; }

    public override void deactivate()
    {
        base.deactivate();
        
        TimeRemaining = 0f;
    }

    protected override bool on_activate()
    {
        TimeRemaining += ActivationDuration;

        return true;
    }

    private void Update()
    {
		if(Main.IsWorldPaused || TimeRemaining == 0.0f)
		{
			return;
		}

		if(MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.PendingLaunch)
		{
			return;
		}

        TimeRemaining -= Time.deltaTime;

        if (TimeRemaining == 0f)
        {
            deactivate();
        }
    }
}
