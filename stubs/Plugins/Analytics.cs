// Stand-in for Unity Analytics (UnityEngine.Analytics): each custom event is logged.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string _customEventName, IDictionary<string, object> _eventData = null)
		{
			Debug.Log("Analytics: " + _customEventName);
			return AnalyticsResult.Ok;
		}
	}
}
