/*
 * Checks how ScoreDefinition maps a score to a tier and what score each tier needs. make sets the
 * four values while the engine flags say editor and not playing, then sets the flags back to a
 * running game, so each test reads the definition as a run would.
 */
using Retro;
using UnityEngine;
using Xunit;

public class ScoreDefinitionTests : EngineTest {
	static ScoreDefinition make(int total, int one, int two, int three) {
		var definition = new GameObject("Level").AddComponent<ScoreDefinition>();
		Application.isEditor = true;
		Application.isPlaying = false;
		definition.ScoreTotal = total;
		definition.ScoreTierOne = one;
		definition.ScoreTierTwo = two;
		definition.ScoreTierThree = three;
		Application.isEditor = false;
		Application.isPlaying = true;
		return definition;
	}

	[Fact]
	public void score_maps_to_the_highest_tier_it_reaches() {
		// With thresholds of 300, 600 and 900, a score of 299 is still Zero and 899 still Two;
		// each tier starts at its own threshold.
		var definition = make(1000, 300, 600, 900);
		Assert.Equal(ScoreTier.Zero, definition.get_score_tier(0));
		Assert.Equal(ScoreTier.Zero, definition.get_score_tier(299));
		Assert.Equal(ScoreTier.One, definition.get_score_tier(300));
		Assert.Equal(ScoreTier.Two, definition.get_score_tier(899));
		Assert.Equal(ScoreTier.Three, definition.get_score_tier(900));
		Assert.Equal(ScoreTier.Three, definition.get_score_tier(5000));
		Assert.Equal(600, definition.get_required_score(ScoreTier.Two));
	}

	[Fact]
	public void without_a_total_every_tier_is_free() {
		var definition = make(0, 300, 600, 900);
		Assert.Equal(0f, definition.get_percent(ScoreTier.Three));
		Assert.Equal(0, definition.get_required_score(ScoreTier.Three));
	}

	[Fact]
	public void values_cannot_be_changed_during_a_run() {
		var definition = make(1000, 300, 600, 900);
		// Under the running game's flags, both setters leave the values as make set them.
		definition.ScoreTierOne = 1;
		definition.ScoreTotal = 1;
		Assert.Equal(300, definition.ScoreTierOne);
		Assert.Equal(1000, definition.ScoreTotal);
	}
}
