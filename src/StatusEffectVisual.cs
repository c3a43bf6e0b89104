using System.Collections;
using UnityEngine;

/// <summary>
/// The lasting look of a status effect on the paddle, with the effects it shows when shaken or
/// removed at an attach point. It goes back to the pool when removed, after its fade unless the
/// removal is immediate.
/// </summary>
public class StatusEffectVisual : MonoBehaviour, IPoolResource
{
	[SerializeField]
	private VisualEffectStatusType m_remove_effect = VisualEffectStatusType.Invalid;
	[SerializeField]
	private VisualEffectStatusType m_shake_effect = VisualEffectStatusType.Invalid;
	[SerializeField]
	private float m_fade_duration;

	public int ResourceID { get; set; }

	public void play_remove_effect(Transform attach_point)
	{
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_remove_effect, attach_point);
	}

	public void play_shake_effect(Transform attach_point)
	{
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_shake_effect, attach_point);
	}

	public void remove(bool immediate)
	{
		if (immediate || m_fade_duration <= 0f)
		{
			recycle();
			return;
		}

		StartCoroutine(fade_coroutine());
	}

	private IEnumerator fade_coroutine()
	{
		yield return new WaitForSeconds(m_fade_duration);
		recycle();
	}

	private void recycle()
	{
		StopAllCoroutines();
		gameObject.SetActive(false);
		MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
	}
}
