// Shared set-up for the tests: the example's scene in a fresh save folder, the log it prints, and a player
// who tilts the device to roll the ball to a point.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected Scene scene;
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(log);
		UnityEngine.Random.InitState(3);
		scene = Scene.Load(saveFolder);
	}

	public void Dispose()
	{
		Host.Reset();
		Console.SetOut(console);
		if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
	}

	// Starts the game again on the same save folder, as after closing the app.
	protected void Restart()
	{
		scene = Scene.Load(saveFolder);
	}

	// What was logged since the last call.
	protected string Log()
	{
		string _text = log.ToString();
		log.GetStringBuilder().Clear();
		return _text;
	}

	protected UIManager UI { get { return scene.UI; } }
	protected GameManager Game { get { return scene.Manager.gameManager; } }

	protected void Tap(string _method)
	{
		Assert.Null(scene.Tap(_method));
	}

	protected bool Open(GameObject _menu)
	{
		return _menu.activeInHierarchy;
	}

	// From the front page into a run of endless mode 1 or 2, past the instructions.
	protected void StartEndless(int _mode)
	{
		Tap("EndlessClicked");
		Assert.Null(scene.Swipe("endless", _mode));
		Tap("PlayGameModeEndlessClicked");
		scene.Wait(1f);
		if (Open(UI.menuInstructions)) {
			Tap("InstructionsOkClicked");
		}
		scene.Wait(0.5f);
	}

	protected Vector3 BallPosition { get { return scene.Ball.transform.position; } }

	// The active door (or goal) triggers in the scene.
	protected GameObject[] Triggers(string _tag)
	{
		return Scene.Tracked.copies.Where(_t => _t != null && _t.activeInHierarchy && _t.tag == _tag).ToArray();
	}

	// Tilts the device so the ball rolls to _target (x and z), until it is within _near, _done says so, or
	// the time runs out.
	protected bool RollTo(Func<Vector3> _target, float _near, float _seconds = 6f, Func<bool> _done = null)
	{
		Rigidbody _body = scene.Ball.GetComponent<Rigidbody>();
		bool _reached = false;
		for (int i = 0; i < _seconds * 60 && !_reached; i++) {
			Vector3 _to = _target() - BallPosition;
			_to.y = 0;
			_reached = _to.magnitude < _near || (_done != null && _done());
			Vector3 _push = _reached ? Vector3.zero : _to * 0.12f - _body.velocity * 0.05f;
			scene.Tilt(Mathf.Clamp(_push.x, -0.3f, 0.3f), Mathf.Clamp(_push.z, -0.3f, 0.3f), -1);
		}
		return _reached;
	}

	// Rolls through the current room's door and onto the room it opens.
	protected bool PassDoor()
	{
		GameObject _door = Triggers("DoorTrigger").FirstOrDefault();
		if (_door == null) return false;
		Transform _room = _door.transform.parent;
		RollTo(() => _room.position, 0.6f);
		if (!RollTo(() => _door.transform.position, 0.1f, 4f, () => _door.transform.parent != _room)) return false;
		scene.Wait(0.5f);
		GameObject _next = Triggers("DoorTrigger").FirstOrDefault();
		if (_next == null) return false;
		Transform _nextRoom = _next.transform.parent;
		return RollTo(() => _nextRoom.position, 0.6f);
	}
}
