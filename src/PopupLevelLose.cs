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

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelFailed>().show();
	}
}
