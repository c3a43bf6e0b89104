/*
 * Loot that shows one of several visuals, picked by the LevelScore amount in its loot entry. After
 * the base spawn it hides every visual. It sums the ChangeAmount of the LevelScore resources,
 * keeps the mappings whose threshold is at or below that sum, and activates the one with the
 * highest threshold. For example, thresholds 0, 100 and 500 with a score of 250 pick 100. The
 * chosen mapping's sound replaces the acquisition sound, and that value stays on the pooled
 * instance until the next spawn. When no mapping qualifies, all visuals stay hidden, an error is
 * logged and the previous sound is kept.
 */
using UnityEngine;
using System;

public class LootLevelScore : LootBase
{
    [Serializable]
    private class VisualMapping
    {
        [SerializeField] private GameObject m_visual;
        [SerializeField] private int m_score_threshold;
        [SerializeField] private SoundType m_sound_type = SoundType.Invalid;

        public SoundType SoundType { get { return m_sound_type; } }
        public GameObject Visual { get {return m_visual;}}
        public int ScoreThreshold {get {return m_score_threshold;}}
    }

    [SerializeField] private VisualMapping[] m_mappings;

    public override void on_spawned(LootTable.Entry loot_entry, PathBaseSimple path, SpawnSource spawn_source)
    {
        base.on_spawned(loot_entry, path, spawn_source);
        Array.ForEach(m_mappings, x => x.Visual.SetActive(false));

        int score_amount = 0;
        loot_entry.PlayerResources.ForEach(x => { score_amount += x.PlayerResourceType == PlayerResourceType.LevelScore ? x.ChangeAmount : 0; });
        VisualMapping[] x_suitable_visual = Array.FindAll(m_mappings, x => score_amount >= x.ScoreThreshold);
        Array.Sort(x_suitable_visual, (x, y) =>
            {
                // Comparing y to x sorts descending, so index 0 holds the highest threshold that
                // qualifies.
                return y.ScoreThreshold.CompareTo(x.ScoreThreshold);
            });

        if (x_suitable_visual.Length == 0)
        {
            Debug.LogError("LootLevelScore has no candidates for: " + loot_entry.ToString());
            return;
        }

        x_suitable_visual[0].Visual.SetActive(true);
        m_sound_acquisition = x_suitable_visual[0].SoundType;
    }
}
