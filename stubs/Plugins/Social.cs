// Stand-in for UnityEngine.Social: passes every call on to the active platform (GooglePlayGames.PlayGamesPlatform once activated).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long _score, string _board, Action<bool> _callback)
		{
			Active.ReportScore(_score, _board, _callback);
		}

		public static void ReportProgress(string _achievementId, double _progress, Action<bool> _callback)
		{
			Active.ReportProgress(_achievementId, _progress, _callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}
