/*
 * Shows a target object, and optionally moves it under a destination, only while the current
 * progression index lies in [m_level_min, m_level_max]. This check runs again on every enable.
 */
using UnityEngine;

public class WidgetLevelRequirement : MonoBehaviour
{
	public void refresh()
	{
		bool meets_requirement = false;

		// A max below the min, or a max that is not positive, means no range, so the check always
		// passes; e.g. min 5, max 0 passes.
		if (m_level_max < m_level_min || m_level_max <= 0)
			meets_requirement = true;
		else
			meets_requirement = (LevelManager.Instance.CurrentProgressionIndex >= m_level_min && LevelManager.Instance.CurrentProgressionIndex <= m_level_max);
		
		if (m_control_visibility)
			NGUITools.SetActive(m_target, meets_requirement);
		
		if (meets_requirement && m_destination != null)
		{
			// A met requirement moves the target under the destination, with no local offset.
			m_target.transform.parent = m_destination;
			m_target.transform.localPosition = Vector3.zero;
		}
	}

	[SerializeField] private GameObject m_target;
	[SerializeField] private Transform m_destination;
	[SerializeField] private int m_level_min;
	[SerializeField] private int m_level_max;
	[SerializeField] private bool m_control_visibility = true;
	
	private void OnEnable()
	{
		refresh();
	}
}
