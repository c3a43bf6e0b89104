using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a target along the bezier curve of its control points over m_duration (for the whole
/// curve), from T_Start to T_End of it. Options may put the ends of a path with fewer than two
/// control points on other transforms, the end one followed as it moves, and turn the target toward
/// where it is heading.
/// </summary>
public class BezierPath : MonoBehaviour
{
	/// <summary>
	/// One run along the path.
	/// </summary>
	public class Options
	{
		public Options()
		{
			T_Start = 0f;
			T_End = 1f;
		}

		/// <summary>
		/// Where the curve starts when the path has fewer than two control points of its own.
		/// </summary>
		public Transform Start { get; set; }

		/// <summary>
		/// Where the curve ends when the path has fewer than two control points of its own.
		/// </summary>
		public Transform End { get; set; }

		/// <summary>
		/// The end is read again each frame, so a moving End is caught.
		/// </summary>
		public bool IsEndMoving { get; set; }

		public float T_Start { get; set; }

		public float T_End { get; set; }

		public bool FaceNextPoint { get; set; }

		public Action OnPlayEvent;

		public Action OnFinishedEvent;
	}

	[SerializeField]
	private List<Transform> m_control_points = new List<Transform>();
	[SerializeField]
	private float m_duration = 1f;

	private Coroutine m_play_coroutine;

	/// <summary>
	/// What is moved; this object itself when none is set.
	/// </summary>
	public Transform Target { get; set; }

	/// <summary>
	/// Starts a run, cutting short one still going.
	/// </summary>
	public void play(Options options)
	{
		if (m_play_coroutine != null)
		{
			StopCoroutine(m_play_coroutine);
		}

		m_play_coroutine = StartCoroutine(play_coroutine(options));
	}

	private IEnumerator play_coroutine(Options options)
	{
		Transform target = Target != null ? Target : transform;
		List<Vector3> points = get_points(options);
		float duration = m_duration * Mathf.Abs(options.T_End - options.T_Start);
		float time = 0f;

		if (options.OnPlayEvent != null)
		{
			options.OnPlayEvent();
		}

		while (true)
		{
			float t = duration > 0f ? Mathf.Lerp(options.T_Start, options.T_End, time / duration) : options.T_End;

			if (options.IsEndMoving && options.End != null)
			{
				points[points.Count - 1] = options.End.position;
			}

			Vector3 position = evaluate(points, t);

			if (options.FaceNextPoint)
			{
				Vector3 ahead = evaluate(points, t + (options.T_End >= options.T_Start ? 0.01f : -0.01f)) - position;

				if (ahead.sqrMagnitude > 0f)
				{
					target.rotation = Quaternion.FromToRotation(Vector3.up, ahead);
				}
			}

			target.position = position;

			if (time >= duration)
			{
				break;
			}

			yield return null;
			time += Time.deltaTime;
		}

		m_play_coroutine = null;

		if (options.OnFinishedEvent != null)
		{
			options.OnFinishedEvent();
		}
	}

	private List<Vector3> get_points(Options options)
	{
		List<Vector3> points = new List<Vector3>();

		foreach (Transform control_point in m_control_points)
		{
			if (control_point != null)
			{
				points.Add(control_point.position);
			}
		}

		// A path of its own (two points or more) keeps its ends; the options' ends stand in for missing ones.
		bool own_ends = points.Count > 1;

		if (options.Start != null && !own_ends)
		{
			points.Insert(0, options.Start.position);
		}

		if (options.End != null && !own_ends)
		{
			points.Add(options.End.position);
		}

		if (points.Count == 0)
		{
			points.Add(transform.position);
		}

		return points;
	}

	/// <summary>
	/// De Casteljau on the control points at t (clamped to the curve).
	/// </summary>
	private static Vector3 evaluate(List<Vector3> control_points, float t)
	{
		Vector3[] points = control_points.ToArray();
		t = Mathf.Clamp01(t);

		for (int count = points.Length - 1; count > 0; --count)
		{
			for (int i = 0; i < count; ++i)
			{
				points[i] = Vector3.Lerp(points[i], points[i + 1], t);
			}
		}

		return points[0];
	}
}
