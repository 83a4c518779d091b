/*
 * Calls the achievement, leaderboard and inventory managers directly with the numbers a finished
 * game would hand them, then reads back the log, the unlock menu and ownership. Mode writes the
 * private gameMode field of the achievement and inventory managers by reflection. Sign-in through
 * MenuLogInClicked gates reports and scores. Reported drains the log, so each check sees only the
 * achievements reported since the previous one.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// What a finished game earns: achievements, leaderboard scores and unlocked balls, by mode.
public class ProgressTests : GameTest
{
	InventoryManager Inventory { get { return scene.Manager.inventoryManager; } }

	// The mode as UIManager's mode change hands it to the managers.
	void Mode(int _mode)
	{
		// Both managers have their own gameMode field, so each one must be set.
		foreach (object _manager in new object[] { scene.Manager.achievementManager, Inventory }) {
			_manager.GetType().GetField("gameMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_manager, _mode);
		}
	}

	// The achievements reported (and not refused) since the last call, by number.
	int[] Reported()
	{
		// Multiline lets $ match at each line end, so only lines ending in "at 100%" count;
		// refused lines continue past that text and are left out.
		return Regex.Matches(Log(), @"achievement ACHIEVEMENT_ID_(\d\d) at 100%$", RegexOptions.Multiline).Select(_m => int.Parse(_m.Groups[1].Value)).ToArray();
	}

	[Fact]
	public void AchievementsByGamesPlayedScoreAndStarsAreReportedOnce()
	{
		AchievementsManager _achievements = scene.Manager.achievementManager;
		_achievements.CompleteAchivements(0, 1, 0, 0);
		// Before sign-in the report is refused, and the refusal is logged.
		Assert.Contains("ACHIEVEMENT_ID_01 at 100% refused, not signed in", Log());
		Tap("MenuLogInClicked");
		Log();

		Mode(1);
		// a refused report is tried again; game counts count only when met exactly
		_achievements.CompleteAchivements(9, 1, 0, 0);
		// After sign-in, achievement 1, which was refused earlier, is reported by this call.
		Assert.Equal(new[] { 1 }, Reported());
		_achievements.CompleteAchivements(55, 11, 0, 0);
		// With 11 as the second number, achievements 7 to 10 are reported; with exactly 10,
		// achievement 2 follows, and the ones already reported are not repeated.
		Assert.Equal(new[] { 7, 8, 9, 10 }, Reported());
		_achievements.CompleteAchivements(55, 10, 0, 0);
		Assert.Equal(new[] { 2 }, Reported());

		Mode(2);
		_achievements.CompleteAchivements(100, 1000, 0, 0);
		Assert.Equal(new[] { 5, 13, 14, 15, 16, 17, 18 }, Reported());

		Mode(3);
		_achievements.CompleteAchivements(100, 2, 4, 2);
		// In mode 3 the third and fourth numbers drive achievements 28 to 30 and 46 to 48; raising
		// the third number to 11 reports nothing new.
		Assert.Equal(new[] { 28, 29 }, Reported());
		_achievements.CompleteAchivements(0, 2, 4, 3);
		Assert.Equal(new[] { 30 }, Reported());
		_achievements.CompleteAchivements(0, 2, 10, 3);
		Assert.Equal(new[] { 46, 47, 48 }, Reported());
		_achievements.CompleteAchivements(0, 2, 11, 3);
		Assert.Empty(Reported());
	}

	[Fact]
	public void ScoresGoToTheBoardOfTheirModeOrLevelWhenSignedIn()
	{
		LeaderboardsManager _boards = scene.Manager.leaderboardManager;
		_boards.SendScore(1, 3);
		// While not signed in, no score is logged.
		Assert.DoesNotContain("PlayGames: score", Log());
		Tap("MenuLogInClicked");
		Log();
		_boards.SendScore(1, 3);
		_boards.SendScore(2, 4);
		// With three arguments the last one is the score, and the second picks the board: 1 goes
		// to board 3 and 10 to board 12, while 11 sends nothing.
		_boards.SendScore(3, 1, 5000);
		_boards.SendScore(3, 10, 6000);
		_boards.SendScore(3, 11, 7000);
		string _log = Log();
		Assert.Contains("PlayGames: score 3 on YOUR_LEADERBOARD_ID_1\n", _log);
		Assert.Contains("PlayGames: score 4 on YOUR_LEADERBOARD_ID_2\n", _log);
		Assert.Contains("PlayGames: score 5000 on YOUR_LEADERBOARD_ID_3\n", _log);
		Assert.Contains("PlayGames: score 6000 on YOUR_LEADERBOARD_ID_12\n", _log);
		Assert.DoesNotContain("7000", _log);
	}

	[Fact]
	public void BallsUnlockByScoreInModes1And2AndByStarsInLevelsAnnouncedOnce()
	{
		Mode(2);
		// In mode 2 a score of 49 unlocks item 35, the Eye Ball, and shows it, but does not unlock
		// item 11.
		Inventory.UnlockItems(49, 0, 0);
		Assert.True(Open(UI.menuInventoryItemUnlocked));
		Assert.Equal("Eye Ball", UI.labelInventoryItemUnlockedName.text);
		Assert.True(Inventory.PlayerOwnsInventoryItem(35));
		Assert.False(Inventory.PlayerOwnsInventoryItem(11));
		Tap("UnlockedInventoryItemClicked");
		// the eye ball is owned, the glass marble and golf ball are new
		Inventory.UnlockItems(100, 0, 0);
		Assert.Equal("Glass Marble", UI.labelInventoryItemUnlockedName.text);
		Assert.True(Inventory.PlayerOwnsInventoryItem(17));
		Tap("UnlockedInventoryItemClicked");
		// The same score again finds nothing new: no menu opens and item 6 stays unowned.
		Inventory.UnlockItems(100, 0, 0);
		Assert.False(Open(UI.menuInventoryItemUnlocked));
		Assert.False(Inventory.PlayerOwnsInventoryItem(6));

		Mode(3);
		// In mode 3 these numbers give item 28, shown as Ball 16, but not item 2, which the next
		// call unlocks once the last number is 3.
		Inventory.UnlockItems(100, 2, 2);
		Assert.Equal("Ball 16", UI.labelInventoryItemUnlockedName.text);
		Assert.True(Inventory.PlayerOwnsInventoryItem(28));
		Assert.False(Inventory.PlayerOwnsInventoryItem(2));
		Tap("UnlockedInventoryItemClicked");
		Inventory.UnlockItems(0, 2, 3);
		Assert.Equal("Ball 2", UI.labelInventoryItemUnlockedName.text);
		// Ownership of both balls must be read back from storage after the restart.
		Restart();
		Assert.True(Inventory.PlayerOwnsInventoryItem(2));
		Assert.True(Inventory.PlayerOwnsInventoryItem(35));
	}
}
