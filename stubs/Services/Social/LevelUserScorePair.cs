// Stand-in for the leaderboards service's entry of a level's leaderboard: the user it belongs to.
public class LevelUserScorePair {
	public string ID { get; internal set; }
	public long Score { get; internal set; }
}
