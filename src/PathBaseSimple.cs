using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point running along a list of points in a set time: straight from point to point at one speed
/// (LinearUniform) or along the bezier curve they span (Bezier). Past the end it stops (Clamp) or
/// starts over (Loop).
/// </summary>
public class PathBaseSimple
{
	private readonly PathType m_path_type;
	private readonly WrapMode m_wrap_mode;
	private readonly List<Vector3> m_points = new List<Vector3>();
	private float m_duration;
	private float m_time;

	public PathBaseSimple(PathType path_type, WrapMode wrap_mode)
	{
		m_path_type = path_type;
		m_wrap_mode = wrap_mode;
	}

	/// <summary>
	/// The share of the duration that has run, from 0 to 1.
	/// </summary>
	public float RawT { get { return m_duration > 0f ? Mathf.Clamp01(m_time / m_duration) : 1f; } }

	public bool IsComplete { get { return m_wrap_mode != WrapMode.Loop && m_time >= m_duration; } }

	/// <summary>
	/// Sets how many seconds of the path have run.
	/// </summary>
	public void set_time(float time)
	{
		m_time = time;
		wrap_time();
	}

	/// <summary>
	/// Takes new points and duration, keeping the time run so far; returns where that puts the point.
	/// </summary>
	public Vector3 set_points(List<Vector3> points, float duration)
	{
		m_points.Clear();
		m_points.AddRange(points);
		m_duration = duration;
		wrap_time();
		return evaluate(RawT);
	}

	/// <summary>
	/// Runs the path on by delta_time and returns where the point is.
	/// </summary>
	public Vector3 update(float delta_time)
	{
		m_time += delta_time;
		wrap_time();
		return evaluate(RawT);
	}

	private void wrap_time()
	{
		if (m_duration <= 0f)
		{
			return;
		}

		if (m_wrap_mode == WrapMode.Loop)
		{
			m_time = Mathf.Repeat(m_time, m_duration);
		}
		else
		{
			m_time = Mathf.Min(m_time, m_duration);
		}
	}

	private Vector3 evaluate(float t)
	{
		if (m_points.Count == 0)
		{
			return Vector3.zero;
		}

		return m_path_type == PathType.Bezier ? evaluate_bezier(t) : evaluate_linear(t);
	}

	/// <summary>
	/// De Casteljau: the points are the control points of one curve.
	/// </summary>
	private Vector3 evaluate_bezier(float t)
	{
		Vector3[] points = m_points.ToArray();

		for (int count = points.Length - 1; count > 0; --count)
		{
			for (int i = 0; i < count; ++i)
			{
				points[i] = Vector3.LerpUnclamped(points[i], points[i + 1], t);
			}
		}

		return points[0];
	}

	/// <summary>
	/// The point the share t of the whole length along the segments.
	/// </summary>
	private Vector3 evaluate_linear(float t)
	{
		float length = 0f;

		for (int i = 1; i < m_points.Count; ++i)
		{
			length += Vector3.Distance(m_points[i - 1], m_points[i]);
		}

		float distance = t * length;

		for (int i = 1; i < m_points.Count; ++i)
		{
			float segment = Vector3.Distance(m_points[i - 1], m_points[i]);

			if (distance <= segment && segment > 0f)
			{
				return Vector3.Lerp(m_points[i - 1], m_points[i], distance / segment);
			}

			distance -= segment;
		}

		return m_points[m_points.Count - 1];
	}
}
