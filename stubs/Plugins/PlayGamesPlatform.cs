// Stand-in for Google Play Games' PlayGamesPlatform: signs in as a local player, keeps the best score per board and the progress per achievement, and logs its screens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;

		static PlayGamesPlatform instance;

		static PlayGamesPlatform()
		{
			Host.Resetting += () => instance = null;
		}
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		bool signedIn;
		Dictionary<string, long> bestScores = new Dictionary<string, long>();
		Dictionary<string, double> progress = new Dictionary<string, double>();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return this; } }

		public bool authenticated { get { return signedIn; } }

		/// <summary>
		/// Signs in at once, without a dialog, and always reports success, unlike Google Play
		/// Games, which signs in asynchronously and can fail.
		/// </summary>
		public void Authenticate(Action<bool> _callback)
		{
			signedIn = true;
			Debug.Log("PlayGames: signed in as Local Player");
			_callback(true);
		}

		public void SignOut()
		{
			signedIn = false;
			Debug.Log("PlayGames: signed out");
		}

		public void ReportScore(long _score, string _board, Action<bool> _callback)
		{
			if (signedIn && (!bestScores.ContainsKey(_board) || _score > bestScores[_board]))
			{
				bestScores[_board] = _score;
			}
			Debug.Log("PlayGames: score " + _score + " on " + _board + (signedIn ? "" : " refused, not signed in"));
			_callback(signedIn);
		}

		public void ReportProgress(string _achievementId, double _progress, Action<bool> _callback)
		{
			if (signedIn)
			{
				progress[_achievementId] = _progress;
			}
			Debug.Log("PlayGames: achievement " + _achievementId + " at " + _progress + "%" + (signedIn ? "" : " refused, not signed in"));
			_callback(signedIn);
		}

		/// <summary>
		/// Only logs here; Google Play Games opens the leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI(string _board)
		{
			Debug.Log("PlayGames: leaderboard " + _board + ": " + (bestScores.ContainsKey(_board) ? "best " + bestScores[_board] : "no score"));
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("PlayGames: achievements: " + progress.Count);
			foreach (var pair in progress)
			{
				Debug.Log("PlayGames:   " + pair.Key + " " + pair.Value + "%");
			}
		}
	}
}
