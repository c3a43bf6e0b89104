/*
 * Makes the paddle magnetic on activation and reports completion right away; nothing in this class
 * turns the magnetism back off.
 */
using UnityEngine;

public class PowerUpMagnetPaddle : PowerUpBase
{
    public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpMagnetPaddle; } }
    public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_MAGNET_PADDLE.Value; } }

    protected override bool on_activate()
    {
        MonoBehaviourSingleton<Paddle>.Instance.IsMagnetic = true;
        return true;
    }
}
