// Stand-in for Prime31's FacebookAndroid: log-in opens a session and every share is logged and reported sent, on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class FacebookAndroid
	{
		static bool session;
		static int shares;

		public static void init(bool _printDebug)
		{
			Debug.Log("Facebook: init");
		}

		public static bool isSessionValid()
		{
			return session;
		}

		public static void loginWithReadPermissions(string[] _permissions)
		{
			Debug.Log("Facebook: login (" + string.Join(", ", _permissions) + ")");
			P31NextFrame.Run(() => { session = true; FacebookManager.SessionOpened(); });
		}

		public static void showFacebookShareDialog(Dictionary<string, object> _parameters)
		{
			var text = new List<string>();
			foreach (var pair in _parameters)
			{
				text.Add(pair.Key + "=\"" + pair.Value + "\"");
			}
			Debug.Log("Facebook: share " + string.Join(", ", text));
			string postId = "post-" + ++shares;
			P31NextFrame.Run(() => FacebookManager.ShareDialogSucceeded(postId));
		}
	}
}
