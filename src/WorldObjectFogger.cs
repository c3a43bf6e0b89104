/// <summary>
/// When activated, spawns a fog visual effect of the configured type at its position, lasting the
/// configured duration. Save data can overwrite both values. Any death activates it, except death
/// from LevelCelebration damage.
/// </summary>
public class WorldObjectFogger : WorldObjectActive
{
    //------------------------------------------------------------
    //--------------------  serialized objects  ------------------
    //------------------------------------------------------------
    [UnityEngine.SerializeField] private float m_fog_duration = 5;
    [UnityEngine.SerializeField] VisualEffectMiscellaneousType m_fog_type = VisualEffectMiscellaneousType.Invalid;

    //------------------------------------------------------------
    //--------------------  properties  --------------------------
    //------------------------------------------------------------
    public override WorldObjectType WorldObjectType { get { return WorldObjectType.Fogger; } }
    public float Duration { get { return m_fog_duration; } }
    public VisualEffectMiscellaneousType VisualEffect { get { return m_fog_type; } }

    //------------------------------------------------------------
    //-------------------  protected/private methods  ------------
    //------------------------------------------------------------
    protected override bool apply_sub_class_data(WorldObjectSaveData data)
    {
        // Save data replaces the inspector defaults of 5 and Invalid.
        m_fog_duration = data.Duration;
        m_fog_type = data.VisualEffectMisc;
        return true;
    }

    /// <summary>
    /// The duration is passed straight to the effect manager along with the fog type and position.
    /// </summary>
    protected override void on_activate() { VisualEffectsManager.Instance.spawn_visual_effect(m_fog_type, Position, m_fog_duration); }

    protected override void on_murder(DamageEventData damage_event_data)
    {
        // Objects cleared by LevelCelebration damage die without releasing fog.
        if(damage_event_data.DamageType != DamageType.LevelCelebration) { activate(); }
    }

}
