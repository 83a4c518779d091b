using UnityEngine;
using Prime31;
using System.Collections.Generic;

/// <summary>
/// Shares scores on Twitter and Facebook. Shows status messages and logs analytics for each
/// outcome, using one flag per ManagerState to block overlapping logins and posts.
/// </summary>
public class SocialMediaManager: MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)ManagerState. It stays null until Awake, so no method here may run before
    /// Awake.
    /// </summary>
    private bool[] managerState = null; // State machine
    private enum ManagerState
    {
        TwitterLoggingIn                = 0,
        TwitterPosting                  = 1,
        FacebookLoggingIn               = 2,
        FacebookPosting                 = 3,
        FacebookReauthorizing           = 4
    }

    /// <summary>
    /// Each network keeps its own text, so a pending login sends what was asked of that network.
    /// </summary>
    private string textToPost = string.Empty; // text to post through social network
    private string tweetToPost = string.Empty; // text to tweet
	private string titleToPost = string.Empty; // title to post through social network

    /**
     * Return true if manager is doing an action or object manager is null
     * @since 1.0
     * @return bool
     */
    public bool IsStateActive()
    {
        // Returns true while any login or post is still pending on either network.
        for (int loop = managerState.Length, i = 0; i < loop; i++)
        {
            if (managerState[i])
            {
                return true;
            }
        }

        return false;
    }

    /**
     * When the object becomes enabled and active
     * @since 2.22
     */
    void OnEnable()
    {
        //Twitter
        TwitterManager.loginSucceededEvent       += OnTwitterLoginSucceeded;
        TwitterManager.loginFailedEvent          += OnTwitterLoginFailed;
        TwitterManager.requestDidFinishEvent     += OnTwitterRequestDidFinishEvent;
        TwitterManager.requestDidFailEvent       += OnTwitterRequestDidFailEvent;
        TwitterManager.tweetSheetCompletedEvent  += OnTwitterTweetSheetCompletedEvent;
        //Facebook
        FacebookManager.sessionOpenedEvent      += OnFacebookSessionOpenedEvent;
        FacebookManager.loginFailedEvent        += OnFacebookLoginFailedEvent;
        FacebookManager.shareDialogSucceededEvent += OnFacebookDialogCompletedWithUrlEvent;
        FacebookManager.shareDialogFailedEvent  += OnFacebookDialogFailedEvent;
    }

    /**
     * When the object becomes disabled
     * @since 2.22
     */
    void OnDisable()
    {
        //Twitter
        TwitterManager.loginSucceededEvent       -= OnTwitterLoginSucceeded;
        TwitterManager.loginFailedEvent          -= OnTwitterLoginFailed;
        TwitterManager.requestDidFinishEvent     -= OnTwitterRequestDidFinishEvent;
        TwitterManager.requestDidFailEvent       -= OnTwitterRequestDidFailEvent;
        TwitterManager.tweetSheetCompletedEvent  -= OnTwitterTweetSheetCompletedEvent;
        //Facebook
        FacebookManager.sessionOpenedEvent      -= OnFacebookSessionOpenedEvent;
        FacebookManager.loginFailedEvent        -= OnFacebookLoginFailedEvent;
        FacebookManager.shareDialogSucceededEvent -= OnFacebookDialogCompletedWithUrlEvent;
        FacebookManager.shareDialogFailedEvent  -= OnFacebookDialogFailedEvent;
    }

    /**
     * Twitter Login Succeeded event
     * @since 1.0
     * @return void
     */
    private void OnTwitterLoginSucceeded(string _username)
    {
        // A post that was waiting for login goes out now, using the stored text.
        managerState[(int)ManagerState.TwitterLoggingIn] = false; // logging in complete
        if(managerState[(int)ManagerState.TwitterPosting])
        {
            Tweet(tweetToPost);
        }
    }

    /**
     * Twitter Login Failed event
     * @since 1.0
     * @return void
     */
    private void OnTwitterLoginFailed(string _error)
    {
        Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetFailed"));
        Manager.instance.uiManager.HideMessage(3f);

        // A failed login also cancels the post that was waiting for it. Otherwise TwitterPosting
        // would stay set and block every later post.
        managerState[(int)ManagerState.TwitterLoggingIn] = managerState[(int)ManagerState.TwitterPosting] = false; //tweeting complete

        Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Failed");
    }

    /**
     * Twitter Request Finish event
     * @since 1.0
     * @return void
     */
    private void OnTwitterRequestDidFinishEvent(object _result)
    {
        Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetOk"));
        Manager.instance.uiManager.HideMessage(3f);
        managerState[(int)ManagerState.TwitterPosting] = false; //tweeting complete
        Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Sent");
    }

    /**
     * Twitter Request Failed event
     * @since 1.0
     * @return void
     */
    private void OnTwitterRequestDidFailEvent(string _error)
    {
        Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetFailed"));
        Manager.instance.uiManager.HideMessage(3f);

        managerState[(int)ManagerState.TwitterPosting] = false; //tweeting complete

        Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Failed");
    }

    /**
     * Twitter Tweet Sheet Complete event
     * @since 1.0
     * @return void
     */
    private void OnTwitterTweetSheetCompletedEvent(bool _didSucceed)
    {
        // The tweet sheet path reports success and failure through a single event, so both
        // branches clear the posting flag.
        if(_didSucceed)
        {
            Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Sent");
            Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetOk"));
        }
        else
        {
            Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score_Failed");
            Manager.instance.uiManager.ShowMessage(Localization.Get("SendingTwitterTweetFailed"));
        }

        Manager.instance.uiManager.HideMessage(3f);
        managerState[(int)ManagerState.TwitterPosting] = false; //tweeting complete
    }

    /**
     * Facebook Session Opened Event event
     * @since 1.0
     * @return void
     */
    private void OnFacebookSessionOpenedEvent()
    {
        // Sharing happens before the login flag is cleared. The posting flag stays set until a
        // share dialog event arrives.
        if(managerState[(int)ManagerState.FacebookPosting])
        {
            Share(titleToPost, textToPost);
        }

        managerState[(int)ManagerState.FacebookLoggingIn] = false; // logging in complete
    }

    /**
     * Facebook Login Failed event
     * @since 1.0
     * @return void
     */
    private void OnFacebookLoginFailedEvent(P31Error _error)
    {
        Manager.instance.uiManager.ShowMessage(Localization.Get("SendingFacebookPostFailed"));
        Manager.instance.uiManager.HideMessage(3f);

        // Clears both flags so that a new share attempt can start a fresh login.
        managerState[(int)ManagerState.FacebookLoggingIn] = managerState[(int)ManagerState.FacebookPosting] = false; //posting complete

        Manager.instance.analyticsManager.LogEvent("Facebook_Share_Score_Failed");
    }

    /**
     * Facebook Dialog Complete With Url event
     * @since 1.0
     * @return void
     */
    private void OnFacebookDialogCompletedWithUrlEvent(string _url)
    {
        Manager.instance.uiManager.ShowMessage(Localization.Get("SendingFacebookPostOk"));
        Manager.instance.uiManager.HideMessage(3f);

        managerState[(int)ManagerState.FacebookPosting] = false; //posting complete

        Manager.instance.analyticsManager.LogEvent("Facebook_Share_Score_Sent");
    }

    /**
     * Facebook Dialog Failed event
     * @since 1.0
     * @return void
     */
    private void OnFacebookDialogFailedEvent(P31Error _error)
    {
        Manager.instance.uiManager.ShowMessage(Localization.Get("SendingFacebookPostFailed"));
        Manager.instance.uiManager.HideMessage(3f);

        managerState[(int)ManagerState.FacebookPosting] = false; //posting complete

        Manager.instance.analyticsManager.LogEvent("Facebook_Share_Score_Failed");
    }

    /**
     * Called when the script instance is being loaded
     * @since 1.0.2
     * @return void
     */
    void Awake()
    {
        //managerState
        int managerStatesCount = System.Enum.GetNames(typeof(ManagerState)).Length;
        // The size comes from the enum, so a new ManagerState value automatically gets a slot.
        managerState = new bool[managerStatesCount];
        for (int loop = 0; loop < managerState.Length; loop++)
        {
            managerState[loop] = false;
        }
    }

    /**
     * Use this for initialization
     * @since 1.0
     * @return void
     */
    void Start()
    {
        //Twitter
        TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "tkfiedmnaurienjflaoeqiangrk");
        //Facebook
        FacebookAndroid.init(false);
    }

    /**
     * Login to Twitter
     * @since 1.0.1
     * @return void
     */
    public void LoginToTwitter()
    {
        // Skips login when already logged in or when a login is in progress, to avoid opening a
        // second dialog.
        if(!TwitterAndroid.isLoggedIn() && !managerState[(int)ManagerState.TwitterLoggingIn])     // twitter login started states
        {
            managerState[(int)ManagerState.TwitterLoggingIn] = true;    // started state
            TwitterAndroid.showLoginDialog(false);
        }
    }

    /**
     * Post to Twitter
     * @since 2.35
     * @return void
     */
    public void PostToTwitter(string _text)
    {
        // Requests made while a tweet is pending are dropped, not queued.
        if(!managerState[(int)ManagerState.TwitterPosting])    //twitter posting states
        {
            managerState[(int)ManagerState.TwitterPosting] = true;  // sending state
            Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToTwitter"));
            tweetToPost = _text; // twitter text to post

            // When not logged in, the tweet is sent later from OnTwitterLoginSucceeded.
            if(!TwitterAndroid.isLoggedIn())
            {
                LoginToTwitter();
            }
            else
            {
                Tweet(_text);
            }
        }
    }

    /**
     * Tweet our message
     * @since 1.0
     * @param string _text
     * @return void
     */
    private void Tweet(string _text)
    {
        // do a status update WITH an image
        string _screenShootPath = string.Empty;

        // The screenshot is attached only when the UI reports one. Otherwise a text-only status is
        // sent.
        if(Manager.instance.uiManager.HasScreenshot())
        {
            _screenShootPath = Manager.instance.uiManager.GetScreenshotPath();
        }

        if(_screenShootPath != string.Empty)
        {
            var imageData = System.IO.File.ReadAllBytes (_screenShootPath);
            TwitterAndroid.postStatusUpdate(_text, imageData);
        }
        else
        {
            // this is an image less status update
            TwitterAndroid.postStatusUpdate(_text);
        }
    }

    /**
     * Post to Facebook
     * @since 2.35
     * @return void
     */
    public void PostToFacebook(string _title, string _message)
    {
        if(!managerState[(int)ManagerState.FacebookPosting])    //facebook posting states
        {
            managerState[(int)ManagerState.FacebookPosting] = true;  // sending state
            Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToFacebook"));
            titleToPost = _title;
            textToPost = _message; // facebook text to post

            // Without a valid session, login runs first and OnFacebookSessionOpenedEvent shares
            // the stored title and text.
            if(!FacebookAndroid.isSessionValid())
            {
                // If a login is already running, this post waits for that same session event.
                if(!managerState[(int)ManagerState.FacebookLoggingIn])     // facebook login started states
                {
                    managerState[(int)ManagerState.FacebookLoggingIn] = true;    // started state
                    string[] readPermissions = new string[] {"email"};
                    FacebookAndroid.loginWithReadPermissions(readPermissions);
                }
            }
            else
            {
                Share(titleToPost, textToPost);
            }
        }
    }

    /**
     * Share on facebook
     * @since 1.0
     * @param string _title
     * @param string _message
     * @return void
     */
    private void Share(string _title, string _message)
    {
        string _url = string.Empty;
        _url = "http://www.game-site.example?f=2";

        // Key names are the ones the Facebook share dialog reads. The title and message fill the
        // title and description.
        var parameters = new Dictionary<string, object>
        {
            { "title", _title },
            { "description", _message },
            { "imageURL", "http://www.game-site.example/share/facebook-score.png" },
            { "contentURL", _url }
        };
        
        FacebookAndroid.showFacebookShareDialog(parameters);
    }
}
