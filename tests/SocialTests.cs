/*
 * Checks score sharing, Play Games sign-in and sound playback through taps and the log. SignOut,
 * Message and SeenInstructions put the game into a known state first, since sign-in carries over
 * between tests and instructions show on a first run.
 */
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	// The sign-in stand-in keeps its state across tests.
	void SignOut()
	{
		// The log-in button toggles, so one tap while signed in signs out.
		if (Social.localUser.authenticated) {
			Tap("MenuLogInClicked");
		}
		Assert.False(Social.localUser.authenticated);
	}

	// A message shows that text, then closes after 3 s.
	void Message(string _text)
	{
		// A short wait lets the message open before its text is read.
		scene.Wait(0.1f);
		Assert.True(Open(UI.panelMessage));
		Assert.Equal(_text, UI.labelMessage.text);
		scene.Wait(3f);
		Assert.False(Open(UI.panelMessage));
	}

	// A later run: no instructions.
	void SeenInstructions()
	{
		scene.Manager.storageManager.SaveBool("instructions1", true);
		Restart();
	}

	[Fact]
	public void ResultIsSharedOnTwitterAndFacebook()
	{
		StartEndless(1);
		Assert.True(PassDoor());
		scene.Tilt(0.6f, 0, -1);
		scene.Wait(3f);
		Assert.True(Open(UI.menuGameEnd));
		// Built from the shown score, so both shared texts can be matched against it.
		string _score = "I passed " + UI.labelGameEndEndlessScore.text + " rooms in Endless Hard";
		Assert.NotEqual("0", UI.labelGameEndEndlessScore.text);
		Log();
		Tap("TwitterShareClicked");
		Message("Tweet sent!");
		// Regular expression: the tweet may have text before the score and must end with a period
		// after it.
		Assert.Matches("Twitter: post \".*" + _score + "\\.", Log());
		Tap("FacebookShareClicked");
		Message("Post shared!");
		Assert.Contains("Facebook: share title=\"" + _score + "!", Log());
	}

	[Fact]
	public void SignInAndOutAndTheScreensNeedingIt()
	{
		SignOut();
		Assert.Equal("Log in", UI.labelLogIn.text);
		Log();
		Tap("MenuLogInClicked");
		Assert.Contains("PlayGames: signed in", Log());
		Assert.Equal("Log out", UI.labelLogIn.text);
		Tap("LeaderboardsClicked");
		Assert.Contains("PlayGames: leaderboard YOUR_LEADERBOARD_ID_1: ", Log());
		Tap("AchievementsClicked");
		Assert.Contains("PlayGames: achievements: ", Log());
		Tap("MenuLogInClicked");
		Assert.Contains("PlayGames: signed out", Log());
		Assert.Equal("Log in", UI.labelLogIn.text);
		// signed out, each screen signs in instead
		foreach (string _screen in new[] { "LeaderboardsClicked", "AchievementsClicked" }) {
			Tap(_screen);
			string _log = Log();
			Assert.Contains("PlayGames: signed in", _log);
			Assert.DoesNotContain("PlayGames: leaderboard", _log);
			Assert.DoesNotContain("PlayGames: achievements", _log);
			Assert.Equal("Log out", UI.labelLogIn.text);
			SignOut();
		}
	}

	[Fact]
	public void ButtonsAndGameEventsPlayTheirSounds()
	{
		SeenInstructions();
		Log();
		StartEndless(1);
		string _log = Log();
		Assert.Contains("Audio: play ButtonClick", _log);
		Assert.Contains("Audio: play RoomTweenIn", _log);
		Assert.Contains("Audio: play BallRoll", _log);
		Assert.True(PassDoor());
		Assert.Contains("Audio: play DoorTrigger", Log());
	}

	[Fact]
	public void SoundOffSilencesTheRunAndOnPlaysAgain()
	{
		SeenInstructions();
		Tap("SettingsClicked");
		scene.Wait(1f);
		// Set returns null when the toggle was changed.
		Assert.Null(scene.Set("buttonSound", "false"));
		Tap("BackClicked");
		scene.Wait(1f);
		Log();
		StartEndless(1);
		Assert.True(PassDoor());
		// No sound is logged anywhere in the run, from the start tap to the door.
		Assert.DoesNotContain("Audio: play", Log());
		Restart();
		Tap("SettingsClicked");
		scene.Wait(1f);
		Assert.Null(scene.Set("buttonSound", "true"));
		Log();
		Tap("BackClicked");
		// Turned back on, the back tap's own sound is logged at once.
		Assert.Contains("Audio: play ButtonBack", Log());
	}
}
