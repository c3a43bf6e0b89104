using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Retro;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a level and the map's unlock level, from the program's own start: a level
/// picked on the map, a ball aimed and let go with the pointer, the level won (progression, score
/// and stars kept, the life given back) or lost (the life spent), and the roadblock that waits on
/// its timer while payment answers unpaid.
/// </summary>
public class LevelJobTests : GameStartTest {
	static int amount(PlayerResourceType type) { return PlayerResourceManager.Instance.get_amount(type); }

	/// <summary>Taps the level's pip on the map and plays it from its ready popup; the goal and the lessons shown at its start are tapped away.</summary>
	static void play_level(int index) {
		active<ScreenMap>().debug_click_pip(index);
		PopupLevelReady ready = active<PopupLevelReady>();
		Assert.NotNull(ready);
		Assert.Equal(LevelManager.Instance.LevelDefinitions[index].DisplayName, ready.transform.Find("Title").GetComponent<UILabel>().text);
		click("PopupLevelReady.on_play_click");
		Assert.True(run_until(() => active<PopupLevelObjective>() != null, 10f));
	}

	[Fact]
	public void a_level_picked_on_the_map_is_won_and_its_progress_score_and_stars_are_kept() {
		start_at_map();
		Assert.Equal(0, LevelManager.Instance.CurrentProgressionIndex);
		int lives = amount(PlayerResourceType.Lives);

		play_level(0);
		Assert.Equal(lives - 1, amount(PlayerResourceType.Lives));
		Assert.Equal(3, amount(PlayerResourceType.LevelBalls));

		// Sent straight up, the ball breaks the bricks above the paddle pair by pair.
		launch_straight_up();
		Assert.Equal(2, amount(PlayerResourceType.LevelBalls));
		Assert.True(run_until(() => active<PopupLevelComplete>() != null, 60f));

		LevelDefinition level = LevelManager.Instance.LevelDefinitions[0];
		int score = amount(PlayerResourceType.LevelScore);
		// 8 bricks of 100, the perfect bonus and 250 a ball left, then the celebration's loot caught.
		Assert.True(score >= 800 + 500 + 2 * 250, "score " + score);
		Assert.Equal(1, LevelManager.Instance.CurrentProgressionIndex);
		Assert.Equal(score, level.Score);
		Assert.Equal(LevelManager.Instance.CurrentLevel.ScoreDefinition.get_score_tier(score), level.ScoreTier);
		Assert.True(level.ScoreTier >= ScoreTier.Two);
		Assert.Equal(lives, amount(PlayerResourceType.Lives));

		click("PopupLevelComplete.on_next_click");
		Assert.Null(LevelManager.Instance.CurrentLevel);
		Assert.NotNull(active<ScreenMap>());
		Assert.True(SaveSystem.get_int(LevelManager.CURRENT_PROGRESSION_INDEX_SAVE_KEY) == 1);
	}

	/// <summary>Each ball goes straight up and the paddle is moved away from where it comes down, until the level's results say it is lost.</summary>
	static void lose_level() {
		for (int ball = 0; ball < 3; ++ball) {
			launch_straight_up();
			int lost = BallManager.Instance.LostBallCount;
			touch(new Vector2(Paddle.Instance.transform.position.x < 4f ? 9.5f : -0.5f, 0f), true);
			Assert.True(run_until(() => BallManager.Instance.LostBallCount > lost, 20f));
			touch(Vector2.zero, false);
		}

		Assert.True(run_until(() => active<PopupOutOfBalls>() != null || active<PopupLevelLose>() != null, 5f));
		if (active<PopupOutOfBalls>() != null) { click("PopupOutOfBalls.on_decline_click"); }
		Assert.NotNull(active<PopupLevelLose>());
		Assert.True(run_until(() => active<PopupLevelFailed>() != null, 5f));
	}

	[Fact]
	public void a_level_whose_balls_all_fall_is_lost_and_its_life_is_spent() {
		start_at_map();
		int lives = amount(PlayerResourceType.Lives);
		play_level(0);
		lose_level();

		Assert.Equal(0, LevelManager.Instance.CurrentProgressionIndex);
		Assert.Equal(lives - 1, amount(PlayerResourceType.Lives));
		Assert.Equal(0, LevelManager.Instance.LevelDefinitions[0].Score);

		click("PopupLevelFailed.on_quit_click");
		Assert.Null(LevelManager.Instance.CurrentLevel);
		Assert.NotNull(active<ScreenMap>());
		Assert.Equal(lives - 1, amount(PlayerResourceType.Lives));
	}

	[Fact]
	public void the_first_win_counts_its_completion_and_a_lost_level_sends_one_level_failed() {
		start_at_map();
		string log = log_of(() => {
			play_level(0);
			launch_straight_up();
			Assert.True(run_until(() => active<PopupLevelComplete>() != null, 60f));
			click("PopupLevelComplete.on_next_click");
			play_level(1);
			lose_level();
		});

		Assert.Matches(@"\] LevelCompleted .*\[Attempted, 1\], \[Completed, 1\]", log);
		Assert.Single(Regex.Matches(log, @"\] LevelFailed "));
	}

	[Fact]
	public void the_unlock_level_waits_on_its_timer_while_payment_answers_unpaid() {
		start_at_map();
		LevelManager levels = LevelManager.Instance;
		int roadblock = levels.LevelDefinitions.FindIndex(x => x.LevelType == LevelType.UnlockLevel);
		levels.debug_set_current_progression_index(roadblock);
		Assert.Equal(roadblock, levels.CurrentProgressionIndex);

		active<ScreenMap>().debug_click_pip(roadblock);
		Assert.NotNull(active<PopupUnlockLevel>());
		Assert.NotNull(levels.LevelLock);
		Assert.True(levels.LevelLock.TimeRemainingSeconds > 3600f);

		// The timer is far from done: nothing opens.
		run(3f);
		Assert.Equal(roadblock, levels.CurrentProgressionIndex);
		Assert.NotNull(active<PopupUnlockLevel>());

		// The gems are short of the price, so unlocking opens the gem shop; a gem pack bought there is not paid.
		int gems = amount(PlayerResourceType.CurrencyPremium);
		Assert.True(gems < levels.LevelLock.Price);
		click("PopupUnlockLevel.on_unlock_click");
		Assert.NotNull(active<PopupCurrencyPremium>());
		click("WidgetProductIAP.on_purchase_click");
		Assert.True(run_until(() => active<PopupPurchaseFailed>() != null, 5f));
		Assert.Equal(gems, amount(PlayerResourceType.CurrencyPremium));
		click("PopupPurchaseFailed.dismiss");
		click("PopupCurrencyPremium.dismiss");
		Assert.NotNull(active<PopupUnlockLevel>());
		Assert.Equal(roadblock, levels.CurrentProgressionIndex);

		// When its time is up the lock opens by itself, and the map tells of it once the popup is closed.
		levels.LevelLock.debug_end_early(0f);
		Assert.True(run_until(() => levels.CurrentProgressionIndex == roadblock + 1, 5f));
		Assert.Equal(LevelLock.NUM_FRIENDS, levels.LevelDefinitions[roadblock].Score);
		click("PopupUnlockLevel.dismiss");
		Assert.True(run_until(() => active<PopupUnlockLevelComplete>() != null, 5f));
	}
}
