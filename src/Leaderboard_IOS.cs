/// <summary>
/// Plain data holders for a leaderboard description and a single score, filled through their
/// constructors and freely settable afterwards. Leaderboard uses game mode 1 and level 0 when these
/// are omitted. LeaderboardScore carries the score as both an int and a long.
/// </summary>
public class Leaderboard {

	public Leaderboard(string _id, int _scoreFormat, bool _loaded, int _gameMode = 1, int _level = 0) {
		this.id = _id;
		this.scoreFormat = _scoreFormat;
		this.loaded = _loaded;
		this.gameMode = _gameMode;
		this.level = _level;
	}

	public string id { get; set; }
	public int scoreFormat { get; set; }
	public bool loaded { get; set; }
	public int gameMode { get; set; }
	public int level { get; set; }

}

public class LeaderboardScore {

	public LeaderboardScore(int _score, long _scoreLong, string _playerId, string _playerName) {
		this.score = _score;
		this.scoreLong = _scoreLong;
		this.playerId = _playerId;
		this.playerName = _playerName;
	}

	public int score { get; set; }
	public long scoreLong { get; set; }
	public string playerId { get; set; }
	public string playerName { get; set; }

}
