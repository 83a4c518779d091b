using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the ten levels: their rooms, star times, unlocks, stars and best times, builds a level
/// from the room pools and reports how a try ended.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public delegate void LevelDataInitialized ();

	public static event LevelDataInitialized OnLevelDataInitialized;

	public delegate void ActivateLevel (int _level);

	public static event ActivateLevel OnActivateLevel;

	public delegate void LevelUnlocked (int _level);

	public static event LevelUnlocked OnLevelUnlocked;

	public delegate void LevelDataUpdated (int _level, int _stars);

	public static event LevelDataUpdated OnLevelDataUpdated;

	public int currentLevel = 1;

	private Level[] levels;

	private int levelCount = 10;

	// Room types along the path, the first at the origin, the last the goal
	private int[][] levelRoomTypes = new int[][] {
		null,
		new int[] {1, 1, 1},
		new int[] {1, 1, 1, 1},
		new int[] {1, 1, 1, 1},
		new int[] {1, 1, 6, 1, 1},
		new int[] {1, 1, 4, 1, 1},
		new int[] {1, 1, 1, 8, 1, 1},
		new int[] {1, 4, 1, 1, 8, 1},
		new int[] {1, 1, 6, 1, 4, 1, 1},
		new int[] {1, 1, 8, 1, 1, 4, 1},
		new int[] {1, 4, 1, 8, 1, 1, 1, 1}
	};

	// Cube pattern of each room (RoomCubePattern, 0 is none)
	private int[][] levelRoomCubePatterns = new int[][] {
		null,
		new int[] {0, 0, 0},
		new int[] {0, 0, 0, 0},
		new int[] {0, 1, 0, 0},
		new int[] {0, 2, 0, 1, 0},
		new int[] {0, 3, 0, 5, 0},
		new int[] {0, 4, 6, 0, 7, 0},
		new int[] {0, 0, 9, 10, 0, 0},
		new int[] {0, 8, 0, 11, 0, 3, 0},
		new int[] {0, 12, 0, 6, 13, 0, 0},
		new int[] {0, 0, 14, 0, 15, 9, 2, 0}
	};

	// Side of the room before on which each next room lies (GameManager.GetRoomOffset)
	private int[][] levelRoomSides = new int[][] {
		null,
		new int[] {0, 0},
		new int[] {0, 1, 0},
		new int[] {0, 5, 0},
		new int[] {1, 0, 5, 0},
		new int[] {0, 0, 1, 0},
		new int[] {5, 0, 1, 0, 0},
		new int[] {0, 1, 0, 5, 0},
		new int[] {0, 0, 1, 0, 5, 0},
		new int[] {1, 0, 5, 0, 1, 0},
		new int[] {0, 1, 0, 5, 0, 1, 0}
	};

	// Times in ms for three and two stars, slower earns one
	private long[][] levelStarTimes = new long[][] {
		null,
		new long[] {3000, 5000},
		new long[] {4000, 6500},
		new long[] {4500, 7000},
		new long[] {5500, 8500},
		new long[] {6000, 9500},
		new long[] {7000, 11000},
		new long[] {7500, 12000},
		new long[] {8500, 13500},
		new long[] {9000, 14500},
		new long[] {10000, 16000}
	};

	private List<GameObject> levelRooms = new List<GameObject> ();

	private int highestRoomOrder;

	private int gameMode = 1;

	void OnEnable ()
	{
		UIManager.OnGameModeChanged += OnGameModeChanged;
		UIManager.OnGameStarted += OnGameStarted;
		UIManager.OnGameOver += OnGameOver;
		RoomScript.OnPlayerActivatedRoom += OnPlayerActivatedRoom;
	}

	void OnDisable ()
	{
		UIManager.OnGameModeChanged -= OnGameModeChanged;
		UIManager.OnGameStarted -= OnGameStarted;
		UIManager.OnGameOver -= OnGameOver;
		RoomScript.OnPlayerActivatedRoom -= OnPlayerActivatedRoom;
	}

	void Start ()
	{
		levels = new Level[levelCount];
		for (int i = 1; i <= levelCount; i++) {
			bool _unlocked = i == 1 || Manager.instance.storageManager.LoadBool ("level" + i + "Unlocked");
			levels [i - 1] = new Level (i, !_unlocked, Manager.instance.storageManager.LoadInt ("level" + i + "Stars"));
		}

		if (OnLevelDataInitialized != null) {
			OnLevelDataInitialized ();
		}
	}

	// EVENTS

	private void OnGameModeChanged (int _mode)
	{
		gameMode = _mode;
	}

	private void OnGameStarted ()
	{
		// An endless run starts where the level was
		if (gameMode != 3) {
			ReturnRooms ();
		}
	}

	private void OnPlayerActivatedRoom (int _roomOrder)
	{
		if (gameMode == 3 && _roomOrder > highestRoomOrder) {
			highestRoomOrder = _roomOrder;
		}
	}

	private void OnGameOver (int _reason)
	{
		if (gameMode != 3) {
			return;
		}

		if (_reason == 3) {
			// Goal reached
			long _time = Manager.instance.gameManager.GetStopWatchTime ();
			int _stars = GetPlayerStarsForLevelByTime (currentLevel, _time);
			Level _level = levels [currentLevel - 1];

			string _timeKey = "level" + currentLevel + "Time";
			long _best = Manager.instance.storageManager.LoadLong (_timeKey);
			bool _newBest = !Manager.instance.storageManager.HasLong (_timeKey) || _time < _best;
			if (_newBest) {
				_best = _time;
				Manager.instance.storageManager.SaveLong (_timeKey, _time);
			}

			if (_stars > _level.stars) {
				_level.stars = _stars;
				Manager.instance.storageManager.SaveInt ("level" + currentLevel + "Stars", _stars);
			}

			// Open the next level
			if (currentLevel < levelCount && levels [currentLevel].locked) {
				levels [currentLevel].locked = false;
				Manager.instance.storageManager.SaveBool ("level" + (currentLevel + 1) + "Unlocked", true);
				if (OnLevelUnlocked != null) {
					OnLevelUnlocked (currentLevel + 1);
				}
			}

			if (OnLevelDataUpdated != null) {
				OnLevelDataUpdated (currentLevel, _level.stars);
			}

			Manager.instance.uiManager.UpdateGameEndMenu (3, _newBest, currentLevel, _time, _best, _stars);
			Manager.instance.leaderboardManager.SendScore (3, currentLevel, _time);
			Manager.instance.achievementManager.CompleteAchivements (0, Manager.instance.gameManager.GetGamesPlayed (), currentLevel, _stars);
			Manager.instance.inventoryManager.UnlockItems (0, currentLevel, _stars);
		} else {
			// Fell or hit: how far along the level's rooms the ball came
			int _percent = highestRoomOrder * 100 / levelRoomTypes [currentLevel].Length;
			Manager.instance.uiManager.UpdateGameEndMenuLevelFailed (3, currentLevel, _percent.ToString ());
		}
	}

	// LEVELS

	/// <summary>
	/// Places the level's rooms side by side from the origin, the goal trigger on the last, and
	/// starts the level.
	/// </summary>
	public void LoadLevel (int _level)
	{
		ReturnRooms ();

		int[] _types = levelRoomTypes [_level];
		Vector3 _position = Vector3.zero;
		for (int i = 0; i < _types.Length; i++) {
			if (i > 0) {
				_position += Manager.instance.gameManager.GetRoomOffset (levelRoomSides [_level] [i - 1]);
			}

			GameObject _room = Manager.instance.poolManager.getRoom (_types [i]);
			RoomScript _roomScript = _room.GetComponent<RoomScript> ();
			_roomScript.order = i + 1;
			_roomScript.goal = i == _types.Length - 1;
			_roomScript.cubePattern = (RoomCubePattern)levelRoomCubePatterns [_level] [i];
			_roomScript.animationFloor = _types [i] == (int)RoomType.FloorCubes || _types [i] == (int)RoomType.FloorCubesBackAndFront;
			_room.transform.position = _position;
			_roomScript.ActivateForLevel ();

			if (_roomScript.goal) {
				GameObject _goalTrigger = Manager.instance.poolManager.getGoalTrigger ();
				_goalTrigger.transform.parent = _room.transform;
				_goalTrigger.transform.localPosition = new Vector3 (0f, 1.3f, 0f);
			}

			levelRooms.Add (_room);
		}

		currentLevel = _level;
		highestRoomOrder = 0;

		// The rooms start their animations, UIManager starts play
		if (OnActivateLevel != null) {
			OnActivateLevel (_level);
		}
	}

	public void PlayLevelAgain ()
	{
		LoadLevel (currentLevel);
	}

	/// <summary>
	/// Returns the level's rooms still out; a room that went back to its pool and now serves an
	/// endless run has order 0 and stays.
	/// </summary>
	private void ReturnRooms ()
	{
		foreach (GameObject _room in levelRooms) {
			RoomScript _roomScript = _room.GetComponent<RoomScript> ();
			if (_room.activeSelf && _roomScript.order > 0) {
				LeanTween.cancel (_room);
				_roomScript.Deactivate ();
			}
		}
		levelRooms.Clear ();
	}

	// PUBLIC GET

	public Level[] GetLevels ()
	{
		return levels;
	}

	public Level GetLevelData (int _level)
	{
		if (_level < 1 || _level > levelCount) {
			return null;
		}
		return levels [_level - 1];
	}

	public bool IsLevelUnlocked (int _level)
	{
		Level _data = GetLevelData (_level);
		return _data != null && !_data.locked;
	}

	public string GetPlayerTimeForLevel (int _level)
	{
		string _timeKey = "level" + _level + "Time";
		if (Manager.instance.storageManager.HasLong (_timeKey)) {
			return Manager.instance.generalManager.LongToMMSSMS (Manager.instance.storageManager.LoadLong (_timeKey));
		}
		return "-";
	}

	public int GetPlayerStarsForLevelByTime (int _level, long _milliseconds)
	{
		if (_milliseconds <= levelStarTimes [_level] [0]) {
			return 3;
		} else if (_milliseconds <= levelStarTimes [_level] [1]) {
			return 2;
		}
		return 1;
	}
}
