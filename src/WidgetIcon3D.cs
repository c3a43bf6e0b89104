/*
 * Holds one 3D object as its only child, destroying earlier children first. The object is turned
 * by RotationSpeed degrees about the local Y axis every frame.
 */
using UnityEngine;

public class WidgetIcon3D : MonoBehaviour
{
#region System Members
	
	public float RotationSpeed { get { return m_rotation_speed; } set { m_rotation_speed = value; } }
	
	[SerializeField] private float m_rotation_speed;
	private Transform m_transform;

#endregion

#region Public Methods
	
	public void init(GameObject obj)
	{
		clear();
		
		if (obj == null)
			return;
		
		GameHelper.add_child_to_parent(obj.transform, m_transform, false);
		
		NGUITools.SetLayer(obj, obj.layer);
		
		SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in sprites)
			sprite.sortingOrder -= (sprites.Length + 1);
	}
	
	public void clear()
	{
		// The transform is cached only here, so Update rotates nothing until init or clear has
		// run.
		if (m_transform == null)
			m_transform = transform;
		
		foreach (Transform child in m_transform)
			Destroy(child.gameObject);
	}
#endregion
	
#region Engine Methods
	private void Update()
	{
		if (m_transform != null && m_rotation_speed != 0f)
			m_transform.Rotate(0f, m_rotation_speed, 0f);
	}
#endregion
}
