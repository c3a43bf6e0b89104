/*
 * A switch that, when killed, activates each lock in its target list. Targets come back from saved
 * WorldObjectSaveDataCommon entries. In the editor, editor_setup matches them against a supplied
 * object list. At runtime, setup_targets resolves them through WorldObjectManager once the
 * objects-loaded event fires. Listeners are added on spawn and removed on disable. A lock's murder
 * removes it from the list while its GameObject is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldObjectSwitch : WorldObjectActive
{
    [SerializeField]
    private List<WorldObjectLock> m_targets;
    private List<WorldObjectSaveDataCommon> m_targets_data;

    public override WorldObjectType WorldObjectType
    {
        get { return WorldObjectType.Switch; }
    }

    /// <summary>
    /// Builds save entries for the current targets, so the list can be rebuilt later by
    /// editor_setup or setup_targets.
    /// </summary>
    public List<WorldObjectSaveDataCommon> generate_targets_save_data()
    {
        List<WorldObjectSaveDataCommon> targets_data = new List<WorldObjectSaveDataCommon>(m_targets.Count);
        foreach(WorldObjectBase w in m_targets)
        {
            if (!(w is WorldObjectLock))
            {
                continue;
            }

            targets_data.Add(new WorldObjectSaveDataCommon(w));
        }

        return targets_data;
    }

    /// <summary>
    /// For each saved entry, takes the first world object that matches the data and is a lock; a
    /// match that is not a lock is skipped and the search goes on. m_targets_data must already be
    /// set by apply_sub_class_data.
    /// </summary>
    public override void editor_setup(List<WorldObjectBase> world_objects)
    {
        m_targets = new List<WorldObjectLock>(m_targets_data.Count);
        foreach (WorldObjectSaveDataCommon target_data in m_targets_data)
        {
            foreach (WorldObjectBase world_object in world_objects)
            {
                if (world_object.is_matching_data(target_data))
                {
                    if (world_object == null || !(world_object is WorldObjectLock))
                    {
                        continue;
                    }

                    m_targets.Add(world_object as WorldObjectLock);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only stores the saved entries; they are resolved into objects later, once the world objects
    /// exist.
    /// </summary>
    protected override bool apply_sub_class_data(WorldObjectSaveData data)
    {
        m_targets_data = data.Targets;
        return true;
    }

    protected override void on_spawned()
    {
        base.on_spawned();
        add_switch_listeners();
    }

    protected override void on_activate()
    {
        m_targets.ForEach((target) =>
        {
            target.activate();
        });
    }

    protected override void on_murder(DamageEventData damage_event_data)
    {
        activate();
    }

    /// <summary>
    /// Removing first keeps a repeated spawn from subscribing the same handlers twice.
    /// </summary>
    private void add_switch_listeners()
    {
        remove_switch_listeners();

        WorldObjectManager.on_objects_loaded_event += on_objects_loaded_listener;
        WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
    }

    private void remove_switch_listeners()
    {
        WorldObjectManager.on_objects_loaded_event -= on_objects_loaded_listener;
        WorldObjectBase.on_world_object_murder_complete_event -= on_world_object_murder_complete_listener;
    }

    private void reset_data()
    {
        m_targets.Clear();
        remove_switch_listeners();
    }

    /// <summary>
    /// Reuses the list if one exists. With no saved data it stays empty, and any entry that does
    /// not resolve to a lock is dropped.
    /// </summary>
    private void setup_targets()
    {
        if (m_targets == null)
        {
            m_targets = new List<WorldObjectLock>(10);
        }
        else
        {
            m_targets.Clear();
        }

        if (m_targets_data != null)
        {
            foreach (WorldObjectSaveDataCommon target_data in m_targets_data)
            {
                WorldObjectBase world_object = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_object(target_data);
                if (world_object == null || !(world_object is WorldObjectLock))
                {
                    continue;
                }

                m_targets.Add(world_object as WorldObjectLock);
            }
        }
    }

    private void on_objects_loaded_listener(List<WorldObjectBase> world_objects)
    {
        setup_targets();
    }

    /// <summary>
    /// Fires for every lock killed in the scene; a lock that is not a target leaves the list
    /// unchanged.
    /// </summary>
    private void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
    {
        WorldObjectLock lock_object = (damage_event_data.Victim as WorldObjectLock);

        // A lock whose GameObject is inactive is kept in the list.
        if ((lock_object == null) || (!lock_object.gameObject.activeSelf))
        {
            return;
        }

        m_targets.Remove(lock_object);
    }

    /// <summary>
    /// Clears the targets and unsubscribes before the base class runs its own disable logic.
    /// </summary>
    protected override void OnDisable()
    {
        reset_data();
        base.OnDisable();
    }
}
