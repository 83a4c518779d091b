// Stand-in for Prime31's TwitterAndroid: log-in succeeds and every post is logged and reported sent, on the next frame.
using UnityEngine;

namespace Prime31
{
	public static class TwitterAndroid
	{
		static bool loggedIn;

		public static void init(string _consumerKey, string _consumerSecret, string _callbackUrl)
		{
			Debug.Log("Twitter: init");
		}

		public static bool isLoggedIn()
		{
			return loggedIn;
		}

		/// <summary>
		/// Always succeeds next frame without a dialog, unlike the real plug-in, where login can
		/// fail.
		/// </summary>
		public static void showLoginDialog(bool _useExternalBrowser)
		{
			Debug.Log("Twitter: login dialog");
			P31NextFrame.Run(() => { loggedIn = true; TwitterManager.LoginSucceeded("player"); });
		}

		public static void postStatusUpdate(string _status)
		{
			Debug.Log("Twitter: post \"" + _status + "\"");
			P31NextFrame.Run(() => TwitterManager.RequestDidFinish(_status));
		}

		public static void postStatusUpdate(string _status, byte[] _image)
		{
			Debug.Log("Twitter: post \"" + _status + "\" with image (" + _image.Length + " bytes)");
			P31NextFrame.Run(() => TwitterManager.RequestDidFinish(_status));
		}
	}
}
