/*
 * Plays endless mode 1 through three doors and checks that the running label shows the score. Then
 * it tilts the ball off the floor and checks the end menu's score and the saved best for mode 1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests : GameTest
{
	[Fact]
	public void RunPassesRoomsCountsScoreAndEndsByFalling()
	{
		StartEndless(1);
		Assert.True(PassDoor());
		Assert.True(PassDoor());
		Assert.True(PassDoor());
		int _score = Game.GetPlayerScore();
		Assert.True(_score >= 3);
		Assert.Equal(_score.ToString(), UI.labelInGameTime.text);
		scene.Tilt(0.6f, 0, -1);
		scene.Wait(3f);
		Assert.True(Open(UI.menuGameEnd));
		Assert.Equal(_score.ToString(), UI.labelGameEndEndlessScore.text);
		Assert.Equal(_score, Game.GetPlayerBest(1));
	}
}
