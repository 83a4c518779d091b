/*
 * Plays level mode the way a player would: it taps through the front page, then either rolls the
 * ball room by room over their shared edges to the goal or tilts it off the floor. The helpers
 * read the level's room list from a private LevelManager field. They also count the star sprites
 * shown on the end menu and on each level's grid button. The facts cover the stopwatch label, the
 * star thresholds, unlocking the next level, keeping the best time across a restart, the
 * failed-level percentage, and an endless run that follows a level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	LevelManager Levels { get { return scene.Manager.levelManager; } }

	// From the front page into level _level as the player does; returns why the play tap did nothing.
	string StartLevel(int _level)
	{
		Tap("LevelsClicked");
		Assert.Null(scene.Swipe("levels", _level));
		// The tap's error is returned rather than asserted, so a caller can check a locked level's
		// refusal; the wait covers the start of play.
		string _error = scene.Tap("PlayGameModeLevelsClicked");
		scene.Wait(1.2f);
		return _error;
	}

	// The rooms LevelManager laid out for the level, in the order the player passes them.
	List<Transform> Rooms()
	{
		// levelRooms is private, so it is read by reflection; renaming that field breaks every
		// fact that calls Rooms.
		FieldInfo _field = typeof(LevelManager).GetField("levelRooms", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((List<GameObject>)_field.GetValue(Levels)).Select(_room => _room.transform).ToList();
	}

	// Rolls from room to room (over the edge they share) onto the goal trigger; true when the level shows completed.
	bool RollToGoal()
	{
		List<Transform> _rooms = Rooms();
		// Starting at 1 pairs each room with the one before it. The midpoint of the two room
		// centres lies on their shared edge, so the ball crosses into the next room without aiming
		// at any door.
		for (int i = 1; i < _rooms.Count; i++) {
			Transform _from = _rooms[i - 1], _to = _rooms[i];
			RollTo(() => (_from.position + _to.position) / 2, 0.8f);
		}
		Transform _goal = Triggers("Goal").Single().transform;
		// The roll stops as soon as the end menu opens, because reaching the goal ends the run
		// before the ball has to settle within 0.3.
		RollTo(() => _goal.position, 0.3f, 6f, () => Open(UI.menuGameEnd));
		scene.Wait(1.5f);
		return Open(UI.groupGameEndLevelCompleted);
	}

	// Tilts the ball off the floor, then holds the device flat again (the next drop calibrates on it).
	void Fall()
	{
		scene.Tilt(0.6f, 0, -1);
		scene.Wait(3f);
		// Levelling the device again matters because the next drop calibrates on the current tilt;
		// left at 0.6, the next run would treat that tilt as flat.
		scene.Tilt(0, 0, -1);
	}

	string Format(long _milliseconds)
	{
		return scene.Manager.generalManager.LongToMMSSMS(_milliseconds);
	}

	LevelButtonScript LevelButton(int _level)
	{
		// The grid's children are in level order, so level n is child n - 1.
		return UI.goLevelsGrid.transform.GetChild(_level - 1).GetComponent<LevelButtonScript>();
	}

	static int Shown(params GameObject[] _stars)
	{
		return _stars.Count(_star => _star.activeSelf);
	}

	int StarsShown()
	{
		return Shown(UI.gameEndLevelCompletedStarLeft, UI.gameEndLevelCompletedStarCenter, UI.gameEndLevelCompletedStarRight);
	}

	int StarsOnButton(int _level)
	{
		LevelButtonScript _button = LevelButton(_level);
		return Shown(_button.spriteStarLeft, _button.spriteStarCenter, _button.spriteStarRight);
	}

	[Fact]
	public void LevelPlayedAgainstStopwatchToGoalOpensNextLevel()
	{
		Assert.Null(StartLevel(1));
		Assert.Matches(@"^\d\d:\d\d\.\d\d$", UI.labelInGameTime.text);
		string _early = UI.labelInGameTime.text;
		scene.Wait(0.5f);
		// The label is made of fixed-width digits, so an ordinal string compare orders times; for
		// example, 00:00.12 sorts before 00:00.62 half a second later.
		Assert.True(string.CompareOrdinal(UI.labelInGameTime.text, _early) > 0);

		Assert.True(RollToGoal());
		long _time = Game.GetStopWatchTime();
		Assert.Equal("Level completed", UI.labelGameEndTitle.text);
		Assert.Equal(Format(_time), UI.labelGameEndLevelCompletedScore.text);
		Assert.Equal("New best", UI.labelGameEndLevelCompletedBestTitle.text);
		// The stars shown must match LevelManager's rating of the same stopwatch time, and the
		// level's button must show the same count.
		Assert.Equal(Levels.GetPlayerStarsForLevelByTime(1, _time), StarsShown());
		Assert.Equal(StarsShown(), StarsOnButton(1));
		Assert.False(LevelButton(2).GetLocked());
		Assert.True(Open(UI.buttonGameEndNextLevel));

		Tap("PlayNextLevelClicked");
		scene.Wait(1.2f);
		Assert.Equal(2, Levels.currentLevel);
		Assert.False(Open(UI.menuGameEnd));
		// In level 2 the goal trigger is a child of the last room in the layout.
		Assert.Equal(Rooms().Last(), Triggers("Goal").Single().transform.parent);
		Assert.True(RollToGoal());
	}

	[Fact]
	public void LockedLevelDoesNotStart()
	{
		Assert.Equal("button disabled", StartLevel(2));
		Assert.Equal("-", UI.labelLevelsModeHighscore.text);
		// even a tap that reaches the handler loads nothing, and leaves play open for an unlocked level
		UI.PlayGameModeLevelsClicked();
		scene.Wait(1f);
		Assert.True(Open(UI.submenuLevels));
		Assert.Empty(Triggers("Goal"));
		// Swiping back to level 1 shows that the refused attempt left play usable for an unlocked
		// level.
		Assert.Null(scene.Swipe("levels", 1));
		Tap("PlayGameModeLevelsClicked");
		scene.Wait(1.2f);
		Assert.Single(Triggers("Goal"));
		Assert.Equal(1, Levels.currentLevel);
	}

	[Fact]
	public void StarsFollowTheLevelsTimes()
	{
		// Level 1 gives 3 stars up to 3000 ms inclusive, 2 stars from 3001 to 5000 and 1 star
		// above that; level 10 still gives 3 at 10000 and gives 1 at 16001.
		Assert.Equal(3, Levels.GetPlayerStarsForLevelByTime(1, 3000));
		Assert.Equal(2, Levels.GetPlayerStarsForLevelByTime(1, 3001));
		Assert.Equal(2, Levels.GetPlayerStarsForLevelByTime(1, 5000));
		Assert.Equal(1, Levels.GetPlayerStarsForLevelByTime(1, 5001));
		Assert.Equal(3, Levels.GetPlayerStarsForLevelByTime(10, 10000));
		Assert.Equal(1, Levels.GetPlayerStarsForLevelByTime(10, 16001));
	}

	[Fact]
	public void SlowerTryKeepsBestAndStarsAfterRestart()
	{
		StartLevel(1);
		Assert.True(RollToGoal());
		long _best = Game.GetStopWatchTime();
		int _stars = StarsShown();

		Tap("PlayAgainClicked");
		// The longer wait covers the level starting again after the end menu closes.
		scene.Wait(2.5f);
		Assert.True(RollToGoal());
		long _time = Game.GetStopWatchTime();
		// At over 5000 ms this try earns 1 star by level 1's thresholds, and because it is slower
		// the menu shows Best with the earlier time instead of New best.
		Assert.True(_time > 5000 && _time > _best);
		Assert.Equal("Best", UI.labelGameEndLevelCompletedBestTitle.text);
		Assert.Equal(Format(_time), UI.labelGameEndLevelCompletedScore.text);
		Assert.Equal(Format(_best), UI.labelGameEndLevelCompletedBest.text);
		Assert.Equal(1, StarsShown());
		// The button keeps the stars of the faster try, not the single star just shown.
		Assert.Equal(_stars, StarsOnButton(1));

		// Restart reloads the scene on the same save folder, so the best time and stars checked
		// below must come from storage.
		Restart();
		Tap("LevelsClicked");
		Assert.Null(scene.Swipe("levels", 1));
		Assert.Equal(Format(_best), UI.labelLevelsModeHighscore.text);
		Assert.Equal(_stars, StarsOnButton(1));
		Assert.Null(scene.Swipe("levels", 2));
		// Level 2 has no time yet, which is shown as a dash, but its play button is enabled
		// because level 1 was completed.
		Assert.Equal("-", UI.labelLevelsModeHighscore.text);
		Assert.True(UI.uibuttonLevelsPlay.isEnabled);
	}

	[Fact]
	public void FallShowsShareOfRoomsReachedAndPlayAgainStartsOver()
	{
		StartLevel(1);
		Transform _second = Rooms()[1];
		Assert.True(RollTo(() => _second.position, 0.6f));
		Fall();
		Assert.True(Open(UI.groupGameEndLevelFailed));
		Assert.Equal("Level failed", UI.labelGameEndTitle.text);
		// Falling after reaching the second room shows 66%, and after play again, falling in the
		// first room shows 33%, so the share follows the rooms reached.
		Assert.Equal("66%", UI.labelGameEndLevelFailedScore.text);
		Assert.False(Open(UI.buttonGameEndNextLevel));
		Assert.True(LevelButton(2).GetLocked());

		Tap("PlayAgainClicked");
		scene.Wait(1.2f);
		Assert.False(Open(UI.menuGameEnd));
		Assert.Equal(1, Levels.currentLevel);
		Fall();
		Assert.Equal("33%", UI.labelGameEndLevelFailedScore.text);
	}

	[Fact]
	public void EndlessRunAfterALevelIsNoLevel()
	{
		StartLevel(1);
		List<Transform> _rooms = Rooms();
		Fall();
		Tap("GameEndReturnToMainMenuClicked");
		Tap("BackClicked");
		StartEndless(1);
		// the level's rooms went back to their pools (or serve the run with order 0)
		Assert.All(_rooms, _room => Assert.True(!_room.gameObject.activeSelf || _room.GetComponent<RoomScript>().order == 0));
		Assert.Empty(Triggers("Goal"));
		Fall();
		// The end menu shows the endless group, not the level-failed one.
		Assert.True(Open(UI.groupGameEndEndless));
		Assert.False(Open(UI.groupGameEndLevelFailed));
	}
}
