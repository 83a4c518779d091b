// Stand-in for Prime31's FacebookManager: the Facebook events; FacebookAndroid raises them.
using System;

namespace Prime31
{
	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		/// <summary>
		/// No failure event is ever raised in this stub.
		/// </summary>
		public static event Action<P31Error> loginFailedEvent;
		public static event Action<string> shareDialogSucceededEvent;
		public static event Action<P31Error> shareDialogFailedEvent;

		internal static void SessionOpened() { sessionOpenedEvent?.Invoke(); }
		internal static void ShareDialogSucceeded(string _postId) { shareDialogSucceededEvent?.Invoke(_postId); }
	}
}
