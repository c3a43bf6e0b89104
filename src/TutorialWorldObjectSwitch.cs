/// <summary>
/// Introduces the switch. It has no prefab of its own, so nothing shows it; the metrics know it by
/// name.
/// </summary>
public class TutorialWorldObjectSwitch : TutorialBase
{
}
