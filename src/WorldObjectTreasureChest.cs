/*
 * An active world object that calls activate when killed, with an empty on_activate here; it
 * requires a LootTableEntryData component.
 */
using UnityEngine;

[RequireComponent(typeof(LootTableEntryData))]
public class WorldObjectTreasureChest : WorldObjectActive
{
    public override WorldObjectType WorldObjectType
    {
        get { return WorldObjectType.TreasureChest; }
    }

    protected override void on_activate() { }

    protected override void on_murder(DamageEventData damage_event_data)
    {
        activate();
    }
}
