// Stand-in for NGUI's UIToggle: a check box holding whether it is checked.
using UnityEngine;

public class UIToggle : MonoBehaviour {
	[SerializeField] bool m_value;

	public bool value { get { return m_value; } set { m_value = value; } }
}
