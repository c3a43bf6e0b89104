using UnityEngine;

/// <summary>
/// Repeats a press held on its object: Delay seconds after the press, and then every ClickRate
/// seconds until it is released, it sends Message (with true, as a press) to its object.
/// </summary>
public class OnClickRepeater : MonoBehaviour
{
	public string Message;
	public float ClickRate;
	public float Delay;

	private bool m_pressed;
	private bool m_sending;
	private float m_next_time;

	public void OnPress(bool pressed)
	{
		// Its own message reaches it too when the message is OnPress.
		if (m_sending)
		{
			return;
		}

		m_pressed = pressed;
		m_next_time = Time.realtimeSinceStartup + Delay;
	}

	private void Update()
	{
		if (!m_pressed || Time.realtimeSinceStartup < m_next_time)
		{
			return;
		}

		m_next_time = Time.realtimeSinceStartup + Mathf.Max(ClickRate, 0.01f);

		m_sending = true;

		try
		{
			gameObject.SendMessage(Message, true, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			m_sending = false;
		}
	}
}
