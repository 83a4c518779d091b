/*
 * Stateless helpers for screen orientation, timer text, Unix-time conversion, weighted random
 * picks and a pause that ignores time scale.
 */
using UnityEngine;
using System.Collections;
using System;

public class GeneralManager : MonoBehaviour
{

	public bool ScreenOrientationIsLandscape ()
	{
		if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeRight) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Only the minutes field is shown, so whole hours are dropped; 83456 ms gives 01:23.45, the
	/// hundredths coming from the milliseconds divided by 10.
	/// </summary>
	public string LongToMMSSMS (long _time)
	{
		TimeSpan t = TimeSpan.FromMilliseconds (_time);
		return string.Format ("{0:00}:{1:00}.{2:00}", t.Minutes, t.Seconds, t.Milliseconds / 10);
	}

	public string TimespanToMMSSMS (TimeSpan _timespan)
	{
		return string.Format ("{0:00}:{1:00}.{2:00}", _timespan.Minutes, _timespan.Seconds, _timespan.Milliseconds / 10);
	}

	public long UnixTimeNow ()
	{
		System.DateTime epochStart = new System.DateTime (1970, 1, 1, 0, 0, 0);
		return (long)(System.DateTime.UtcNow - epochStart).TotalSeconds;
	}

	public DateTime UnixTimestampToDatetime (long _unixtimestamp)
	{
		DateTime dtDateTime = new DateTime (1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
		dtDateTime = dtDateTime.AddSeconds (_unixtimestamp).ToLocalTime ();
		return dtDateTime;
	}

	/// <summary>
	/// Subtracts each weight from a random value scaled to the total until the remainder falls
	/// below one weight; with weights {1, 3} and Random.value 0.5, 2 is not below 1, drops to 1,
	/// and index 1 is returned.
	/// </summary>
	public int GetWeightedRandomIndex (float[] _values)
	{
		float sum = 0;
		int count = _values.Length;
		for (int i = 0; i < count; i++) {
			sum += _values [i];
		}

		float randomNumber = UnityEngine.Random.value * sum;

		for (int i = 0; i < count; i++) {
			if (randomNumber < _values [i]) {
				return i;
			}
			randomNumber -= _values [i];
		}

		// Reached when the random value equals the total; an empty array gives -1.
		return count - 1;
	}

	public IEnumerator WaitForRealTime (float delay)
	{
		while (true) {
			float pauseEndTime = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < pauseEndTime) {
				yield return 0;
			}
			break;
		}
	}
}
