// Stand-in for Prime31's TwitterManager: the Twitter events; TwitterAndroid raises them.
using System;

namespace Prime31
{
	public static class TwitterManager
	{
		public static event Action<string> loginSucceededEvent;
		/// <summary>
		/// Never raised here; only login success and finished requests are.
		/// </summary>
		public static event Action<string> loginFailedEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;
		public static event Action<bool> tweetSheetCompletedEvent;

		internal static void LoginSucceeded(string _username) { loginSucceededEvent?.Invoke(_username); }
		internal static void RequestDidFinish(object _result) { requestDidFinishEvent?.Invoke(_result); }
	}
}
