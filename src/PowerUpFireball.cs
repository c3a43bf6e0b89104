/// <summary>
/// Ball power-up paid for with the fireball resource, reporting Fire as its Effect for the
/// PowerUpBall base.
/// </summary>
public class PowerUpFireball : PowerUpBall
{
    public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpFireball; } }
    public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_FIREBALL.Value; } }
    public override EffectType Effect { get { return EffectType.Fire; } }
}
