using UnityEngine;

/// <summary>
/// An animated model: its Animation and the point projectiles leave from.
/// </summary>
public class MeshAnimated : MonoBehaviour
{
	[SerializeField]
	private Animation m_animation;
	[SerializeField]
	private Transform m_projectile_launch_transform;

	public Animation Animation { get { return m_animation; } }

	public Transform Transform { get { return transform; } }

	/// <summary>
	/// Null when projectiles leave from the owner's own position.
	/// </summary>
	public Transform ProjectileLaunchTransform { get { return m_projectile_launch_transform; } }
}
