using UnityEngine;

/// <summary>
/// Holds the toasts. Each toast listens for what shows it from the start and stays hidden until
/// then.
/// </summary>
public class Toaster : MonoBehaviour
{
	private void Awake()
	{
		foreach (ToastBase toast in GetComponentsInChildren<ToastBase>(true))
		{
			toast.setup_listeners();
			NGUITools.SetActive(toast, false);
		}
	}
}
