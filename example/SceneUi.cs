// The start's UI: the objects UIManager and InventoryManager reference, in their hierarchy, in their first state.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public partial class Scene
{
	// One token per object, `{ }` holds its children. A token's names (split by |) are the manager fields
	// wired to that object (a component of the field's type is added) or the UIManager methods its tap calls;
	// the object takes the first name. A leading - starts the object hidden.
	const string layout = @"
uiRoot {
	uiCameraRoot
	menuMain {
		submenuFrontpage { EndlessClicked LevelsClicked buttonLogIn|MenuLogInClicked { spriteLogIn labelLogIn }
			buttonAchievements|AchievementsClicked buttonLeaderboards|LeaderboardsClicked }
		-submenuEndless { uiscrollviewEndless { goEndlessGrid|menuEndlessCenterOnchild } labelEndlessModeHighscore
			PlayGameModeEndlessClicked }
		-submenuLevels { uiscrollviewLevels { goLevelsGrid|menuLevelsCenterOnchild } levelsModeHighscoreTitle
			levelsModeHighscore { labelLevelsModeHighscore } uibuttonLevelsPlay|PlayGameModeLevelsClicked { spriteLevelsPlayIcon } }
		buttonSettings|SettingsClicked
	}
	-buttonBack|BackClicked
	menuNoAdsButton { btnShopButton|ShowMenuInventory { -shopNotification|uilabelShopNotification } }
	-menuMenu {
		labelMenuTitle menuMenuSwipeForMore
		menuMenuScrollView { gridMenuMenu|uicenteronchildMenuMenu|menuMenuCenterOnchild {
			Settings1 { buttonMusic buttonSound buttonShadows buttonBackground buttonBattery sliderSensitivity
				CalibrateAutomaticClicked { buttonCalibrationAutomaticIndicator }
				CalibrateManualClicked { buttonCalibrationManualIndicator } }
			Settings2 { TwitterClicked FacebookClicked WebsiteClicked }
			Settings3 { Soundcloud1Clicked Soundcloud2Clicked Soundcloud3Clicked Soundcloud4Clicked Soundcloud5Clicked }
			Settings4 { MoreGames1Clicked MoreGames2Clicked } } }
	}
	-menuCalibration { CalibrationSetClicked CalibrationExitClicked }
	-menuGameEnd {
		labelGameEndTitle uispriteGameEndBackgroundLine
		-groupGameEndLevelCompleted { labelGameEndLevelCompletedScore labelGameEndLevelCompletedBestTitle
			labelGameEndLevelCompletedBest gameEndLevelCompletedStarLeft gameEndLevelCompletedStarCenter
			gameEndLevelCompletedStarRight }
		-groupGameEndLevelFailed { labelGameEndLevelFailedScore }
		-groupGameEndEndless { labelGameEndEndlessScore labelGameEndEndlessBestTitle labelGameEndEndlessBest }
		groupGameEndSocialButtons { buttonGameEndTwitter|TwitterShareClicked buttonGameEndGameCenter
			buttonGameEndFacebook|FacebookShareClicked }
		-buttonGameEndPlayAgain|btnGameEndPlay|PlayAgainClicked { spriteBtnGameEndPlay }
		-buttonGameEndNextLevel|PlayNextLevelClicked
		GameEndReturnToMainMenuClicked
	}
	-menuInventory {
		labelInventoryTitle labelInventoryDescription goInventoryOrText
		scrollviewInventoryItems { groupInventoryItems|menuInventoryCenterOnchild }
		buttonInventoryItemAction|uibuttonInventoryItemAction|InventoryItemClicked {
			spriteInventoryItemActionIcon|uispriteInventoryItemActionIcon uilabelInventoryItemActionValue }
		buttonRemoveAdsBuy|buttonBuy|RemoveAdsClicked { labelIconButtonBuy labelButtonBuy -uispriteButtonRemoveAdsBuy }
		labelRemoveAdsBuy
		buttonRemoveAdsWatch|buttonWatch|WatchVideoClicked { labelButtonWatch }
		labelRemoveAdsWatch
		ShowMenuInApp ShowMenuWatchVideo
	}
	-menuInAppRestoreButton|RestorePurchasesClicked
	-menuInApp { HideMenuInApp }
	-menuWatchVideo { labelMenuWatchVideoMessage WatchVideoYesClicked WatchVideoNoClicked }
	-menuContinueGame { uilabelMenuContinueCountdown ContinueGameWatchVideoClicked HideMenuContinueGame }
	-menuInventoryItemUnlocked { labelInventoryItemUnlockedName goInventoryItemUnlockedObject UnlockedInventoryItemClicked }
	-menuRecord { buttonRecord { tweenColorCameraButtonIcon spriteRecordStart -spriteRecordStop uilabelButtonRecord }
		buttonMicrophone }
	-menuInstructions { labelInstructionsText InstructionsOkClicked }
	-labelInGameTime -labelCalibrating -labelCountdown|uilabelCountdown -goTransition|uipanelTransition
	-panelMessage { labelMessage }
}
mainLight cameraUIMessage -lightInventory cameraInventory3DItems groupCubes
";

	/// <summary>
	/// A brace pair makes the last object before it the parent of everything inside, so in
	/// "menuMain { submenuFrontpage { ... } buttonSettings }" both submenus and buttonSettings hang
	/// under menuMain, and tokens after uiRoot's closing brace become root objects.
	/// </summary>
	void BuildUi(GameObject _manager)
	{
		// Wire tries these in order and stops at the first with a public field of that name, so a
		// name found on UIManager is never looked up on the other two.
		Component[] _targets = { UI, _manager.GetComponent<InventoryManager>(), _manager.GetComponent<GameManager>() };
		Stack<Transform> _parents = new Stack<Transform>();
		Transform _parent = null;
		Transform _last = null;
		List<GameObject> _hidden = new List<GameObject>();
		// Braces are padded with spaces so that "x{" or "}y" still split into separate tokens.
		foreach (string _token in layout.Replace("{", " { ").Replace("}", " } ").Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) {
			if (_token == "{") {
				_parents.Push(_parent);
				_parent = _last;
			} else if (_token == "}") {
				_parent = _parents.Pop();
			} else {
				string[] _names = _token.TrimStart('-').Split('|');
				// "buttonLogIn|MenuLogInClicked" makes one object called buttonLogIn that is both
				// wired to that field and tapped as MenuLogInClicked.
				GameObject _object = Child(_names[0], _parent);
				_last = _object.transform;
				// The dash is read from the raw token; the object is only remembered here and
				// hidden at the end.
				if (_token[0] == '-') {
					_hidden.Add(_object);
				}
				foreach (string _name in _names) {
					Wire(_targets, _name, _object);
				}
			}
		}
		// Settings1, since the grid's children come from the layout in order.
		UI.menuMenuFirstChild = UI.gridMenuMenu.transform.GetChild(0);
		// Both cameras are built switched off.
		UI.cameraUIMessage.enabled = false;
		_manager.GetComponent<InventoryManager>().cameraInventory3DItems.enabled = false;

		// the endless carousel holds the buttons of modes 1 and 2
		for (int _mode = 1; _mode <= 2; _mode++) {
			// These two children are the only items of the endless carousel, so Swipe accepts 1
			// and 2 there.
			GameObject _item = Child("GameMode" + _mode, UI.goEndlessGrid.transform);
			LevelButton(_item).gameMode = _mode;
		}
		// Hiding waits until the whole tree is built, wired and filled, so every component is
		// added while its object is still active.
		foreach (GameObject _object in _hidden) {
			_object.SetActive(false);
		}
	}

	/// <summary>
	/// A GameObject field gets the object, a Transform field its transform, any other field type a
	/// component through Need; a name with no field becomes a tap target only if UIManager has a
	/// public parameterless method of that name, and any other name leaves a plain object.
	/// </summary>
	void Wire(Component[] _targets, string _name, GameObject _object)
	{
		foreach (Component _target in _targets) {
			FieldInfo _field = _target.GetType().GetField(_name);
			if (_field != null) {
				Type _type = _field.FieldType;
				_field.SetValue(_target, _type == typeof(GameObject) ? _object : _type == typeof(Transform) ? _object.transform : (object)Need(_object, _type));
				return;
			}
		}
		if (typeof(UIManager).GetMethod(_name, Type.EmptyTypes) != null) {
			// A later token with the same method name would replace the earlier button in the map.
			buttons[_name] = _object;
			Need(_object, typeof(UIButton));
		}
	}

	// The component of that type on the object, added if missing, with the ones NGUI puts beside it.
	static Component Need(GameObject _object, Type _type)
	{
		// A UIScrollView gets a UIPanel before itself; asking for UICenterOnChild or UIGrid, as
		// the carousel grids do, adds UIGrid and then UICenterOnChild.
		if (_type == typeof(UIScrollView)) {
			Need(_object, typeof(UIPanel));
		}
		if (_type == typeof(UICenterOnChild) || _type == typeof(UIGrid)) {
			Add(_object, typeof(UIGrid));
			Add(_object, typeof(UICenterOnChild));
		}
		return Add(_object, _type);
	}

	static Component Add(GameObject _object, Type _type)
	{
		// Reuses a component already present, so Need's companion adds never put a second one of a
		// type on the object.
		return _object.GetComponent(_type) ?? _object.AddComponent(_type);
	}

	static GameObject Child(string _name, Transform _parent)
	{
		// A null parent leaves the new object at the scene root.
		GameObject _object = new GameObject(_name);
		_object.transform.parent = _parent;
		return _object;
	}

	static GameObject Child(string _name, GameObject _parent)
	{
		return Child(_name, _parent.transform);
	}

	// A level or game mode button: sprite, number label and three stars.
	static LevelButtonScript LevelButton(GameObject _button)
	{
		// Builds the same children on the two endless mode buttons and on the LevelButton prefab;
		// labelText's object doubles as goText.
		_button.AddComponent<UISprite>();
		LevelButtonScript _script = _button.AddComponent<LevelButtonScript>();
		_script.labelText = Child("labelText", _button).AddComponent<UILabel>();
		_script.goText = _script.labelText.gameObject;
		_script.spriteStarLeft = Star("spriteStarLeft", _button);
		_script.spriteStarCenter = Star("spriteStarCenter", _button);
		_script.spriteStarRight = Star("spriteStarRight", _button);
		_script.colorNormal = Color.white;
		_script.colorFocused = new Color(1f, 0.37f, 0.23f);
		return _script;
	}

	static GameObject Star(string _name, GameObject _parent)
	{
		GameObject _star = Child(_name, _parent);
		_star.AddComponent<UISprite>().spriteName = "icon-star";
		return _star;
	}
}
