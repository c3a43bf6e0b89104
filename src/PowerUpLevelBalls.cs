/*
 * Adds extra level balls one at a time under a faded upper background. After a start delay it
 * grants one LevelBalls resource per step, waiting out any pause before each. It then waits an end
 * delay, restores the background and raises completion.
 */
using System.Collections;
using UnityEngine;

public class PowerUpLevelBalls : PowerUpBase
{
    public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpLevelBalls; } }
    public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_LEVEL_BALLS.Value; } }

    public int NumBalls { get { return m_num_balls; } }

    [SerializeField]
    private float m_delay_start;
    [SerializeField]
    private float m_delay_per_ball;
    [SerializeField]
    private float m_delay_end;
    [SerializeField]
    private int m_num_balls;

    protected override bool on_activate()
    {
        StartCoroutine(add_balls_coroutine());
        // Returning false defers completion to the end of the coroutine.
        return false;
    }

    private IEnumerator add_balls_coroutine()
    {
        MonoBehaviourSingleton<LevelManager>.Instance.toggle_faded_background_upper(true);

        // An unpaused run lasts start + balls × per-ball + end, e.g. 0.5 + 3 × 0.2 + 0.5 = 1.6
        // seconds.
        yield return new WaitForSeconds(m_delay_start);

        for (int i = 0; i < m_num_balls; ++i)
        {
            while (Main.IsWorldPaused)
                yield return new WaitForEndOfFrame();

            MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.LevelBalls, 1, PlayerResourceSource.PowerUpActivation);
            yield return new WaitForSeconds(m_delay_per_ball);
        }

        yield return new WaitForSeconds(m_delay_end);

        MonoBehaviourSingleton<LevelManager>.Instance.toggle_faded_background_upper(false);
        on_activate_complete();
    }
}
