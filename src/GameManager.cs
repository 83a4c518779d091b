/*
 * Drives the endless runs from UIManager's start, continue and game-over events: a first room at
 * the origin, then one new room beside the last each time RoomScript reports an opened door, laid
 * on six directions 60 degrees and 5 units apart. The rooms list, lastRoomPosition and
 * lastRoomSide carry that chain from one PlaceRoom call to the next, and ReturnRooms clears it.
 * Scores come from RoomScript's room events, while best per mode and games played are read from
 * and written to StorageManager at game over. Update also polls Escape and the screen orientation
 * each frame, and other scripts read the timing constants through the getters.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the endless modes (rooms, score, best, games played), the level stopwatch, the background,
/// and turns the back key and a turned screen into events.
/// </summary>
public class GameManager : MonoBehaviour
{
	public delegate void OrientationChange ();

	public static event OrientationChange OnOrientationChanged;

	public delegate void BackButtonClick ();

	public static event BackButtonClick OnBackButtonClicked;

	/// <summary>
	/// Plain int constants; gameState holds one of them, and Scene.Show tests it against 2,
	/// Playing.
	/// </summary>
	public class GameState
	{
		public const int Menu = 1;
		public const int Playing = 2;
		public const int InstructionsOpen = 3;
		public const int GameOverContinueClicked = 4;
	}

	public int gameState = GameState.Menu;

	// Shot cubes of the rotating cube rooms
	public GameObject groupCubes;

	/// <summary>
	/// These limits and durations are fixed here and only handed out through the getters at the
	/// end.
	/// </summary>
	private float deactivateLimit = -10f;
	private float backgroundLimitYMin = -28f;
	private float backgroundLimitYMax = -16f;
	private float cubeAnimationDuration = 0.75f;
	private float cubeRotationDuration = 4f;
	private float roomWaitDuration = 2f;
	private float roomFloorPartWaitDuration = 3f;
	private float floorAnimationStepDuration = 0.8f;
	private float floorAnimationStep2Duration = 0.4f;

	// Rooms rise from here to y 0
	private float roomStartY = -10f;

	// Neighbour offsets at 90, 30, -30, -90, -150 and 150 degrees, 5 apart
	private Vector3[] roomOffsets = new Vector3[] {
		new Vector3 (0f, 0f, 5f),
		new Vector3 (4.33f, 0f, 2.5f),
		new Vector3 (4.33f, 0f, -2.5f),
		new Vector3 (0f, 0f, -5f),
		new Vector3 (-4.33f, 0f, -2.5f),
		new Vector3 (-4.33f, 0f, 2.5f)
	};

	/// <summary>
	/// InitBackground places this many items per call.
	/// </summary>
	private int backgroundItemCount = 82;
	private List<GameObject> backgroundItems = new List<GameObject> ();

	private List<GameObject> rooms = new List<GameObject> ();
	private Vector3 lastRoomPosition;
	/// <summary>
	/// -1 means the chain has no previous side yet, so no side is excluded as the way back.
	/// </summary>
	private int lastRoomSide = -1;

	private int gameMode = 1;
	private int playerScore;
	private int roomsActivated;

	private bool stopWatchRunning;
	private float stopWatchTime;

	private ScreenOrientation lastOrientation;

	void OnEnable ()
	{
		UIManager.OnGameModeChanged += OnGameModeChanged;
		UIManager.OnGameStarted += OnGameStarted;
		UIManager.OnGameContinued += OnGameContinued;
		UIManager.OnGameOver += OnGameOver;
		RoomScript.OnPlayerActivatedDoor += OnPlayerActivatedDoor;
		RoomScript.OnPlayerActivatedRoom += OnPlayerActivatedRoom;
		GoalTriggerScript.OnGoalTriggerTouched += OnGoalTriggerTouched;
		PlayerScript.OnGameStopped += OnGameStopped;
	}

	void OnDisable ()
	{
		UIManager.OnGameModeChanged -= OnGameModeChanged;
		UIManager.OnGameStarted -= OnGameStarted;
		UIManager.OnGameContinued -= OnGameContinued;
		UIManager.OnGameOver -= OnGameOver;
		RoomScript.OnPlayerActivatedDoor -= OnPlayerActivatedDoor;
		RoomScript.OnPlayerActivatedRoom -= OnPlayerActivatedRoom;
		GoalTriggerScript.OnGoalTriggerTouched -= OnGoalTriggerTouched;
		PlayerScript.OnGameStopped -= OnGameStopped;
	}

	void Awake ()
	{
		lastOrientation = Screen.orientation;
	}

	void Update ()
	{
		// GetKeyDown is true only in the frame of the press, so a held key raises one event.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (OnBackButtonClicked != null) {
				OnBackButtonClicked ();
			}
		}

		if (Screen.orientation != lastOrientation) {
			lastOrientation = Screen.orientation;
			if (OnOrientationChanged != null) {
				OnOrientationChanged ();
			}
		}

		// Game time, so it stands still while the game is paused
		if (stopWatchRunning) {
			stopWatchTime += Time.deltaTime;
			// The label is refreshed every running frame with the elapsed time in milliseconds,
			// formatted by GeneralManager.
			Manager.instance.uiManager.updateTime (Manager.instance.generalManager.TimespanToMMSSMS (System.TimeSpan.FromMilliseconds (GetStopWatchTime ())));
		}
	}

	// EVENTS

	private void OnGameModeChanged (int _mode)
	{
		gameMode = _mode;
	}

	private void OnGameStarted ()
	{
		// The rooms of the run before go in every mode, a level places its own
		ReturnRooms ();
		// The background is returned at every start in every mode and stays empty until
		// InitBackground runs again.
		ReturnBackground ();
		// Stopped but not reset; only StartStopWatch zeroes the time.
		stopWatchRunning = false;

		if (gameMode == 1 || gameMode == 2) {
			// Only the endless modes reset the score and lay a first room.
			playerScore = roomsActivated = 0;
			PlaceFirstRoom ();
		}
	}

	private void OnGameContinued ()
	{
		// The score stays, the run goes on from a new first room
		ReturnRooms ();
		// With the count back at 0 the first room after a continue also scores nothing, while
		// playerScore keeps counting from where it was.
		roomsActivated = 0;
		PlaceFirstRoom ();
	}

	private void OnGameOver (int _reason)
	{
		// Every mode returns to the menu state here, but only modes 1 and 2 record a best and
		// report the score.
		gameState = GameState.Menu;

		// Every finished game counts once
		int _games = GetGamesPlayed () + 1;
		// The count is read from storage, raised by one and written back under gamesPlayed.
		Manager.instance.storageManager.SaveInt ("gamesPlayed", _games);

		if (gameMode == 1 || gameMode == 2) {
			int _best = GetPlayerBest (gameMode);
			// Strictly greater: a score of 12 against a best of 12 is not a new best and nothing
			// is saved.
			bool _newBest = playerScore > _best;
			if (_newBest) {
				_best = playerScore;
				Manager.instance.storageManager.SaveInt ("best" + gameMode, _best);
			}

			Manager.instance.uiManager.UpdateGameEndMenu (gameMode, _newBest, playerScore, _best);
			Manager.instance.leaderboardManager.SendScore (gameMode, playerScore);
			Manager.instance.achievementManager.CompleteAchivements (playerScore, _games, 0, 0);
			Manager.instance.inventoryManager.UnlockItems (playerScore, 0, 0);
		}
	}

	private void OnPlayerActivatedDoor (int _index)
	{
		// Free sides of the current room, never back towards the room before it
		rooms.RemoveAll (_room => !_room.activeSelf);
		List<int> _sides = new List<int> ();
		for (int i = 0; i < roomOffsets.Length; i++) {
			// The side opposite the last one points back at the previous room: after side 1 at
			// (4.33, 0, 2.5), side 4 at (-4.33, 0, -2.5) is excluded.
			if ((lastRoomSide < 0 || i != (lastRoomSide + 3) % 6) && IsRoomSpaceFree (lastRoomPosition + roomOffsets [i])) {
				_sides.Add (i);
			}
		}
		// The int Random.Range excludes its upper bound, so any listed side can be drawn; with
		// none free the chain goes on in the last direction.
		int _side = (_sides.Count > 0) ? _sides [Random.Range (0, _sides.Count)] : lastRoomSide;

		lastRoomSide = _side;
		// The new room's index is one more than the index this event passed.
		PlaceRoom (_index + 1, lastRoomPosition + roomOffsets [_side]);
	}

	private void OnPlayerActivatedRoom (int _roomOrder)
	{
		if (gameMode == 1 || gameMode == 2) {
			roomsActivated++;

			// The room the ball lands on first scores nothing
			if (roomsActivated > 1) {
				playerScore++;
				Manager.instance.uiManager.updateScore (playerScore);
			}
		}
	}

	private void OnGoalTriggerTouched ()
	{
		stopWatchRunning = false;
	}

	private void OnGameStopped (int _reason)
	{
		stopWatchRunning = false;
	}

	// ROOMS

	private void PlaceFirstRoom ()
	{
		lastRoomSide = -1;
		PlaceRoom (0, Vector3.zero);
	}

	/// <summary>
	/// The first three rooms are plain, then any type; type 1 rooms get cube patterns from the eighth
	/// room (1 to 10) and the fifteenth (1 to 15).
	/// </summary>
	private void PlaceRoom (int _index, Vector3 _position)
	{
		// Indices count from 0, so rooms 0 to 2 keep this default type; from index 3 the type is
		// drawn from 1 to 8.
		int _type = (int)RoomType.CubesNormal;
		int _pattern = 0;
		if (_index >= 3) {
			_type = Random.Range (1, 9);
		}
		if (_type == (int)RoomType.CubesNormal && _index >= 7) {
			// Only the default type gets a pattern: index 7 to 13 draws 1 to 10, index 14 on draws
			// 1 to 15, any other room gets 0.
			_pattern = Random.Range (1, (_index >= 14) ? 16 : 11);
		}

		GameObject _room = Manager.instance.poolManager.getRoom (_type);
		RoomScript _roomScript = _room.GetComponent<RoomScript> ();

		// Clear what a level may have left on a pooled room
		_roomScript.order = 0;
		_roomScript.goal = _roomScript.animationFloor = false;
		_roomScript.cubePattern = RoomCubePattern.None;

		// The room starts at y -10 below its spot and TweenIn raises it; lastRoomPosition keeps
		// the target, whose y is 0 for the origin and every offset.
		_room.transform.position = new Vector3 (_position.x, roomStartY, _position.z);
		_roomScript.SetIndex (_index);
		_roomScript.Activate (1, _pattern);
		_roomScript.TweenIn ();

		rooms.Add (_room);
		lastRoomPosition = _position;
	}

	private bool IsRoomSpaceFree (Vector3 _position)
	{
		foreach (GameObject _room in rooms) {
			Vector3 _distance = _room.transform.position - _position;
			// Only x and z are compared, so a room still rising already blocks its spot;
			// neighbours are 5 apart, so the 1-unit window only matches the same spot.
			if (_room.activeSelf && Mathf.Abs (_distance.x) < 1f && Mathf.Abs (_distance.z) < 1f) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the run's rooms still out (order 0: a level's rooms are the LevelManager's) and the
	/// shot cubes.
	/// </summary>
	private void ReturnRooms ()
	{
		foreach (GameObject _room in rooms) {
			RoomScript _roomScript = _room.GetComponent<RoomScript> ();
			// Rooms with a nonzero order are left out here, yet the whole list is cleared below.
			if (_room.activeSelf && _roomScript.order == 0) {
				LeanTween.cancel (_room);
				_roomScript.Deactivate ();
			}
		}
		rooms.Clear ();

		List<Transform> _cubes = new List<Transform> ();
		// The cubes are copied out first, so no Deactivate runs while groupCubes' children are
		// being enumerated.
		foreach (Transform _cube in groupCubes.transform) {
			_cubes.Add (_cube);
		}
		foreach (Transform _cube in _cubes) {
			_cube.GetComponent<CubeScript> ().Deactivate ();
		}
	}

	// BACKGROUND

	public void InitBackground ()
	{
		// Returning the old items first keeps the count at 82 when this runs twice.
		ReturnBackground ();

		for (int i = 0; i < backgroundItemCount; i++) {
			GameObject _item = Manager.instance.poolManager.getBackgroundItem1 ();
			BackgroundItemContainerScript _script = _item.GetComponent<BackgroundItemContainerScript> ();

			// Float Random.Range spreads the items over x and z from -30 to 30; ActivateChild then
			// gets an int from 0 to 3 and a float from 0 to 4.
			_item.transform.position = new Vector3 (Random.Range (-30f, 30f), 0f, Random.Range (-30f, 30f));
			_script.ActivateItem (Random.Range (0, _script.backgroundItems.Length));
			// Starts below and rises into its animation
			_script.SetActiveItemPosition (new Vector3 (0f, backgroundLimitYMin - 8f, 0f));
			_script.ActivateChild (Random.Range (0, 4), Random.Range (0f, 4f));

			backgroundItems.Add (_item);
		}
	}

	private void ReturnBackground ()
	{
		foreach (GameObject _item in backgroundItems) {
			_item.GetComponent<BackgroundItemContainerScript> ().Deactivate ();
		}
		backgroundItems.Clear ();
	}

	// STOPWATCH

	public void StartStopWatch ()
	{
		stopWatchTime = 0;
		stopWatchRunning = true;
	}

	public long GetStopWatchTime ()
	{
		// Seconds to milliseconds, truncated: 12.3456 s gives 12345.
		return (long)(stopWatchTime * 1000f);
	}

	// PUBLIC GET

	public int GetPlayerScore ()
	{
		return playerScore;
	}

	public int GetRoomsActivated ()
	{
		return roomsActivated;
	}

	public int GetPlayerBest (int _mode)
	{
		// The key is best plus the mode number, for example best2.
		return Manager.instance.storageManager.LoadInt ("best" + _mode);
	}

	public int GetGamesPlayed ()
	{
		return Manager.instance.storageManager.LoadInt ("gamesPlayed");
	}

	public Vector3 GetRoomOffset (int _side)
	{
		// Sides run 0 to 5 in the order of roomOffsets.
		return roomOffsets [_side];
	}

	public float getDeactivateLimit ()
	{
		return deactivateLimit;
	}

	public float getBackgroundLimitYMin ()
	{
		return backgroundLimitYMin;
	}

	public float getBackgroundLimitYMax ()
	{
		return backgroundLimitYMax;
	}

	public float GetCubeAnimationDuration ()
	{
		return cubeAnimationDuration;
	}

	public float GetCubeRotationDuration ()
	{
		return cubeRotationDuration;
	}

	public float GetRoomWaitDuration ()
	{
		return roomWaitDuration;
	}

	public float GetRoomFloorPartWaitDuration ()
	{
		return roomFloorPartWaitDuration;
	}

	public float GetFloorAnimationStepDuration ()
	{
		return floorAnimationStepDuration;
	}

	public float GetFloorAnimationStep2Duration ()
	{
		return floorAnimationStep2Duration;
	}
}
