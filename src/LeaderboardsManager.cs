using UnityEngine;

#if UNITY_ANDROID
using GooglePlayGames;
#endif

public class LeaderboardsManager : MonoBehaviour
{
	public delegate void LeaderboardLoggedIn ();

	public static event LeaderboardLoggedIn OnLeaderboardLoggedIn;

	public delegate void LeaderboardLoggedOut ();

	public static event LeaderboardLoggedOut OnLeaderboardLoggedOut;

	// General
	private bool[] managerState;

	private enum ManagerState
	{
		LoggingIn,
		LoadingLeaderboard,
		SendingScore,
		SendingScoreChallenge,
		LoadingFriends}

	;

	private enum ScoreFormat
	{
		Int,
		Long}

	;

	private Leaderboard[] leaderboards;

	#region General

	public bool IsStateActive ()
	{
		int count = managerState.Length;
		for (int i = 0; i < count; i++) {
			if (managerState [i]) {
				return true;
			}
		}
		return false;
	}

	void OnEnable ()
	{

	}

	void OnDisable ()
	{

	}

	#endregion

	void Awake ()
	{
		// General
		int _countState;
		_countState = System.Enum.GetNames (typeof(ManagerState)).Length;
		managerState = new bool[_countState];
		for (int i = 0; i < managerState.Length; i++) {
			managerState [i] = false;
		}

		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate ();
	}

	private void Start ()
	{
		leaderboards = new Leaderboard[] {
			new Leaderboard ("YOUR_LEADERBOARD_ID_1", 0, false, 1, 0),
			new Leaderboard ("YOUR_LEADERBOARD_ID_2", 0, false, 2, 0),
			new Leaderboard ("YOUR_LEADERBOARD_ID_3", 1, false, 3, 1),
			new Leaderboard ("YOUR_LEADERBOARD_ID_4", 1, false, 3, 2),
			new Leaderboard ("YOUR_LEADERBOARD_ID_5", 1, false, 3, 3),
			new Leaderboard ("YOUR_LEADERBOARD_ID_6", 1, false, 3, 4),
			new Leaderboard ("YOUR_LEADERBOARD_ID_7", 1, false, 3, 5),
			new Leaderboard ("YOUR_LEADERBOARD_ID_8", 1, false, 3, 6),
			new Leaderboard ("YOUR_LEADERBOARD_ID_9", 1, false, 3, 7),
			new Leaderboard ("YOUR_LEADERBOARD_ID_10", 1, false, 3, 8),
			new Leaderboard ("YOUR_LEADERBOARD_ID_11", 1, false, 3, 9),
			new Leaderboard ("YOUR_LEADERBOARD_ID_12", 1, false, 3, 10)};
	}

	public void Activate ()
	{
		if (!managerState [(int)ManagerState.LoggingIn]) {
			managerState [(int)ManagerState.LoggingIn] = true;
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					if (OnLeaderboardLoggedIn != null) {
						OnLeaderboardLoggedIn ();
					}
				} else {
					if (OnLeaderboardLoggedOut != null) {
						OnLeaderboardLoggedOut ();
					}
				}
				managerState [(int)ManagerState.LoggingIn] = false;
			});
		}
	}

	private void Deactivate ()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
		if (OnLeaderboardLoggedOut != null) {
			OnLeaderboardLoggedOut ();
		}
	}

	public string GetLeaderboardId (int _gameMode, int _level = 0)
	{
		if (leaderboards != null && leaderboards.Length > 0) {
			int _count = leaderboards.Length;
			for (int i = 0; i < _count; i++) {
				if (_level == 0) {
					if (leaderboards [i].gameMode == _gameMode) {
						return leaderboards [i].id;
					}
				} else {
					if (leaderboards [i].gameMode == _gameMode && leaderboards [i].level == _level) {
						return leaderboards [i].id;
					}
				}
			}
		}
		return string.Empty;
	}

	public int GetLeaderboardIndexById (int _gameMode, int _level = 0)
	{
		if (leaderboards != null && leaderboards.Length > 0) {
			int _count = leaderboards.Length;
			for (int i = 0; i < _count; i++) {
				if (_level == 0) {
					if (leaderboards [i].gameMode == _gameMode) {
						return i;
					}
				} else {
					if (leaderboards [i].gameMode == _gameMode && leaderboards [i].level == _level) {
						return i;
					}
				}
			}
		}
		return -1;
	}

	public void ToggleLogIn ()
	{
		if (Social.localUser.authenticated) {
			Deactivate ();
		} else {
			Activate ();
		}
	}

	public void SendScore (int _gamemode, int _score)
	{
		string _leaderboardId = GetLeaderboardId (_gamemode, 0);
		if (_leaderboardId != string.Empty) {
			if (Social.localUser.authenticated && !managerState [(int)ManagerState.SendingScore]) {
				managerState [(int)ManagerState.SendingScore] = true;
				Social.ReportScore (_score, _leaderboardId, (bool success) => {
					managerState [(int)ManagerState.SendingScore] = false;
				});
			}
		}
	}

	public void SendScore (int _gamemode, int _level, long _time)
	{
		string _leaderboardId = GetLeaderboardId (_gamemode, _level);
		if (_leaderboardId != string.Empty) {
			if (Social.localUser.authenticated && !managerState [(int)ManagerState.SendingScore]) {
				managerState [(int)ManagerState.SendingScore] = true;
				Social.ReportScore (_time, _leaderboardId, (bool success) => {
					managerState [(int)ManagerState.SendingScore] = false;
				});
			}
		}
	}

	public void OpenLeaderboard ()
	{
		int _leaderBoardIndex = 0; // Endless
		if (leaderboards [_leaderBoardIndex] != null) {
			// Currently only works for the first leaderboard
			if (Social.localUser.authenticated) {
				#if (UNITY_ANDROID)
				PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboards[_leaderBoardIndex].id);
				#endif
			} else {
				// Must be logged in to new android leaderboards
				#if (UNITY_ANDROID)
				Activate();
				#endif
			}
		}
	}
}
