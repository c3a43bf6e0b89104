// Stand-in for NGUI's UISlider: holds its value, a fraction from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour {
	[SerializeField] float m_value;

	public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
}
