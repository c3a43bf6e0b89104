/// <summary>
/// Ball power-up paid for with the lightning-ball resource, reporting Lightning as its Effect for
/// the PowerUpBall base.
/// </summary>
public class PowerUpLightningBall : PowerUpBall
{
    public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpLightningBall; } }
    public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_LIGHTNING_BALL.Value; } }
    public override EffectType Effect { get { return EffectType.Lightning; } }
}
