/*
 * Loops a Choreography with random pauses. OnEnable starts a wait of a random length between
 * m_delay_min and m_delay_max seconds, after which play runs the choreography. Its finish callback
 * starts the next wait.
 */
using UnityEngine;
using System.Collections;

public class AnimBase : MonoBehaviour 
{
    [SerializeField]
    protected Choreography m_choreography = null;

    [Range(1, 10)]
    [SerializeField]
    private float m_delay_min = 1f;
    [Range(1, 10)]
    [SerializeField]
    private float m_delay_max = 1f;

    protected virtual void play()
    {
        BezierPath.Options options;
        options = new BezierPath.Options();
        // This callback is what keeps the loop going; an override of play that drops it stops
        // after one run.
        options.OnFinishedEvent += on_bezier_finished;

        m_choreography.play(options);
    }
    private IEnumerator play_coroutine()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(m_delay_min, m_delay_max));
        play();
    }
    private void on_bezier_finished()
    {
        StartCoroutine(play_coroutine());
    }
    private void OnEnable()
    {
        StartCoroutine(play_coroutine());
    }
}
