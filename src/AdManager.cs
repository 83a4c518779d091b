using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows rewarded videos. A video watched from the shop starts the ad-free time, counted in
/// unscaled game time and kept in storage so that it holds across a restart.
/// </summary>
public class AdManager : MonoBehaviour
{
	public delegate void VideoAdViewed ();

	public static event VideoAdViewed OnVideoAdViewed;

	public delegate void VideoAdToContinueGameViewed ();

	public static event VideoAdToContinueGameViewed OnVideoAdToContinueGameViewed;

	public delegate void VideoAdDisableTimeEnded ();

	public static event VideoAdDisableTimeEnded OnVideoAdDisableTimeEnded;

	private string placementId = "rewardedVideo";

	// Length of the ad-free time in minutes
	private int videoDisableTime = 30;

	// Ad-free seconds left
	private float disableTimeLeft = 0f;

	private float saveTimer = 0f;

	private bool started = false;

	void Start ()
	{
		disableTimeLeft = Manager.instance.storageManager.LoadFloat ("adFreeTimeLeft");
	}

	void Update ()
	{
		// After a restart with time left, tell the shop that the ad-free time is active
		if (!started) {
			started = true;
			if (disableTimeLeft > 0f && OnVideoAdViewed != null) {
				OnVideoAdViewed ();
			}
		}

		if (disableTimeLeft > 0f) {
			disableTimeLeft -= Time.unscaledDeltaTime;
			saveTimer += Time.unscaledDeltaTime;
			if (disableTimeLeft <= 0f) {
				disableTimeLeft = 0f;
				Manager.instance.storageManager.SaveFloat ("adFreeTimeLeft", 0f);
				if (OnVideoAdDisableTimeEnded != null) {
					OnVideoAdDisableTimeEnded ();
				}
			} else if (saveTimer >= 1f) {
				saveTimer = 0f;
				Manager.instance.storageManager.SaveFloat ("adFreeTimeLeft", disableTimeLeft);
			}
		}
	}

	public bool IsVideoAdAvailable ()
	{
		return Advertisement.IsReady (placementId);
	}

	public string GetVideoDisableTimeText ()
	{
		return videoDisableTime.ToString ();
	}

	public void WatchVideoAd ()
	{
		Advertisement.Show (placementId, new ShowOptions { resultCallback = OnVideoAdResult });
	}

	public void WatchVideoAdToContinueGame ()
	{
		Advertisement.Show (placementId, new ShowOptions { resultCallback = OnVideoAdToContinueGameResult });
	}

	private void OnVideoAdResult (ShowResult _result)
	{
		if (_result == ShowResult.Finished) {
			disableTimeLeft = videoDisableTime * 60f;
			saveTimer = 0f;
			Manager.instance.storageManager.SaveFloat ("adFreeTimeLeft", disableTimeLeft);
			if (OnVideoAdViewed != null) {
				OnVideoAdViewed ();
			}
		}
	}

	private void OnVideoAdToContinueGameResult (ShowResult _result)
	{
		if (_result == ShowResult.Finished && OnVideoAdToContinueGameViewed != null) {
			OnVideoAdToContinueGameViewed ();
		}
	}
}
