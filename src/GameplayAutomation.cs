/// <summary>
/// The debug menu's automatic play: the options it plays with, set from the menu. Active is whether it
/// is playing; nothing in this build starts it (the menu's "Automate" only closes the menu), so ads and
/// the rest behave as for a player.
/// </summary>
public class GameplayAutomation : MonoBehaviourSingleton<GameplayAutomation> {
	public bool Active { get; private set; }

	public bool DismissUI { get; set; }
	public bool UseMorannon { get; set; }
	public bool PurchaseBalls { get; set; }
	public bool UsePowerUps { get; set; }
	public bool UseTigersBlood { get; set; }
	public bool PerformSeppuku { get; set; }
	public bool RepeatLevel { get; set; }
	public bool DebugSprites { get; set; }
}
