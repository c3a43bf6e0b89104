using UnityEngine;

/// <summary>
/// A small show: a bezier path with tweens that start together with it.
/// </summary>
public class Choreography : MonoBehaviour
{
	/// <summary>
	/// What a show is about: where it starts, the text it carries and its path settings.
	/// </summary>
	public class Options
	{
		public Transform ChoreographyOrigin { get; set; }

		public string Text { get; set; }

		public BezierPath.Options BezierOptions { get; set; }

		public Options()
		{
			BezierOptions = new BezierPath.Options();
		}
	}

	[SerializeField]
	private BezierPath m_bezier_path;
	[SerializeField]
	private UITweener[] m_tweens;

	public void play(BezierPath.Options options)
	{
		foreach (UITweener tween in m_tweens)
		{
			if (tween == null)
			{
				continue;
			}

			tween.ResetToBeginning();
			tween.PlayForward();
		}

		m_bezier_path.play(options);
	}
}
