/*
 * Plays endless mode through the GameTest harness and checks what the player sees and what the
 * stub plug-ins log. Each test taps menu handlers by name, tilts and waits the scene, then asserts
 * on open menus, UI labels, Time.timeScale, the game state and the text from Log(), where the
 * PlayGames and Audio stubs write scores, achievements and sounds. GameManager's private
 * playerScore and backgroundItems are reached by reflection, so a run can jump to a score without
 * playing up to it. RunTo builds on SetScore, PassDoor and Fall, and WallAhead walks doors until a
 * room has a wall.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EndlessModeTests : GameTest
{
	/// <summary>
	/// Flags for GameManager's private instance fields, used by SetScore and the background-items
	/// test.
	/// </summary>
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	void SetScore(int _score)
	{
		// The next scored door counts on from this value: SetScore(4) and one door give 5, as
		// RunTo(5) expects.
		typeof(GameManager).GetField("playerScore", Private).SetValue(Game, _score);
	}

	// Stands still until the room drops away under the ball and the continue offer or the results open.
	void Fall()
	{
		scene.Tilt(0, 0, -1);
		// Gives up after 100 waits of 0.1 s, about 10 s of scene time, rather than looping
		// forever; callers then assert which menu opened.
		for (int i = 0; i < 100 && !Open(UI.menuGameEnd) && !Open(UI.menuContinueGame); i++) {
			scene.Wait(0.1f);
		}
	}

	// The score set just below _score, a door passed (one room entered, two when the door before was met on
	// landing), then a fall; returns the score.
	int RunTo(int _score)
	{
		// RunTo(25) sets 24 and expects 25 after the door, or 26 when two rooms are entered.
		SetScore(_score - 1);
		Assert.True(PassDoor());
		int _reached = Game.GetPlayerScore();
		Assert.InRange(_reached, _score, _score + 1);
		Fall();
		// The score read before the fall is what later checks compare with the results labels.
		return _reached;
	}

	// A new run stands on a first room at the origin with score 0 (or the kept score), the old rooms gone: one
	// door open, in the first room or (met on landing) in the room beside it.
	void AssertFreshStart(int _score)
	{
		Assert.Equal(GameManager.GameState.Playing, Game.gameState);
		Assert.Equal(_score, Game.GetPlayerScore());
		Assert.Equal(_score.ToString(), UI.labelInGameTime.text);
		Assert.True((BallPosition - new Vector3(0, 1.4f, 0)).magnitude < 0.1f);
		// Assert.Single also fails if a door trigger from the old rooms is still there.
		Assert.True(Assert.Single(Triggers("DoorTrigger")).transform.parent.position.magnitude < 5.1f);
	}

	[Fact]
	public void BestKeptUnlessBeatenScoreSentWhenSignedInAndPlayAgainStartsClean()
	{
		Tap("MenuLogInClicked");
		StartEndless(1);
		Assert.True(PassDoor());
		Assert.True(PassDoor());
		// the door of the room the ball is in: the room it opens is left out when the run ends
		GameObject _door = Triggers("DoorTrigger")[0];
		RollTo(() => _door.transform.position, 0.1f, 4f, () => !_door.activeInHierarchy);
		// The log so far is read and dropped; only the Log() after the fall is checked.
		Log();
		Fall();
		int _score = Game.GetPlayerScore();
		Assert.InRange(_score, 1, 4);
		// The score is at most 4 here, below the 5 that the continue offer needs in RunTo(5).
		Assert.False(Open(UI.menuContinueGame));
		Assert.True(Open(UI.menuGameEnd));
		Assert.Equal("New best", UI.labelGameEndEndlessBestTitle.text);
		Assert.Equal(_score.ToString(), UI.labelGameEndEndlessBest.text);
		string _log = Log();
		Assert.Contains("PlayGames: score " + _score + " on YOUR_LEADERBOARD_ID_1", _log);
		Assert.Contains("PlayGames: achievement ACHIEVEMENT_ID_01 at 100%", _log);

		Tap("PlayAgainClicked");
		scene.Wait(1.5f);
		AssertFreshStart(0);
		Fall();
		// The second run scores 0, so the title drops from "New best" to "Best" while the best
		// label keeps the first score.
		Assert.Equal("Best", UI.labelGameEndEndlessBestTitle.text);
		Assert.Equal("Endless Hard", UI.labelGameEndTitle.text);
		Assert.Equal("0", UI.labelGameEndEndlessScore.text);
		Assert.Equal(_score.ToString(), UI.labelGameEndEndlessBest.text);
		// A score of 0 is still reported; the PlayGames stub keeps only the higher one.
		Assert.Contains("PlayGames: score 0 on YOUR_LEADERBOARD_ID_1", Log());

		Tap("GameEndReturnToMainMenuClicked");
		Assert.True(Open(UI.menuMain));
		Assert.Equal(_score.ToString(), UI.labelEndlessModeHighscore.text);
		// After a restart the mode 1 best must come back from storage, while mode 2, never played,
		// stays 0.
		Restart();
		Assert.Equal(_score, Game.GetPlayerBest(1));
		Assert.Equal(0, Game.GetPlayerBest(2));
	}

	[Fact]
	public void BallsUnlockAt25And50And100WithTheUnlockedDialog()
	{
		StartEndless(1);
		foreach (var (_score, _name, _id) in new[] { (25, "Basketball", 6), (50, "Beach Ball", 32), (100, "Billiard", 19) }) {
			Assert.False(Manager.instance.inventoryManager.PlayerOwnsInventoryItem(_id));
			RunTo(_score);
			// From 25 up the continue offer opens first; declining it is what leads to the unlock
			// dialog.
			Tap("HideMenuContinueGame");
			Assert.True(Open(UI.menuInventoryItemUnlocked));
			Assert.Equal(_name, UI.labelInventoryItemUnlockedName.text);
			Assert.True(Manager.instance.inventoryManager.PlayerOwnsInventoryItem(_id));
			Tap("UnlockedInventoryItemClicked");
			Assert.False(Open(UI.menuInventoryItemUnlocked));
			// The next RunTo sets the score again, so the new run's 0 doesn't matter.
			Tap("PlayAgainClicked");
			scene.Wait(1.5f);
		}
	}

	// Through the rooms to the first one with a wall (layer 13), which it returns.
	Transform WallAhead()
	{
		Transform _wall = null;
		// At most 10 doors; the assert below fails if none of those rooms has a wall.
		for (int i = 0; i < 10 && _wall == null; i++) {
			Assert.True(PassDoor(), "door " + i);
			_wall = Triggers("DoorTrigger")[0].transform.parent.Cast<Transform>().FirstOrDefault(_t => _t.gameObject.layer == 13);
		}
		Assert.NotNull(_wall);
		return _wall;
	}

	// Through the same rooms in both modes (same seed) to the first room with a wall, which the ball then touches.
	[Fact]
	public void TouchingAWallEndsTheRunOnlyInMode2()
	{
		foreach (int _mode in new[] { 1, 2 }) {
			// The seed is set before Restart so both modes build the same rooms and WallAhead
			// stops at the same one.
			Random.InitState(3);
			Restart();
			if (_mode == 2) {
				Tap("MenuLogInClicked");
			}
			StartEndless(_mode);
			Transform _wall = WallAhead();
			// under 5, so no continue offer
			SetScore(1);
			string _log = Log();
			// The predicate appends each poll's Log() text to _log, so the lines seen while
			// rolling stay available after the wait.
			Assert.True(RollTo(() => _wall.position, 0.1f, 2f, () => (_log += Log()).Contains("play HitObject")));
			scene.Wait(1.5f);
			_log += Log();
			Assert.Equal(_mode == 2, _log.Contains("play PlayerExplode"));
			Assert.Equal(_mode == 2, Open(UI.menuGameEnd));
			if (_mode == 1) {
				// In mode 1 the hit only plays HitObject and the run goes on.
				Assert.Equal(GameManager.GameState.Playing, Game.gameState);
			} else {
				string _score = Game.GetPlayerScore().ToString();
				Assert.Equal(_score, UI.labelGameEndEndlessScore.text);
				Assert.Equal(_score, Game.GetPlayerBest(2).ToString());
				Assert.Contains("PlayGames: score " + _score + " on ", _log);
				Tap("GameEndReturnToMainMenuClicked");
				Assert.Equal(_score, UI.labelEndlessModeHighscore.text);
			}
		}
	}

	[Fact]
	public void InstructionsPauseTheGameUntilOkOncePerMode()
	{
		Tap("EndlessClicked");
		Assert.Null(scene.Swipe("endless", 1));
		Tap("PlayGameModeEndlessClicked");
		scene.Wait(1f);
		Assert.True(Open(UI.menuInstructions));
		Assert.StartsWith("Tilt your device", UI.labelInstructionsText.text);
		// While the instructions are open time is stopped, so the tilt below must not move the
		// ball.
		Assert.Equal(0f, Time.timeScale);
		Vector3 _ball = BallPosition;
		scene.Tilt(0.5f, 0, -1);
		scene.Wait(1f);
		Assert.Equal(_ball, BallPosition);
		Tap("InstructionsOkClicked");
		Assert.False(Open(UI.menuInstructions));
		Assert.Equal(1f, Time.timeScale);
		scene.Wait(0.5f);
		// The same tilt now moves the ball more than 0.2 along x within 0.5 s.
		Assert.True(BallPosition.x > _ball.x + 0.2f);
		Fall();
		Tap("PlayAgainClicked");
		scene.Wait(1.5f);
		// The second run of the same mode gets no instructions.
		Assert.False(Open(UI.menuInstructions));
		Assert.Equal(GameManager.GameState.Playing, Game.gameState);

		Restart();
		Tap("EndlessClicked");
		// Mode 2 shows its own text even though mode 1's were already seen, and still after a
		// restart.
		Assert.Null(scene.Swipe("endless", 2));
		Tap("PlayGameModeEndlessClicked");
		scene.Wait(1f);
		Assert.True(Open(UI.menuInstructions));
		Assert.StartsWith("Like Endless Hard", UI.labelInstructionsText.text);
		Tap("InstructionsOkClicked");
		Fall();
		Tap("GameEndReturnToMainMenuClicked");
		// Back to mode 1, whose instructions were seen before the restart, so none open.
		Assert.Null(scene.Swipe("endless", 1));
		Tap("PlayGameModeEndlessClicked");
		scene.Wait(1f);
		Assert.False(Open(UI.menuInstructions));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ContinueByVideoKeepsTheScoreOnANewFirstRoomOncePerRun()
	{
		StartEndless(1);
		int _score = RunTo(5);
		Assert.True(Open(UI.menuContinueGame));
		Assert.False(Open(UI.menuGameEnd));
		Assert.Equal(0f, Time.timeScale);
		// The countdown runs although Time.timeScale is 0: 9 when the offer opens, 7 after 2.2 s.
		Assert.Equal("9", UI.uilabelMenuContinueCountdown.text);
		scene.Wait(2.2f);
		Assert.Equal("7", UI.uilabelMenuContinueCountdown.text);
		Tap("ContinueGameWatchVideoClicked");
		// The ads stub finishes after 1 s of unscaled time; the rest lets the new run start.
		scene.Wait(4.5f);
		Assert.False(Open(UI.menuContinueGame));
		Assert.False(Open(UI.menuGameEnd));
		AssertFreshStart(_score);
		Fall();
		// A second fall in the same run gets no offer.
		Assert.False(Open(UI.menuContinueGame));
		Assert.True(Open(UI.menuGameEnd));
		Assert.Equal(_score.ToString(), UI.labelGameEndEndlessScore.text);
	}

	// A wall hit in mode 2 stops the rolling sound, so after watching the video only the new one plays.
	[Fact]
	public void AfterAWallHitAndAContinueOneRollingSoundPlays()
	{
		// Marks mode 2's instructions as seen, so the run starts without that dialog.
		scene.Manager.storageManager.SaveBool("instructions2", true);
		Restart();
		StartEndless(2);
		Transform _wall = WallAhead();
		// 5 is enough for the continue offer after the wall hit.
		SetScore(5);
		string _log = Log();
		Assert.True(RollTo(() => _wall.position, 0.1f, 2f, () => (_log += Log()).Contains("play HitObject")));
		scene.Wait(1.5f);
		Assert.True(Open(UI.menuContinueGame));
		Tap("ContinueGameWatchVideoClicked");
		scene.Wait(4.5f);
		_log += Log();
		// One BallRoll from the first run, one after the continue, and the first one stopped once.
		Assert.Equal(2, Regex.Matches(_log, "play BallRoll").Count);
		Assert.Single(Regex.Matches(_log, "stop BallRoll"));
	}

	[Fact]
	public void DecliningOrTheCountdownEndingShowsTheResults()
	{
		StartEndless(1);
		int _score = RunTo(5);
		Tap("HideMenuContinueGame");
		Assert.False(Open(UI.menuContinueGame));
		Assert.True(Open(UI.menuGameEnd));
		// Declining restarts time, which the offer had set to 0.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(_score.ToString(), UI.labelGameEndEndlessScore.text);

		Tap("PlayAgainClicked");
		scene.Wait(1.5f);
		_score = RunTo(5);
		Assert.True(Open(UI.menuContinueGame));
		// The countdown starts at 9, so the offer is still open at 9.5 s and gone by 10.5 s.
		scene.Wait(9.5f);
		Assert.True(Open(UI.menuContinueGame));
		scene.Wait(1f);
		Assert.False(Open(UI.menuContinueGame));
		Assert.True(Open(UI.menuGameEnd));
		Assert.Equal(_score.ToString(), UI.labelGameEndEndlessScore.text);
	}

	[Fact]
	public void BackgroundItemsRiseAndBobOnlyWithTheSettingOn()
	{
		StartEndless(1);
		Fall();
		Tap("PlayAgainClicked");
		scene.Wait(1.5f);
		List<GameObject> _items = (List<GameObject>)typeof(GameManager).GetField("backgroundItems", Private).GetValue(Game);
		// Each active background item has exactly one active child; Single fails otherwise.
		Transform[] _shown = _items.Where(_i => _i.activeInHierarchy).Select(_i => _i.transform.Cast<Transform>().Single(_c => _c.gameObject.activeSelf)).ToArray();
		Assert.Equal(82, _shown.Length);
		Assert.All(_shown, _c => Assert.True(LeanTween.isTweening(_c.gameObject)));
		float[] _heights = _shown.Select(_c => _c.position.y).ToArray();
		scene.Wait(0.5f);
		Assert.All(_shown, _c => Assert.InRange(_c.position.y, -40f, Game.getDeactivateLimit()));
		// More than 60 of the 82 must have moved within 0.5 s.
		Assert.True(_shown.Select(_c => _c.position.y).Zip(_heights, (_now, _then) => _now != _then).Count(_b => _b) > 60);
		Assert.Contains(_shown, _c => _c.position.x < -10);
		Assert.Contains(_shown, _c => _c.position.x > 10);

		Fall();
		Tap("GameEndReturnToMainMenuClicked");
		Tap("SettingsClicked");
		scene.Wait(0.5f);
		Assert.Null(scene.Set("buttonBackground", "false"));
		Tap("BackClicked");
		scene.Wait(0.5f);
		Tap("PlayGameModeEndlessClicked");
		scene.Wait(1.5f);
		// With the setting off no background container is created at all.
		Assert.Null(Object.FindObjectOfType<BackgroundItemContainerScript>());
	}
}
