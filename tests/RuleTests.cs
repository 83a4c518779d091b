using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	[Fact]
	public void PoolKeepsAReturnedObjectOnce()
	{
		PoolManager _pool = scene.Manager.poolManager;
		GameObject _room = _pool.getRoom1();
		_pool.returnRoom1(_room);
		_pool.returnRoom1(_room);
		Assert.False(_room.activeSelf);
		GameObject _first = _pool.getRoom1();
		GameObject _second = _pool.getRoom1();
		GameObject _third = _pool.getRoom1();
		Assert.True(_first.activeSelf && _second.activeSelf && _third.activeSelf);
		Assert.True(_first != _second && _second != _third && _first != _third);
	}

	// With more ball prefabs than active balls, each active ball still finds its own prefab, wherever it stands.
	[Fact]
	public void EachActiveBallFindsItsPrefabAmongMorePrefabs()
	{
		PoolManager _pool = scene.Manager.poolManager;
		GameObject _spare = new GameObject("SpareBall");
		_spare.AddComponent<InventoryItemScript>().id = 99;
		_pool.prefabInventoryItems = new[] { _spare }.Concat(_pool.prefabInventoryItems).ToArray();
		typeof(PoolManager).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_pool, null);
		int _last = scene.Manager.inventoryManager.GetInventoryItemOrder().Last();
		Assert.Equal(_last, _pool.getInventoryItem(_last).GetComponent<InventoryItemScript>().id);
	}

	// Every text the game asks for by a written key, and every ball's title and description, has a row in the file.
	[Fact]
	public void EveryTextIsInTheLocalizationFile()
	{
		string _rows = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Localization.csv"));
		string _src = Path.Combine(System.AppContext.BaseDirectory, "..", "..", "..", "..", "src");
		foreach (string _file in Directory.GetFiles(_src, "*.cs")) {
			foreach (Match _key in Regex.Matches(File.ReadAllText(_file), "Localization.Get ?\\(\"([^\"]+)\"\\)")) {
				Assert.Matches("(?m)^" + Regex.Escape(_key.Groups[1].Value) + ",", _rows);
			}
		}
		foreach (int _id in scene.Manager.inventoryManager.GetInventoryItemOrder()) {
			string _name = _id == scene.Manager.inventoryManager.GetInventoryItemNoAdsId() ? "RemoveAds" : "Ball" + _id;
			Assert.Matches("(?m)^" + _name + "Title,", _rows);
			Assert.Matches("(?m)^" + _name + "Description,", _rows);
		}
	}

	RoomScript Room(int _type, Vector3 _position)
	{
		RoomScript _room = scene.Manager.poolManager.getRoom(_type).GetComponent<RoomScript>();
		_room.transform.position = _position;
		return _room;
	}

	// Each room type's door trigger can stand at each of its positions, and never at the centre of a room with a
	// rotating cube there; the room with index 1 puts it at the centre.
	[Fact]
	public void EveryDoorTriggerPositionIsUsed()
	{
		FieldInfo _field = typeof(RoomScript).GetField("doorTriggerPositions", BindingFlags.Instance | BindingFlags.NonPublic);
		for (int _type = 1; _type <= 8; _type++) {
			RoomScript _room = Room(_type, Vector3.zero);
			Vector3[] _positions = (Vector3[])_field.GetValue(_room);
			_room.SetIndex(2);
			Assert.Equal(_positions.ToHashSet(), Enumerable.Range(0, 300).Select(i => _room.GetTriggerPosition(true)).ToHashSet());
			if (_type == 1) {
				Assert.Equal(_positions.Skip(1).ToHashSet(), Enumerable.Range(0, 300).Select(i => _room.GetTriggerPosition(false)).ToHashSet());
				_room.SetIndex(1);
				Assert.Equal(_positions[0], _room.GetTriggerPosition(false));
			}
		}
	}

	[Fact]
	public void DoorOpensWhenItsTriggersAreUsedUp()
	{
		RoomScript _room = Room(1, Vector3.zero);
		_room.SetIndex(4);
		_room.Activate(2, 0);
		List<int> _opened = new List<int>();
		RoomScript.PlayerActivatedDoor _record = _opened.Add;
		RoomScript.OnPlayerActivatedDoor += _record;
		try {
			_room.PlayerTouchedDoorTrigger(Vector3.zero);
			Assert.Empty(_opened);
			_room.PlayerTouchedDoorTrigger(Vector3.zero);
			Assert.Equal(new[] { 4 }, _opened);
			_room.PlayerTouchedDoorTrigger(Vector3.zero);
			Assert.Single(_opened);
		} finally {
			RoomScript.OnPlayerActivatedDoor -= _record;
		}
	}

	// After the ball enters, a plain room waits 2 s and a room of floor parts 3 s, then each flashes for 2.75 s and
	// drops away to its pool; a room not entered stays.
	[Fact]
	public void EnteredRoomsDropAfterTheirDeathTimer()
	{
		RoomScript _plain = Room(1, new Vector3(20, 0, 0)), _parts = Room(4, new Vector3(30, 0, 0)), _idle = Room(1, new Vector3(40, 0, 0));
		foreach (RoomScript _room in new[] { _plain, _parts, _idle }) {
			_room.Activate(0, 0);
		}
		_plain.PlayerEnteredRoom();
		_parts.PlayerEnteredRoom();
		scene.Wait(4.7f);
		Assert.Equal(0f, _plain.transform.position.y);
		scene.Wait(0.2f);
		Assert.True(_plain.transform.position.y < 0);
		Assert.Equal(0f, _parts.transform.position.y);
		scene.Wait(1f);
		Assert.False(_plain.gameObject.activeSelf);
		Assert.True(_parts.transform.position.y < 0);
		scene.Wait(1f);
		Assert.False(_parts.gameObject.activeSelf);
		Assert.True(_idle.gameObject.activeSelf);
	}

	[Fact]
	public void TimesShowMinutesSecondsAndHundredthsAndWeightsSetTheOdds()
	{
		GeneralManager _general = scene.Manager.generalManager;
		Assert.Equal("01:05.43", _general.LongToMMSSMS(65439));
		Assert.Equal("00:00.00", _general.TimespanToMMSSMS(System.TimeSpan.FromMilliseconds(9)));
		int[] _counts = new int[3];
		for (int i = 0; i < 4000; i++) {
			_counts[_general.GetWeightedRandomIndex(new[] { 1f, 0f, 3f })]++;
		}
		Assert.Equal(0, _counts[1]);
		Assert.InRange(_counts[2], 2800, 3200);
	}

	// A second tap on play while the first is still starting the game starts nothing more.
	[Fact]
	public void PlayIgnoresATapWhileTheGameStarts()
	{
		int _starts = 0;
		UIManager.GameStart _tapAgain = () => {
			if (++_starts == 1) UI.PlayGameModeEndlessClicked();
		};
		UIManager.OnGameStarted += _tapAgain;
		try {
			Tap("EndlessClicked");
			Tap("PlayGameModeEndlessClicked");
		} finally {
			UIManager.OnGameStarted -= _tapAgain;
		}
		Assert.Equal(1, _starts);
	}

	// A run ends with reason 1 when the ball falls, 2 after a wall hit and 3 at the goal.
	[Fact]
	public void BallStopsByFallingHittingAWallOrReachingTheGoal()
	{
		List<int> _reasons = new List<int>();
		PlayerScript.GameStopped _record = _reasons.Add;
		PlayerScript.OnGameStopped += _record;
		try {
			StartEndless(1);
			scene.Ball.GetComponent<BallScript>().hitWall = true;
			scene.Wait(1f);
			Assert.Equal(new[] { 2 }, _reasons);
			Assert.True(Open(UI.menuGameEnd));
			Tap("PlayAgainClicked");
			scene.Wait(1.5f);
			scene.Tilt(0.6f, 0, -1);
			scene.Wait(3f);
			Assert.Equal(new[] { 2, 1 }, _reasons);
			Tap("GameEndReturnToMainMenuClicked");
			Tap("BackClicked");
			Tap("LevelsClicked");
			Tap("PlayGameModeLevelsClicked");
			scene.Wait(1.5f);
			scene.Ball.transform.position = Triggers("Goal").Single().transform.position;
			scene.Wait(1.5f);
			Assert.Equal(new[] { 2, 1, 3 }, _reasons);
			Assert.True(Open(UI.groupGameEndLevelCompleted));
		} finally {
			PlayerScript.OnGameStopped -= _record;
		}
	}
}
