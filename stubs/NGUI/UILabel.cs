// Stand-in for NGUI's UILabel: holds its text.
using UnityEngine;

public class UILabel : UIWidget {
	[SerializeField] string m_text;

	public string text { get { return m_text; } set { m_text = value; } }
}
