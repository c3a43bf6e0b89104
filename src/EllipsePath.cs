using UnityEngine;

/// <summary>
/// An ellipse around this object's position with the given radii, for orbits: percent 0 is the
/// rightmost point, and rising percent goes round anticlockwise.
/// </summary>
public class EllipsePath : MonoBehaviour
{
	[SerializeField]
	private Vector2 m_radii = Vector2.one;

	/// <summary>
	/// The point at percent (0 to 1, once round) of the ellipse.
	/// </summary>
	public Vector2 evaluate(float percent)
	{
		float angle = percent * 2f * Mathf.PI;
		return (Vector2)transform.position + new Vector2(Mathf.Cos(angle) * m_radii.x, Mathf.Sin(angle) * m_radii.y);
	}
}
