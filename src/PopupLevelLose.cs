using UnityEngine;

/// <summary>
/// The defeat banner when the balls have run out; it closes itself and leads to the level's
/// results.
/// </summary>
public class PopupLevelLose : PopupTimed
{
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Shown once this banner is off the popup stack, so the stack does not show it a second time.
		GameHelper.wait_to_call(MonoBehaviourSingleton<PopupManager>.Instance, () => MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelFailed>().show());
	}
}
