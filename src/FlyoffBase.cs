using System;
using UnityEngine;

/// <summary>
/// Something that flies across the UI (a gem, a life, a text): it starts on the origin the
/// options give, plays its choreography (a path with tweens, m_duration seconds long) and is
/// done. Flyoffs sent together leave m_interval seconds apart.
/// </summary>
public abstract class FlyoffBase : MonoBehaviour
{
	[SerializeField] private Choreography m_choreography;
	[SerializeField] private UILabel m_label;
	[SerializeField] private float m_duration = 1f;
	[SerializeField] private float m_interval = 0.1f;

	/// <summary>
	/// The resource it carries; Invalid for a text.
	/// </summary>
	public abstract PlayerResourceType PlayerResourceType { get; }

	public float Duration
	{
		get { return m_duration; }
	}

	public float Interval
	{
		get { return m_interval; }
	}

	public bool IsFlying { get; private set; }

	/// <summary>
	/// Flies from the options' origin (its path's start, unless the path has one) with the
	/// options' text; on_arrived runs when it is done and hidden.
	/// </summary>
	public void play(Choreography.Options options, Action on_arrived)
	{
		NGUITools.SetActive(gameObject, true);
		IsFlying = true;

		if (options.ChoreographyOrigin != null)
		{
			transform.position = options.ChoreographyOrigin.position;

			if (options.BezierOptions.Start == null)
			{
				options.BezierOptions.Start = options.ChoreographyOrigin;
			}
		}

		if (m_label != null && options.Text != null)
		{
			m_label.text = options.Text;
		}

		if (m_choreography != null)
		{
			m_choreography.play(options.BezierOptions);
		}

		GameHelper.wait_to_call(this, () =>
		{
			IsFlying = false;
			NGUITools.SetActive(gameObject, false);

			if (on_arrived != null)
			{
				on_arrived();
			}
		}, m_duration);
	}
}
