using UnityEngine;

/// <summary>
/// A pooled visual effect: it plays its particle systems and goes back to the pool when its life
/// span is over. Nothing is drawn here; the effect keeps its position, target and age.
/// </summary>
public class VisualEffectBase : MonoBehaviour, IPoolResource
{
	[SerializeField]
	private float m_life_span = 1f;

	private ParticleSystem[] m_particle_systems;
	private float m_age;

	public int ResourceID { get; set; }

	/// <summary>
	/// Seconds the effect lives; the prefab value unless play was given a duration.
	/// </summary>
	public float LifeSpan { get; private set; }

	public Vector3 Position { get { return transform.position; } set { transform.position = value; } }

	/// <summary>
	/// End point of a beam; a beam runs from Position to Target.
	/// </summary>
	public Vector3 Target { get; set; }

	/// <summary>
	/// A positive duration overrides the prefab's life span.
	/// </summary>
	public void play(float duration)
	{
		LifeSpan = duration > 0f ? duration : m_life_span;
		m_age = 0f;

		if (m_particle_systems == null)
		{
			m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
		}

		foreach (ParticleSystem particle_system in m_particle_systems)
		{
			particle_system.Play();
		}
	}

	private void Update()
	{
		// Effects hold while the world is paused, like everything they decorate.
		if (Main.IsWorldPaused)
		{
			return;
		}

		m_age += Time.deltaTime;

		if (m_age >= LifeSpan)
		{
			MonoBehaviourSingleton<VisualEffectsManager>.Instance.recycle(this);
		}
	}
}
