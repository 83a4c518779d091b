// Stand-in for UnityEngine.SocialPlatforms' ISocialPlatform and ILocalUser: what Social calls on a platform.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> _callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long _score, string _board, Action<bool> _callback);
		void ReportProgress(string _achievementId, double _progress, Action<bool> _callback);
		void ShowAchievementsUI();
	}
}
