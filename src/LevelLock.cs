/*
 * Blocks an unlock-type level until one of three things happens: a saved countdown expires, the
 * player pays premium currency, or the UnlockLevel resource reaches NUM_FRIENDS. Any of these
 * finalizes the unlock and raises on_level_lock_unlocked_event. setup must run before the saved
 * properties are read, because their save keys are built from the level definition's UniqueID.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Diagnostics;

public class LevelLock : MonoBehaviour, IPoolResource
{
    static public event Action<LevelLock> on_level_lock_unlocked_event;

    public const int NUM_FRIENDS = 3;

    public LevelDefinition LevelDefinition { get; private set; }
    public int ResourceID { get; set; }

    public int Price { get; private set; }
    /// <summary>
    /// Returns NUM_FRIENDS while nothing is saved.
    /// </summary>
    public int FriendsNeeded { get { return SaveSystem.get_int(SaveKeyFriendsNeeded, NUM_FRIENDS); } private set { SaveSystem.set_int(SaveKeyFriendsNeeded, value); } }
    /// <summary>
    /// Seconds left until DateUnlocked, never negative.
    /// </summary>
    public float TimeRemainingSeconds { get { return Mathf.Max(0f, (float)(DateUnlocked - DateTime.UtcNow).TotalSeconds); } }
    public DateTime DateUnlocked { get { return SaveSystem.get_date(SaveKeyDateUnlocked, default(DateTime)); } private set { SaveSystem.set_date(SaveKeyDateUnlocked, value); } }

    private string SaveKeyBase { get { return string.Format("LevelLock[{0}]::", LevelDefinition.UniqueID); } }
    private string SaveKeyDateUnlocked { get { return SaveKeyBase + "TimeRemaining"; } }
    private string SaveKeyFriendsNeeded { get { return SaveKeyBase + "FriendsNeeded"; } }

    [Conditional("DEBUG")]
    [Conditional("UNITY_EDITOR")]
    public void debug_reset(LevelDefinition level_definition)
    {
        SaveSystem.delete_key(SaveKeyDateUnlocked);
        SaveSystem.delete_key(SaveKeyFriendsNeeded);
        setup(level_definition);
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG")]
    public void debug_end_early(float seconds)
    {
        DateUnlocked = DateTime.UtcNow.AddSeconds(seconds);
    }

    public void setup(LevelDefinition level_definition)
    {
        StopAllCoroutines();

        LevelDefinition = level_definition;

        // The deadline is written only when none is saved, so setting up the same level again
        // keeps its countdown. The polling coroutine restarts each time.
        if (!SaveSystem.has_key(SaveKeyDateUnlocked))
        {
            DateUnlocked = DateTime.UtcNow.AddSeconds(ABVariables.ROADBLOCK_TIME_TO_WAIT.Value);
        }

        Price = ABVariables.ROADBLOCK_GEMS_TO_BYPASS.Value;

        StartCoroutine(poll_date_coroutine());
    }

    public void unlock()
    {
        // Unlocks only when remove_amount reports that the premium price was taken.
        if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.CurrencyPremium, Price, PlayerResourceSource.UnlockLevel))
        {
            finalize_unlock();
        }
    }

    private void finalize_unlock()
    {
        StopAllCoroutines();

        DateUnlocked = DateTime.UtcNow;
        LevelDefinition.score_unlock_level(NUM_FRIENDS);

        MonoBehaviourSingleton<SocialManager>.Instance.clear_unlock_friends();

        if (on_level_lock_unlocked_event != null)
        {
            on_level_lock_unlocked_event(this);
        }
    }

    private IEnumerator poll_date_coroutine()
    {
        // Checks once per second and leaves the loop when the deadline passes or the friend count
        // reaches NUM_FRIENDS, then finalizes. A deadline already in the past finalizes on the
        // first run, during setup's StartCoroutine call.
        while (DateUnlocked > DateTime.UtcNow)
        {
            if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.UnlockLevel) == NUM_FRIENDS)
            {
                break;
            }

            yield return new WaitForSeconds(1f);
        }

        finalize_unlock();
    }
}
