/// <summary>
/// When activated, a lock kills itself by passing Unlock damage to murder, naming itself as both
/// culprit and victim.
/// </summary>
public class WorldObjectLock : WorldObjectActive
{
    //------------------------------------------------------------
    //--------------------  properties  --------------------------
    //------------------------------------------------------------

    public override WorldObjectType WorldObjectType { get { return WorldObjectType.Lock; } }

    //------------------------------------------------------------
    //-------------------  protected/private methods  ------------
    //------------------------------------------------------------

    protected override void on_activate()
    {
        DamageEventData damage_data = new DamageEventData()
        {
            Culprit = this,
            Victim = this,
            DamageType = DamageType.Unlock
        };

        // Calls murder directly instead of going through apply_damage, and leaves Amount at its
        // default value.
        murder(damage_data);
    }
}
