// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video is always ready and finishes about 1 s of unscaled time after it is shown.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static ShowOptions showing;
		static float shownFor;

		static Advertisement()
		{
			Host.Tick += Play;
			Host.Resetting += () => showing = null;
		}

		public static bool IsReady(string _placementId = null)
		{
			return true;
		}

		public static void Show(string _placementId, ShowOptions _options)
		{
			Debug.Log("Ads: showing " + _placementId);
			showing = _options;
			shownFor = 0;
		}

		static void Play()
		{
			if (showing == null) return;
			shownFor += Time.unscaledDeltaTime;
			if (shownFor >= 1)
			{
				ShowOptions shown = showing;
				showing = null;
				Debug.Log("Ads: finished");
				shown.resultCallback?.Invoke(ShowResult.Finished);
			}
		}
	}
}
