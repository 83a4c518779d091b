// The start: builds the game's scene in code (as the engine loads it), runs frames and turns typed commands
// into the touches, tilts and keys the game reads. Tests build the same scene and call the same helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public partial class Scene
{
	/// <summary>
	/// Set once by Build while Load runs; the command helpers and Show read them afterwards.
	/// </summary>
	public Manager Manager { get; private set; }
	public UIManager UI { get; private set; }
	public GameObject Ball { get; private set; }
	public PlayerScript Player { get; private set; }

	// public UIManager method -> the button wired to it
	readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();

	// toggle -> the UIManager method it calls on change
	static readonly Dictionary<string, string> toggles = new Dictionary<string, string> {
		{ "buttonMusic", "ToggleMusicClicked" }, { "buttonSound", "ToggleSoundsClicked" },
		{ "buttonShadows", "ToggleShadowsClicked" }, { "buttonBackground", "ToggleBackgroundClicked" },
		{ "buttonBattery", "ToggleBatteryClicked" }
	};

	/// <summary>
	/// Private, so a Scene only comes from Load, which resets the host and the trigger list before
	/// building.
	/// </summary>
	Scene() { }

	/// <summary>
	/// The host and Tracked.copies are emptied first so a second Load in one process starts clean,
	/// and the save folder and a starting tilt of (0, 0, -1) are set before Build adds any
	/// component.
	/// </summary>
	public static Scene Load(string _saveFolder)
	{
		Host.Reset();
		Tracked.copies.Clear();
		Application.persistentDataPath = _saveFolder;
		Input.acceleration = new Vector3(0, 0, -1);
		Host.BeginLoad();
		Scene _scene = new Scene();
		_scene.Build();
		Host.EndLoad();
		// Start, the ball's ready tween and the store's answers
		Host.Wait(1f);
		return _scene;
	}

	/// <summary>
	/// BuildUi needs the UIManager, InventoryManager and GameManager components already added
	/// because it sets their fields, and the sign-in caption can only be set once BuildUi has wired
	/// labelLogIn.
	/// </summary>
	void Build()
	{
		GameObject _manager = new GameObject("Manager");
		Manager = _manager.AddComponent<Manager>();
		foreach (Type _type in new Type[] { typeof(PoolManager), typeof(StorageManager), typeof(InventoryManager), typeof(GameManager),
			typeof(DebugManager), typeof(UIManager), typeof(InputManager), typeof(AudioManager), typeof(LeaderboardsManager),
			typeof(AchievementsManager), typeof(SocialMediaManager), typeof(AnalyticsManager), typeof(AdManager),
			typeof(InAppPurchaseManager), typeof(GeneralManager), typeof(LevelManager) }) {
			_manager.AddComponent(_type);
		}
		UI = _manager.GetComponent<UIManager>();
		BuildUi(_manager);
		// the sign-in button's caption as the scene has it
		UI.labelLogIn.text = Localization.Get("LogIn");
		BuildPlayer();
		BuildPrefabs(_manager.GetComponent<PoolManager>(), _manager.GetComponent<InventoryManager>());
	}

	// Runs one command line; returns what it prints (the screen for show, or why a command did nothing).
	public string Execute(string _line)
	{
		// A null separator splits on any whitespace and empty entries are dropped, so "  swipe
		// levels 2 " gives three words and a blank line prints nothing.
		string[] _words = _line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (_words.Length == 0) {
			return null;
		}
		// Too few words throw IndexOutOfRangeException and a word the int, float or bool parser
		// rejects throws FormatException; both become one message instead of ending the loop.
		try {
			switch (_words[0]) {
			case "tap":
				return Tap(_words[1]);
			case "swipe":
				return Swipe(_words[1], int.Parse(_words[2]));
			case "set":
				return Set(_words[1], _words[2]);
			case "tilt":
				Tilt(Number(_words[1]), Number(_words[2]), Number(_words[3]));
				return null;
			case "back":
				Back();
				return null;
			case "rotate":
				if (_words[1] != "portrait" && _words[1] != "landscape") {
					return "rotate portrait|landscape";
				}
				Rotate(_words[1] == "landscape");
				return null;
			case "wait":
				Wait(Number(_words[1]));
				return null;
			case "show":
				// The text is taken before the frame runs, so it shows the state the previous
				// command left.
				string _screen = Show();
				Host.Frame();
				return _screen;
			}
		} catch (Exception _e) when (_e is IndexOutOfRangeException || _e is FormatException) {
			return "missing or bad argument";
		}
		// Reached only when no case matched, since every case returns.
		return "unknown command: " + _words[0];
	}

	static float Number(string _text)
	{
		// Invariant culture keeps the decimal point a dot whatever the machine's settings, so
		// "0.5" reads the same everywhere.
		return float.Parse(_text, CultureInfo.InvariantCulture);
	}

	// Why a touch on that object does nothing, or null when it reaches it.
	string Blocked(GameObject _object, string _what)
	{
		// The hidden check comes first, so a hidden object reports that even while input is off;
		// Show passes an empty name and only tests for null.
		if (!_object.activeInHierarchy) {
			return _what + " hidden";
		}
		if (!UI.uiCameraRoot.enabled) {
			return "input blocked";
		}
		return null;
	}

	/// <summary>
	/// The word is a UIManager method name registered by Wire; the method is called directly on UI
	/// as a parameterless action, and a frame runs whether or not the tap went through.
	/// </summary>
	public string Tap(string _method)
	{
		GameObject _button;
		string _error = buttons.TryGetValue(_method, out _button) ? Blocked(_button, "button") : "no such button";
		if (_error == null) {
			UIButton _uiButton = _button.GetComponent<UIButton>();
			// A disabled button refuses the tap and the method is not called.
			if (_uiButton != null && !_uiButton.isEnabled) {
				_error = "button disabled";
			} else {
				((Action)Delegate.CreateDelegate(typeof(Action), UI, _method))();
			}
		}
		Host.Frame();
		return _error;
	}

	/// <summary>
	/// Items count from 1: "swipe endless 2" centres on child index 1, GameMode2, and "swipe
	/// endless 3" gives no such item because BuildUi gives that grid two children.
	/// </summary>
	public string Swipe(string _carousel, int _item)
	{
		UICenterOnChild _center = null;
		switch (_carousel) {
		case "endless": _center = UI.menuEndlessCenterOnchild; break;
		case "levels": _center = UI.menuLevelsCenterOnchild; break;
		case "inventory": _center = UI.menuInventoryCenterOnchild; break;
		case "settings": _center = UI.uicenteronchildMenuMenu; break;
		}
		string _error = _center == null ? "no such carousel" : Blocked(_center.gameObject, "carousel");
		if (_error == null) {
			if (_item < 1 || _item > _center.transform.childCount) {
				_error = "no such item";
			} else {
				_center.CenterOn(_center.transform.GetChild(_item - 1));
			}
		}
		Host.Frame();
		return _error;
	}

	public string Set(string _field, string _value)
	{
		// Only public UIManager fields holding a UIToggle or UISlider count; any other field or
		// unknown name gives no such control.
		FieldInfo _info = typeof(UIManager).GetField(_field);
		Component _control = _info == null ? null : _info.GetValue(UI) as Component;
		string _error = _control is UIToggle || _control is UISlider ? Blocked(_control.gameObject, "control") : "no such control";
		if (_error == null) {
			// Toggle values go through bool.Parse, slider values are clamped into 0 to 1, so "1.7"
			// sets 1 and "-2" sets 0.
			if (_control is UIToggle) {
				((UIToggle)_control).value = bool.Parse(_value);
				// A toggle listed in toggles also has its UIManager handler called after the new
				// value is in place; any other toggle only changes its value.
				string _method;
				if (toggles.TryGetValue(_field, out _method)) {
					((Action)Delegate.CreateDelegate(typeof(Action), UI, _method))();
				}
			} else {
				((UISlider)_control).value = Mathf.Clamp01(Number(_value));
			}
		}
		Host.Frame();
		return _error;
	}

	public void Tilt(float _x, float _y, float _z)
	{
		// The tilt stays until the next tilt command.
		Input.acceleration = new Vector3(_x, _y, _z);
		Host.Frame();
	}

	public void Back()
	{
		// GameManager.Update checks Input.GetKeyDown for Escape and raises OnBackButtonClicked, so
		// the frame that follows is where the press is handled.
		Input.PressKey(KeyCode.Escape);
		Host.Frame();
	}

	public void Rotate(bool _landscape)
	{
		// GameManager.Update raises OnOrientationChanged when Screen.orientation differs from the
		// value it saw last; this frame gives it the chance.
		Screen.Rotate(_landscape);
		Host.Frame();
	}

	public void Wait(float _seconds)
	{
		Host.Wait(_seconds);
	}

	// The screen: open menus, dialogs and stars, buttons that take a tap, visible labels, toggles and sliders, the
	// background items that are up, and during play the ball and triggers.
	public string Show()
	{
		StringBuilder _text = new StringBuilder("open:");
		foreach (FieldInfo _field in typeof(UIManager).GetFields()) {
			GameObject _object = _field.GetValue(UI) as GameObject;
			string _name = _field.Name;
			// Only active GameObject fields with these names count, so plain buttons and labels
			// never land in the open list.
			if (_object != null && _object.activeInHierarchy && (_name.StartsWith("menu") || _name.StartsWith("submenu")
				|| _name.StartsWith("group") || _name == "panelMessage" || _name == "goTransition" || _name == "labelCalibrating"
				|| _name.StartsWith("gameEndLevelCompletedStar"))) {
				_text.Append(' ').Append(_name);
			}
		}
		_text.Append("\nbuttons:");
		foreach (KeyValuePair<string, GameObject> _button in buttons) {
			UIButton _uiButton = _button.Value.GetComponent<UIButton>();
			// The same test Tap makes, so a listed button is one a tap would reach.
			if (Blocked(_button.Value, "") == null && (_uiButton == null || _uiButton.isEnabled)) {
				_text.Append(' ').Append(_button.Key);
			}
		}
		// False skips inactive labels; empty texts are left out and line breaks become spaces so
		// each label stays on one line.
		foreach (UILabel _label in UI.uiRoot.GetComponentsInChildren<UILabel>(false)) {
			if (_label.text != "") {
				_text.Append('\n').Append(_label.name).Append(": ").Append(_label.text.Replace('\n', ' '));
			}
		}
		foreach (FieldInfo _field in typeof(UIManager).GetFields()) {
			Component _control = _field.GetValue(UI) as Component;
			// Toggles print as on or off, sliders with two decimals, for example 0.5 as 0.50.
			if ((_control is UIToggle || _control is UISlider) && _control.gameObject.activeInHierarchy) {
				_text.Append('\n').Append(_field.Name).Append(": ").Append(_control is UIToggle ? (((UIToggle)_control).value ? "on" : "off")
					: ((UISlider)_control).value.ToString("0.00", CultureInfo.InvariantCulture));
			}
		}
		// Read through reflection because the list is private; it is the list
		// GameManager.InitBackground fills and ReturnBackground empties.
		int _background = ((List<GameObject>)typeof(GameManager).GetField("backgroundItems", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(Manager.gameManager)).Count;
		if (_background > 0) {
			_text.Append("\nbackground: ").Append(_background);
		}
		bool _alive = (bool)typeof(PlayerScript).GetField("alive", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Player);
		// Ball and triggers appear while gameState is 2, GameManager.GameState.Playing, or while
		// the player's private alive flag is set.
		if (Manager.gameManager.gameState == 2 || _alive) {
			_text.Append("\nball: ").Append(Ball.transform.position);
			foreach (GameObject _trigger in Tracked.copies) {
				// A destroyed copy compares equal to null in Unity and is skipped with the
				// inactive ones; a Goal tag prints as goal, any other tag as door.
				if (_trigger != null && _trigger.activeInHierarchy) {
					_text.Append(_trigger.tag == "Goal" ? "\ngoal: " : "\ndoor: ").Append(_trigger.transform.position);
				}
			}
		}
		return _text.ToString();
	}
}
