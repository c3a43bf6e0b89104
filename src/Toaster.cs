using UnityEngine;

/// <summary>
/// Holds the toasts. Each toast listens for what shows it from the start and stays hidden until
/// then; they are hidden once they have awoken (some subscribe there).
/// </summary>
public class Toaster : MonoBehaviour
{
	private void Start()
	{
		foreach (ToastBase toast in GetComponentsInChildren<ToastBase>(true))
		{
			toast.setup_listeners();
			NGUITools.SetActive(toast, false);
		}
	}
}
