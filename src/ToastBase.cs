/*
 * Shared show, wait and dismiss cycle for toasts. play_tweens activates the object and, after the
 * returned tween's duration plus delay, calls on_show_tweens_finished, where subclasses may start
 * waiting_coroutine. That coroutine counts m_remaining_wait down in half-second steps, holding
 * while pause requests are outstanding, then calls dismiss. dismiss replays the tweens and, once
 * they finish, deactivates the object and raises the static dismiss event.
 */
using UnityEngine;
using System.Collections;

public abstract class ToastBase : MonoBehaviour
{
    [SerializeField] protected UITweener[] m_tweens;
    [SerializeField] protected float m_wait_duration;
    protected Transform m_transform;
    protected float m_remaining_wait;
    /// <summary>
    /// Count of outstanding pause calls. While it is above zero, waiting_coroutine holds before and
    /// after each wait step.
    /// </summary>
    protected int m_pause_requests;

    public static event System.Action<ToastBase> on_dismiss_tweens_finished_event;

    public void pause()
    {
        // Calls nest: two pause calls need two unpause calls, and extra unpause calls leave the
        // count at 0.
        m_pause_requests = Mathf.Max(0, m_pause_requests + 1);
    }

    public void unpause()
    {
        m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
    }

    public virtual void dismiss()
    {
        // An inactive toast has nothing to dismiss.
        if (!gameObject.activeSelf)
        {
            return;
        }

        // Pauses are cleared so a dismissed toast does not carry a pause count into its next
        // showing.
        m_pause_requests = 0;
        UITweener _tween = UIHelper.play_tweens(m_tweens, false);
        // If no tween is returned, no deactivation is scheduled and the object stays active.
        if (_tween != null)
        {
            GameHelper.wait_to_call(this, on_dismiss_tweens_finished, _tween.duration + _tween.delay);
        }
    }

    public virtual void on_click()
    {
        dismiss();
    }

    public virtual void setup_listeners()
    {
    }

    protected virtual void on_show_tweens_finished()
    {
        foreach (UITweener _tween in m_tweens)
        {
            Transform _transform = _tween.transform;
            // Snaps each tweened transform to its end state. Locals are reset, a position tween's
            // end value is applied, and NGUI widgets below are told to redraw.
            GameHelper.reset_locals(_transform);

            TweenPosition _tween_position = _tween as TweenPosition;
            if (_tween_position != null)
            {
                _transform.localPosition = _tween_position.to;
            }

            _transform.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
        }
    }

    protected virtual void on_dismiss_tweens_finished()
    {
        NGUITools.SetActive(gameObject, false);

        if (on_dismiss_tweens_finished_event != null)
        {
            // Listeners receive the toast that was just hidden.
            on_dismiss_tweens_finished_event(this);
        }
    }

    protected void play_tweens()
    {
        // The object is activated first so the tweens and the scheduled callback can run.
        NGUITools.SetActive(gameObject, true);
        UITweener _tween = UIHelper.play_tweens(m_tweens, true);
        if (_tween != null)
        {
            GameHelper.wait_to_call(this, on_show_tweens_finished, _tween.duration + _tween.delay);
        }
    }

    protected IEnumerator waiting_coroutine()
    {
        // wait for pause requests to clear
        while (m_pause_requests > 0)
        {
            yield return new WaitForEndOfFrame();
        }

        while (m_remaining_wait > 0)
        {
            // Waits in steps of at most 0.5 s and subtracts 0.5 each step; e.g. 1.2 runs as 0.5,
            // 0.5, 0.2 and then clamps to 0. Other code may change m_remaining_wait between steps.
            // At float.MaxValue, subtracting 0.5 leaves the value unchanged, so the toast waits
            // until something shortens or dismisses it.
            yield return new WaitForSeconds(Mathf.Min(m_remaining_wait, 0.5f));

            // wait for pause requests to clear
            while (m_pause_requests > 0)
            {
                yield return new WaitForEndOfFrame();
            }

            m_remaining_wait = Mathf.Max(0.0f, m_remaining_wait - 0.5f);
            // Subclass hook, run after every wait step.
            yield return StartCoroutine(on_wait());
        }

        dismiss();
    }

    protected virtual IEnumerator on_wait()
    {
        yield break;
    }

    protected virtual void Awake()
    {
        m_transform = transform;
    }
}
