/*
 * Turns randomly chosen world-object cells into explosives by flying a barrel projectile from the
 * paddle's launch center to each one. on_activate starts a placement coroutine. That coroutine
 * starts one projectile coroutine per barrel, spaced by a delay. Each projectile swaps its target
 * when it lands and decrements a shared remaining counter. Completion is raised only after every
 * barrel has landed and no swaps remain, with the lower background faded throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpExplosiveBarrel : PowerUpBase
{
    public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpExplosiveBarrel; } }
    public override int RequiredProgressionIndex { get { return ABVariables.POWER_UP_REQUIRED_PROGRESSION_INDEX_EXPLOSIVE_BARREL.Value; } }
    /// <summary>
    /// Uses the same filter as the placement coroutine, so it counts the cells a barrel could
    /// target right now.
    /// </summary>
    public int NumAvailableCells { get { return MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(is_valid_target).Count; } }

    [SerializeField]
    private List<WorldObjectType> m_target_whitelist;
    [SerializeField]
    private int m_num_barrels_max;
    [SerializeField]
    private int m_num_barrels_min;
    [SerializeField]
    private float m_placement_delay;
    [SerializeField]
    private AnimationCurve m_projectile_speed;
    [SerializeField]
    private SoundType m_sound_placement = SoundType.Invalid;

    /// <summary>
    /// Shared between the placement coroutine and its projectile coroutines: it is set to the
    /// barrel count and decremented by each landing.
    /// </summary>
    private int m_num_barrels_remaining;

    protected override bool on_activate()
    {
        StartCoroutine(place_barrels_coroutine());
        // False keeps the base from raising completion now; the coroutine raises it once all
        // barrels are down.
        return false;
    }

    private IEnumerator place_barrels_coroutine()
    {
        MonoBehaviourSingleton<LevelManager>.Instance.toggle_faded_background_lower(true);

        var valid_world_objects = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(is_valid_target);
        // Random.Range with ints excludes its upper bound: min 2, max 4 and 10 valid cells give 2
        // or 3 barrels, and no valid cells give 0.
        int num_barrels = UnityEngine.Random.Range(Mathf.Min(m_num_barrels_min, valid_world_objects.Count),
                                                   Mathf.Min(m_num_barrels_max, valid_world_objects.Count));

        m_num_barrels_remaining = num_barrels;

        for (int i = 0; i < num_barrels; ++i)
        {
            while (Main.IsWorldPaused)
                yield return new WaitForEndOfFrame();

            var target_world_object = GameHelper.get_random_entry(valid_world_objects);
            // Removing the chosen cell keeps two barrels from targeting the same one.
            valid_world_objects.Remove(target_world_object);

            StartCoroutine(projectile_coroutine(MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position, target_world_object));
            yield return new WaitForSeconds(m_placement_delay);
        }

        // Swaps started by the landings must finish too before the background is restored and
        // completion is raised.
        while (m_num_barrels_remaining > 0 || MonoBehaviourSingleton<WorldObjectManager>.Instance.NumObjectsSwapping > 0)
            yield return new WaitForEndOfFrame();

        MonoBehaviourSingleton<LevelManager>.Instance.toggle_faded_background_lower(false);
        on_activate_complete();
    }

    private IEnumerator projectile_coroutine(Vector3 start, WorldObjectBase target_world_object)
    {
        // The target point is read once here, so the flight path is fixed at launch.
        Vector3 target = target_world_object.Center;

        var projectile = MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectMiscellaneousType.PowerUpExplosiveBarrelProjectile, start);
        MathHelper.face_direction(projectile.transform, target - start);

        float time = 0f;
        // The do-while yields before every step and repeats on paused frames, so flight time only
        // advances while the world runs.
        while (time < projectile.LifeSpan)
        {
            do
                yield return new WaitForEndOfFrame();
            while (Main.IsWorldPaused);

            time += Time.deltaTime;
            float lerp_value = m_projectile_speed.Evaluate(time / projectile.LifeSpan);
            projectile.Position = Vector3.Lerp(start, target, lerp_value);
        }

        MonoBehaviourSingleton<WorldObjectManager>.Instance.swap(target_world_object, WorldObjectType.Explosive);
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_placement);
        --m_num_barrels_remaining;
    }

    private bool is_valid_target(WorldObjectBase world_object)
    {
        if (world_object.Vitality == Vitality.Invulnerable)
            return false;

        if (world_object.Footprint != WorldObjectFootprint.Single)
            return false;

        if (world_object.DynamicWorldObjectTableEntryData == null)
            return false;

        return m_target_whitelist.Contains(world_object.WorldObjectType);
    }

    private void on_level_quit_event(LevelQuitSource source)
    {
        // Stopping the coroutines mid-run also means on_activate_complete is never reached for
        // that activation.
        StopAllCoroutines();
    }

    private void OnDestroy()
    {
        LevelManager.on_level_quit_event -= on_level_quit_event;
    }

    private void Awake()
    {
        LevelManager.on_level_quit_event += on_level_quit_event;
    }
}
