/*
 * Sends a named custom event to Unity Analytics, with no parameters.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
	public void LogEvent (string _event)
	{
		Analytics.CustomEvent (_event);
	}
}
