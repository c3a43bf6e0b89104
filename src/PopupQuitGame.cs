/*
 * Confirms quitting the game. The quit click shows an in-progress display and locks input. After
 * one fixed update it hands over to AdManager, which shows an interstitial and quits. If that is
 * cancelled, the display and input are restored and the popup is dismissed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupQuitGame : PopupBase
{
	#region Serialized
	[SerializeField]
	private GameObject m_display_transaction_in_progress;
	#endregion

	#region MonoBehaviour
	#endregion

	#region Callbacks
	#endregion

	#region Implementation
	#endregion

	#region Properties
	#endregion

	#region Public
	public void on_quit_game_click()
	{
		NGUITools.SetActive(m_display_transaction_in_progress, true);
		disable_input(this);
		StartCoroutine(quit_coroutine());
	}
	#endregion




	private IEnumerator quit_coroutine()
    {
        yield return new WaitForFixedUpdate();
        MonoBehaviourSingleton<AdManager>.Instance.show_interstitial_and_quit(on_quit_cancelled);
    }

    /// <summary>
    /// Passed to AdManager as the cancel callback; it undoes what on_quit_game_click set.
    /// </summary>
    private void on_quit_cancelled()
    {
        NGUITools.SetActive(m_display_transaction_in_progress, false);
        enable_input(this);
        dismiss();
    }
}
