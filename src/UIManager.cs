/*
 * Runs the game's NGUI interface. It shows and hides menus, submenus and overlays, restores saved
 * settings into the toggles and subsystems, and turns button clicks into static events and calls
 * on the shared Manager singleton. Other components reach it in two ways: the static events it
 * raises (start, continue, game over, calibration, inventory focus and selection, sound cues), and
 * the external events it subscribes to in OnEnable and drops in OnDisable. Most menu swaps happen
 * behind a full-alpha transition panel that a LeanTween value tween fades from 1 to 0, and the
 * tween's completion callback clears a guard flag. A private bool array indexed by ManagerState
 * blocks re-entry: MenuAnimating during those fades, PlayClicked during play requests, and
 * BuyingInventoryItem until the store message is hidden. The integer gameMode (1 and 2 for the
 * endless variants, 3 for levels) selects the game-end layout, the instructions text and the
 * replay path.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {
	
	/// <summary>
	/// Raised with 1 or 2 when an endless item carrying one of those modes is centered, and with 3
	/// when a level is activated or picked from the levels list. Listeners get the value gameMode
	/// now holds.
	/// </summary>
	public delegate void GameModeChange(int _mode);
	public static event GameModeChange OnGameModeChanged;

	/// <summary>
	/// Raised at the end of PlayGame, after the menus are hidden and the HUD is shown, and before
	/// the PlayClicked guard is released.
	/// </summary>
	public delegate void GameStart();
	public static event GameStart OnGameStarted;

	/// <summary>
	/// Raised by ShowCountdownToGameContinue once the 3-2-1 countdown that follows a watched
	/// continue video has finished.
	/// </summary>
	public delegate void GameContinue();
	public static event GameContinue OnGameContinued;

	/// <summary>
	/// Raised by ContinueGameOver with the stop reason from PlayerScript.OnGameStopped. When the
	/// continue offer was shown first, that reason was kept in gameStoppedReason until the offer
	/// closed.
	/// </summary>
	public delegate void GameOver(int _reason);
	public static event GameOver OnGameOver;

	/// <summary>
	/// These three sound cues carry no data. Click comes from navigation, play and social buttons.
	/// Back is raised only by BackClicked. Option comes from the settings toggles and the
	/// calibration buttons.
	/// </summary>
	public delegate void PlaySoundButtonClick();
	public static event PlaySoundButtonClick OnPlaySoundButtonClick;

	public delegate void PlaySoundButtonBack();
	public static event PlaySoundButtonBack OnPlaySoundButtonBack;

	public delegate void PlaySoundButtonOption();
	public static event PlaySoundButtonOption OnPlaySoundButtonOption;

	/// <summary>
	/// Raised by CalibrateManualClicked after the zero acceleration has been chosen and the
	/// calibration screen is about to open.
	/// </summary>
	public delegate void ManualCalibrationStart();
	public static event ManualCalibrationStart OnManualCalibrationStarted;

	/// <summary>
	/// Raised after InputManager.CalibrateAccelerometer runs from the calibration screen's set
	/// button.
	/// </summary>
	public delegate void ManualCalibrationSetClick();
	public static event ManualCalibrationSetClick OnManualCalibrationSetClicked;

	/// <summary>
	/// Raised by CalibrationExitClicked when the calibration screen is left for the settings menu.
	/// </summary>
	public delegate void ManualCalibrationEnd();
	public static event ManualCalibrationEnd OnManualCalibrationEnded;

	/// <summary>
	/// Carries 1 for automatic and 2 for manual calibration. It is raised once from InitSettings
	/// with the restored choice and again by each calibrate button.
	/// </summary>
	public delegate void CalibrationSet(int _mode);
	public static event CalibrationSet OnCalibrationSet;

	/// <summary>
	/// Opened is raised by SettingsClicked and Closed by MenuBackClicked. The calibration screen
	/// round trip raises neither.
	/// </summary>
	public delegate void MenuOpened();
	public static event MenuOpened OnMenuOpened;

	public delegate void MenuClosed();
	public static event MenuClosed OnMenuClosed;

	/// <summary>
	/// Opened fires after InventoryManager.InitInventory. Closed fires before
	/// InventoryManager.CloseInventory.
	/// </summary>
	public delegate void InventoryOpened();
	public static event InventoryOpened OnInventoryOpened;

	public delegate void InventoryClosed();
	public static event InventoryClosed OnInventoryClosed;

	/// <summary>
	/// Raised with the item id each time a different inventory item is centered, and with 0 when
	/// the inventory is being hidden.
	/// </summary>
	public delegate void InventoryItemFocused(int id);
	public static event InventoryItemFocused OnInventoryItemFocused;

	/// <summary>
	/// Raised when an owned item is chosen in the inventory or in the unlocked popup, and through
	/// SendSelectBallEvent by other code.
	/// </summary>
	public delegate void InventoryItemSelected(int item);
	public static event InventoryItemSelected OnInventoryItemSelected;

	/// <summary>
	/// Raised with the level number whenever a different level button becomes centered.
	/// </summary>
	public delegate void LevelButtonFocused(int _level);
	public static event LevelButtonFocused OnLevelButtonFocused;

	/// <summary>
	/// Raised with the item's gameMode value whenever a different endless item becomes centered,
	/// even for values other than 1 and 2.
	/// </summary>
	public delegate void GamemodeButtonFocused(int _gamemode);
	public static event GamemodeButtonFocused OnGamemodeButtonFocused;
	
	/// <summary>
	/// uiRoot supplies pixelSizeAdjustment for grid sizes and takes the landscape manualHeight.
	/// uiCameraRoot is switched off while a message is shown so the menus behind stop taking input.
	/// </summary>
	public UIRoot uiRoot;
	public UICamera uiCameraRoot;
	
	[Header("Menus")]
	public GameObject menuMain;
	public GameObject menuMenu;
	public GameObject menuGameEnd;
	public GameObject menuCalibration;
	
	/// <summary>
	/// Hidden while playing, in settings and in the inventory, and shown again when returning to
	/// the main screen or the game end.
	/// </summary>
	public GameObject menuNoAdsButton;
	/// <summary>
	/// Toggled by DisableNoAdsButton and EnableNoAdsButton. GetStatus reports its enabled state.
	/// </summary>
	public UIButton btnShopButton;
	/// <summary>
	/// Badge that shows how many inventory items were newly unlocked. Opening the inventory clears
	/// it.
	/// </summary>
	public GameObject shopNotification;
	public UILabel uilabelShopNotification;
	
	public UIButton buttonAchievements;
	public UIButton buttonLeaderboards;
	
	[Header("Transitions")]
	public GameObject goTransition;
	public UIPanel uipanelTransition;

	[Header("General buttons")]
	public GameObject buttonSettings;
	public GameObject buttonBack;
	
	[Header("Submenus")]
	public GameObject submenuFrontpage;
	public GameObject submenuEndless;
	public GameObject submenuLevels;
	
	[Header("In App")]
	public GameObject menuInApp;
	public GameObject buttonRemoveAdsBuy;
	public GameObject labelRemoveAdsBuy;
	public GameObject labelRemoveAdsWatch;
	public UIButton buttonBuy;
	public UILabel labelIconButtonBuy;
	public UILabel labelButtonBuy;
	public UISprite uispriteButtonRemoveAdsBuy;
	public GameObject buttonRemoveAdsWatch;
	public UIButton buttonWatch;
	public UILabel labelButtonWatch;
	public GameObject menuInAppRestoreButton;

	[Header("Watch video")]
	public GameObject menuWatchVideo;
	public UILabel labelMenuWatchVideoMessage;
	
	[Header("Continue game")]
	public GameObject menuContinueGame;
	public UILabel uilabelMenuContinueCountdown;
	/// <summary>
	/// True only while AnimateContinueCountdown runs, so the two handlers that close the continue
	/// offer stop the coroutine only when one is active.
	/// </summary>
	bool menuContinueCountdownActive;
	
	[Header("Submenu Endless")]
	public GameObject goEndlessGrid;
	/// <summary>
	/// Cached in Awake from goEndlessGrid. PlayGameModeEndlessClicked reads its centeredObject to
	/// learn which endless mode is under the centre.
	/// </summary>
	UICenterOnChild uicenteronchildEndless;
	public UIScrollView uiscrollviewEndless;
	public UICenterOnChild menuEndlessCenterOnchild;
	/// <summary>
	/// Last item handled by OnCenterEndless. Equal objects skip the handler's work, so setting this
	/// to null first forces a refresh.
	/// </summary>
	GameObject goFocusedEndlessItem;
	public UILabel labelEndlessModeHighscore;
	
	[Header("Submenu Levels")]
	public GameObject goLevelsGrid;
	/// <summary>
	/// Cached in Awake. InitLevelMenu sets repositionNow on it after adding the level buttons.
	/// </summary>
	UIGrid uigridLevelsGrid;
	public UIScrollView uiscrollviewLevels;
	/// <summary>
	/// Last centered level button. PlayGameModeLevelsClicked reads the level from it, so a level
	/// must have been centered before play is pressed.
	/// </summary>
	GameObject goFocusedLevelItem;
	public UICenterOnChild menuLevelsCenterOnchild;
	public GameObject prefabLevelButton;
	public GameObject levelsModeHighscore;
	public GameObject levelsModeHighscoreTitle;
	public UIButton uibuttonLevelsPlay;
	public UISprite spriteLevelsPlayIcon;
	public UILabel labelLevelsModeHighscore;
	
	[Header("Inventory")]
	public GameObject menuInventory;
	public UICenterOnChild menuInventoryCenterOnchild;
	/// <summary>
	/// Last centered inventory item. Purchase and click handlers read its
	/// InventoryItemContainerScript, and OnInventoryInitialized nulls it to force a refresh.
	/// </summary>
	GameObject goFocusedInventoryItem;
	public UILabel labelInventoryTitle;
	public UILabel labelInventoryDescription;
	public GameObject goInventoryOrText;
	public GameObject buttonInventoryItemAction;
	public UIButton uibuttonInventoryItemAction;
	public GameObject spriteInventoryItemActionIcon;
	public UISprite uispriteInventoryItemActionIcon;
	public UILabel uilabelInventoryItemActionValue;
	public GameObject menuInventoryItemUnlocked;
	/// <summary>
	/// Id shown in the unlocked-item popup. Zero means nothing is pending, and
	/// UnlockedInventoryItemClicked resets it to 0.
	/// </summary>
	int unlockedInventoryItem;
	public UILabel labelInventoryItemUnlockedName;
	/// <summary>
	/// The "or" text sits at y 258 under the price of an unbought item. It moves to y 145 when the
	/// remove-ads entry shows both its buy and its watch buttons.
	/// </summary>
	Vector3 goInventoryOrTextPositionStandard = new Vector3(0, 258f, 0);
	Vector3 goInventoryOrTextPositionNoAds = new Vector3(0, 145f, 0);
	public GameObject goInventoryItemUnlockedObject;

	[Header("Record")]
	public GameObject menuRecord;
	public GameObject buttonRecord;
	/// <summary>
	/// Enabled only while recording. OnRecordingStopped disables it and resets the button colour it
	/// was animating.
	/// </summary>
	public TweenColor tweenColorCameraButtonIcon;
	
	public GameObject spriteRecordStart;
	public GameObject spriteRecordStop;
	public UILabel uilabelButtonRecord;
	public UIToggle buttonMicrophone;
	
	[Header("Instructions")]
	public GameObject menuInstructions;
	public UILabel labelInstructionsText;

	[Header("Scroll views")]
	public UIScrollView menuMenuScrollView;
	public UICenterOnChild menuMenuCenterOnchild;

	[Header("Game end")]
	public UISprite uispriteGameEndBackgroundLine;
	public GameObject groupGameEndLevelCompleted;
	public GameObject groupGameEndLevelFailed;
	public GameObject groupGameEndEndless;
	
	public UIWidget groupGameEndSocialButtons;
	public GameObject buttonGameEndTwitter;
	public GameObject buttonGameEndGameCenter;
	public GameObject buttonGameEndFacebook;
	
	public GameObject buttonGameEndPlayAgain;
	public GameObject buttonGameEndNextLevel;
	public UIButton btnGameEndPlay;
	public UISprite spriteBtnGameEndPlay;
	
	public UILabel labelGameEndTitle;
	
	public UILabel labelGameEndLevelCompletedScore;
	public UILabel labelGameEndLevelCompletedBestTitle;
	public UILabel labelGameEndLevelCompletedBest;
	public GameObject gameEndLevelCompletedStarLeft;
	public GameObject gameEndLevelCompletedStarCenter;
	public GameObject gameEndLevelCompletedStarRight;
	
	public UILabel labelGameEndLevelFailedScore;
	
	public UILabel labelGameEndEndlessScore;
	public UILabel labelGameEndEndlessBestTitle;
	public UILabel labelGameEndEndlessBest;

	[Header("Labels and sprites")]
	public UILabel labelInGameTime;
	public GameObject labelCalibrating;
	public GameObject labelCountdown;
	public UILabel uilabelCountdown;
	public UILabel labelMenuTitle;
	public GameObject menuMenuSwipeForMore;
	
	[Header("Log in")]
	public GameObject buttonLogIn;
	public UISprite spriteLogIn;
	public UILabel labelLogIn;
	
	[Header("Settings buttons")]
	public UIToggle buttonMusic;
	public UIToggle buttonSound;
	public UIToggle buttonShadows;
	public UIToggle buttonBackground;
	public UIToggle buttonBattery;
	public GameObject buttonCalibrationAutomaticIndicator;
	public GameObject buttonCalibrationManualIndicator;
	public UISlider sliderSensitivity;
	
	[Header("Lights and particles")]
	public Light mainLight;
	
	[Header("Message")]
	public Camera cameraUIMessage;
	public GameObject panelMessage;
	public UILabel labelMessage;
	
	/// <summary>
	/// Loaded in Start from the keys "instructions1" and "instructions2". InstructionsOkClicked
	/// sets the flag for the current endless mode and saves it.
	/// </summary>
	bool playerHasSeenInstructions1;
	bool playerHasSeenInstructions2;
	
	public UIGrid gridMenuMenu;
	public UICenterOnChild uicenteronchildMenuMenu;
	/// <summary>
	/// Settings page from 1 to 4, set by setMenuMenuPage. WaitAndRefreshUI scrolls back to it after
	/// an orientation change resizes the pages.
	/// </summary>
	int currentMenuMenuPage = 1;
	public Transform menuMenuFirstChild;
	
	/// <summary>
	/// One script per level, created by InitLevelMenu in the order returned by GetLevels. It stays
	/// null until then, and the unlock and star handlers skip their work while it is null.
	/// </summary>
	LevelButtonScript[] levelButtonScripts;
	
	/// <summary>
	/// Kept so that a game over delayed by the continue offer, whether declined or timed out, still
	/// reports the reason the player stopped with.
	/// </summary>
	int gameStoppedReason;
	
	/// <summary>
	/// Reset in PlayGame and set when the continue offer is shown, so a run gets at most one offer.
	/// </summary>
	bool hasUsedContinue;
	
	/// <summary>
	/// Relative name passed to Application.CaptureScreenshot. GetScreenshotPath looks for it under
	/// Application.persistentDataPath.
	/// </summary>
	string screenshotFileName = "tiltagon-screenshot.png";
	
	/// <summary>
	/// Filled by the UpdateGameEndMenu variants. The share buttons skip posting while these are
	/// still empty.
	/// </summary>
	string titleFacebook = string.Empty;
	string textFacebook = string.Empty;
	
	string textTwitter = string.Empty;
	
	/// <summary>
	/// Seconds each cover fade takes, shared by every LeanTween.value call in this class.
	/// </summary>
	float timeTransition = 0.35f;
	
	/// <summary>
	/// gameMode starts at 1. calibration is 1 for automatic and 2 for manual, and InitSettings
	/// restores it from storage.
	/// </summary>
	int gameMode = 1;
	int calibration = 1;

	/// <summary>
	/// Runs before Start, so the guard flags and cached grid components exist before any click or
	/// onCenter callback can use them.
	/// </summary>
	void Awake () {

		// initialize manager state stuff
		int managerStatesCount = System.Enum.GetNames(typeof(ManagerState)).Length;
		// Sized from the number of ManagerState names, 4 here, so every member cast to int is a
		// valid index. A new enum member grows the array with no further change.
		managerState = new bool[managerStatesCount];
		for (int i = 0; i < managerState.Length; i ++ ) {
			managerState[i] = false;
		}

		uigridLevelsGrid = goLevelsGrid.GetComponent<UIGrid>();
		uicenteronchildEndless = goEndlessGrid.GetComponent<UICenterOnChild>();
		
		DisableAchievementButtons();
	}

	/// <summary>
	/// Events can only be invoked from inside their declaring class, so this wrapper lets other
	/// components raise OnInventoryItemSelected. With no listeners it does nothing.
	/// </summary>
	public void SendSelectBallEvent(int _selectedItemId) {
		if (OnInventoryItemSelected != null) {
			OnInventoryItemSelected(_selectedItemId);
		}
	}

	/// <summary>
	/// Order matters here. Settings are restored before the center callbacks are wired, and the
	/// orientation layout runs before the localized texts are built.
	/// </summary>
	void Start () {

		EnableOrientationChange();

		InitSettings();
		
		// NGUI calls these onCenter delegates whenever a scroll view settles on a child. Each
		// handler compares the object with its cached focus so it reacts once per change.
		menuMenuCenterOnchild.onCenter = OnCenterMenuMenu;
		menuInventoryCenterOnchild.onCenter = OnCenterInventory;
		menuLevelsCenterOnchild.onCenter = OnCenterLevels;
		menuEndlessCenterOnchild.onCenter = OnCenterEndless;
		
		// Applies the layout once for the orientation at launch. Later changes arrive through
		// OnOrientationChanged.
		if (Manager.instance.generalManager.ScreenOrientationIsLandscape()) {
			SetOrientationToLandscape();
		} else {
			SetOrientationToPortrait();
		}

		// load language
		Localization.language = "English";

		playerHasSeenInstructions1 = Manager.instance.storageManager.LoadBool("instructions1");
		playerHasSeenInstructions2 = Manager.instance.storageManager.LoadBool("instructions2");
		
		// The same duration text fills both places. If GetVideoDisableTimeText returns "10", the
		// watch button reads "10" plus the localized Minutes word, and the NGUI colour tags in the
		// dialog highlight the duration and question mark.
		string videoDisableTimeText = Manager.instance.adManager.GetVideoDisableTimeText();
		labelButtonWatch.text = videoDisableTimeText + " " + Localization.Get("Minutes");
		labelMenuWatchVideoMessage.text = Localization.Get("WatchVideoMessageStart") + "\n[ff5e3a]" + videoDisableTimeText + " " + Localization.Get("Minutes") + "?[-]";
		
		// The restore button appears only while the inventory is open (ShowMenuInventory and
		// HideMenuInventory switch it). The game-end Game Center button stays hidden.
		NGUITools.SetActive(menuInAppRestoreButton, false);
		NGUITools.SetActive(buttonGameEndGameCenter, false);
	}

	/// <summary>
	/// Every subscription here has a matching removal in OnDisable. The events are static, so
	/// without the removal they would keep calling this component after it was disabled or
	/// destroyed.
	/// </summary>
	void OnEnable() {
		PlayerScript.OnGameStopped += OnGameStopped;
		GameManager.OnOrientationChanged += OnOrientationChanged;
		InAppPurchaseManager.OnPurchaseCompleted += OnPurchaseCompleted;
		InAppPurchaseManager.OnRemoveAdsInAppLoaded += OnRemoveAdsInAppLoaded;
		AdManager.OnVideoAdViewed += OnVideoAdViewed;
		AdManager.OnVideoAdToContinueGameViewed += OnVideoAdToContinueGameViewed;
		AdManager.OnVideoAdDisableTimeEnded += OnVideoAdDisableTimeEnded;
		LeaderboardsManager.OnLeaderboardLoggedIn += OnLeaderboardLoggedIn;
		LeaderboardsManager.OnLeaderboardLoggedOut += OnLeaderboardLoggedOut;
		GameManager.OnBackButtonClicked += OnBackButtonClicked;
		LevelManager.OnLevelDataInitialized += OnLevelDataInitialized;
		LevelManager.OnActivateLevel += OnActivateLevel;
		LevelManager.OnLevelUnlocked += OnLevelUnlocked;
		LevelManager.OnLevelDataUpdated += OnLevelDataUpdated;
		GoalTriggerScript.OnGoalTriggerTouched += OnGoalTriggerTouched;
		InventoryManager.OnInventoryInitialized += OnInventoryInitialized;
		InventoryManager.OnInventoryItemsUnlocked += OnInventoryItemsUnlocked;
	}

	void OnDisable() {
		PlayerScript.OnGameStopped -= OnGameStopped;
		GameManager.OnOrientationChanged -= OnOrientationChanged;
		InAppPurchaseManager.OnPurchaseCompleted -= OnPurchaseCompleted;
		InAppPurchaseManager.OnRemoveAdsInAppLoaded -= OnRemoveAdsInAppLoaded;
		AdManager.OnVideoAdViewed -= OnVideoAdViewed;
		AdManager.OnVideoAdToContinueGameViewed -= OnVideoAdToContinueGameViewed;
		AdManager.OnVideoAdDisableTimeEnded -= OnVideoAdDisableTimeEnded;
		LeaderboardsManager.OnLeaderboardLoggedIn -= OnLeaderboardLoggedIn;
		LeaderboardsManager.OnLeaderboardLoggedOut -= OnLeaderboardLoggedOut;
		GameManager.OnBackButtonClicked -= OnBackButtonClicked;
		LevelManager.OnLevelDataInitialized -= OnLevelDataInitialized;
		LevelManager.OnActivateLevel -= OnActivateLevel;
		LevelManager.OnLevelUnlocked -= OnLevelUnlocked;
		LevelManager.OnLevelDataUpdated -= OnLevelDataUpdated;
		GoalTriggerScript.OnGoalTriggerTouched -= OnGoalTriggerTouched;
		InventoryManager.OnInventoryInitialized -= OnInventoryInitialized;
		InventoryManager.OnInventoryItemsUnlocked -= OnInventoryItemsUnlocked;
	}

	
	void OnApplicationQuit() {
	}
	
	
	/* EVENT HANDLERS */

	// called when centering on page in menu menu
	void OnCenterMenuMenu(GameObject centerObject) {
		
		if (centerObject.name == "Settings1") {
			
			setMenuMenuPage(1);
			
		} else if (centerObject.name == "Settings2") {
			
			setMenuMenuPage(2);
			
		} else if (centerObject.name == "Settings3") {
			
			setMenuMenuPage(3);
			
		} else if (centerObject.name == "Settings4") {
			
			setMenuMenuPage(4);
			
		}
	}
	
	/// <summary>
	/// An empty id is ignored, and nothing changes unless the inventory is on screen. The
	/// remove-ads id disables its buy button and hides its price. An id matching the focused item
	/// switches that item to the play icon, like an owned item.
	/// </summary>
	void OnPurchaseCompleted(string _id) {

		if (_id != string.Empty) {
			
			if (menuInventory.activeSelf) {

				// Reads the focused item before the id checks, so a purchase reported while the
				// inventory is open needs goFocusedInventoryItem to be set. OnInventoryInitialized
				// sets it when the inventory opens.
				InventoryItemContainerScript itemContainerScript = goFocusedInventoryItem.GetComponent<InventoryItemContainerScript>();
				string noAdsIapId = Manager.instance.inAppPurchaseManager.GetIapIdNoAds();
				
				if (_id == noAdsIapId) {
					
					// hide price
					labelIconButtonBuy.text = string.Empty;
					
					NGUITools.SetActive(uispriteButtonRemoveAdsBuy.gameObject, true);
					
					// disable buy button
					buttonBuy.isEnabled = false;
					
				} else if (itemContainerScript.iapId == _id) {
					
					// show play icon
					labelInventoryDescription.text = string.Empty;
					uilabelInventoryItemActionValue.text = string.Empty;
					uispriteInventoryItemActionIcon.spriteName = "icon-play";
					NGUITools.SetActive(spriteInventoryItemActionIcon, true);
					NGUITools.SetActive(goInventoryOrText, false);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when the same item is re-centered. Otherwise it raises the focus event, sets
	/// the title and builds one of two layouts: the remove-ads entry with buy and watch options, or
	/// a regular item with a single action button that shows play when owned and the price when
	/// not.
	/// </summary>
	void OnCenterInventory(GameObject centerObject) {
		
		if (centerObject != goFocusedInventoryItem) {
			
			goFocusedInventoryItem = centerObject;
			
			InventoryItemContainerScript _script = centerObject.GetComponent<InventoryItemContainerScript>();

			if (OnInventoryItemFocused != null) {
				OnInventoryItemFocused(_script.id);
			}

			labelInventoryTitle.text = _script.title;

			// The remove-ads item shows both purchase paths, so the single action button is hidden
			// and the "or" text moves up to its no-ads position.
			if (_script.id == Manager.instance.inventoryManager.GetInventoryItemNoAdsId()) {

				labelInventoryDescription.text = _script.description;
			
				// show/hide stuff
				NGUITools.SetActive(buttonInventoryItemAction, false);
				NGUITools.SetActive(buttonRemoveAdsBuy, true);
				NGUITools.SetActive(buttonRemoveAdsWatch, true);
				NGUITools.SetActive(labelRemoveAdsBuy, true);
				NGUITools.SetActive(labelRemoveAdsWatch, true);

				// reposition
				goInventoryOrText.transform.localPosition = goInventoryOrTextPositionNoAds;
				NGUITools.SetActive(goInventoryOrText, true);

				// A remove-ads purchase already made keeps its buy button disabled with no price,
				// matching what OnPurchaseCompleted sets right after buying.
				if (Manager.instance.inAppPurchaseManager.HasPurchased(_script.iapId)) {
					
					// hide price
					labelIconButtonBuy.text = string.Empty;

					NGUITools.SetActive(uispriteButtonRemoveAdsBuy.gameObject, true);
					
					// disable buy button
					buttonBuy.isEnabled = false;

				}

			} else {

				// show/hide stuff
				NGUITools.SetActive(buttonRemoveAdsBuy, false);
				NGUITools.SetActive(buttonRemoveAdsWatch, false);
				NGUITools.SetActive(labelRemoveAdsBuy, false);
				NGUITools.SetActive(labelRemoveAdsWatch, false);
			
				NGUITools.SetActive(buttonInventoryItemAction, true);

				// Owned items drop the description and price and show the play icon, so clicking
				// them selects the item in InventoryItemClicked.
				if (_script.owned) {

					labelInventoryDescription.text = string.Empty;
					uilabelInventoryItemActionValue.text = string.Empty;
					uispriteInventoryItemActionIcon.spriteName = "icon-play";
					NGUITools.SetActive(spriteInventoryItemActionIcon, true);
					NGUITools.SetActive(goInventoryOrText, false);

				} else {

					// price
					labelInventoryDescription.text = _script.description;
					// An empty price string is shown as "-" so the button never renders blank.
					string price = Manager.instance.inAppPurchaseManager.GetPriceStringByIapId(_script.iapId);
					if (price == string.Empty) {
						uilabelInventoryItemActionValue.text = "-";
					} else {
						uilabelInventoryItemActionValue.text = price;
					}

					// reposition
					NGUITools.SetActive(spriteInventoryItemActionIcon, false);
					goInventoryOrText.transform.localPosition = goInventoryOrTextPositionStandard;
					NGUITools.SetActive(goInventoryOrText, true);

				}
			}
		}
	}

	/// <summary>
	/// Does nothing when the same button is re-centered. The loop only confirms the centered object
	/// is a child of the levels grid before the play button and best time are updated.
	/// </summary>
	void OnCenterLevels(GameObject centerObject) {
		
		if (centerObject != goFocusedLevelItem) {
			
			goFocusedLevelItem = centerObject;

			LevelButtonScript _script = centerObject.GetComponent<LevelButtonScript>();
			
			if (OnLevelButtonFocused != null) {
				OnLevelButtonFocused(_script.level);
			}

			foreach (Transform child in goLevelsGrid.transform) {
				if (child.gameObject == centerObject) {
					
					// A locked level disables play, swaps in the lock icon and shows "-" for the
					// best time. MakePixelPerfect resizes the sprite to the new icon's native size
					// after each swap.
					if (_script.GetLocked()) {
						uibuttonLevelsPlay.isEnabled = false;
						spriteLevelsPlayIcon.spriteName = "icon-lock";
						spriteLevelsPlayIcon.MakePixelPerfect();
						labelLevelsModeHighscore.text = "-";

					} else {
						uibuttonLevelsPlay.isEnabled = true;
						spriteLevelsPlayIcon.spriteName = "icon-play";
						spriteLevelsPlayIcon.MakePixelPerfect();

						labelLevelsModeHighscore.text = Manager.instance.levelManager.GetPlayerTimeForLevel(_script.level);
					}
				}
			}
		}
	}

	/// <summary>
	/// The best score label updates for any centered endless item. gameMode and OnGameModeChanged
	/// change only for items whose mode is 1 or 2, so other values leave the previous mode in
	/// place.
	/// </summary>
	void OnCenterEndless(GameObject centerObject) {
		
		if (centerObject != goFocusedEndlessItem) {
			
			goFocusedEndlessItem = centerObject;
			
			LevelButtonScript _script = centerObject.GetComponent<LevelButtonScript>();

			if (OnGamemodeButtonFocused != null) {
				OnGamemodeButtonFocused(_script.gameMode);
			}

			foreach (Transform child in goEndlessGrid.transform) {
				if (child.gameObject == centerObject) {

					labelEndlessModeHighscore.text = Manager.instance.gameManager.GetPlayerBest(_script.gameMode).ToString();

					if (_script.gameMode == 1 || _script.gameMode == 2) {
						
						gameMode = _script.gameMode;
						
						if (OnGameModeChanged != null) {
							OnGameModeChanged(_script.gameMode);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Called with the store price. It replaces the buy button's label directly and does no
	/// formatting.
	/// </summary>
	void OnRemoveAdsInAppLoaded(string _price) {
		// show price in button
		labelIconButtonBuy.text = _price;
	}


	/// <summary>
	/// The watch button stays disabled and reads "Activated" until OnVideoAdDisableTimeEnded
	/// restores it.
	/// </summary>
	void OnVideoAdViewed() {
		buttonWatch.isEnabled = false;
		labelButtonWatch.text = Localization.Get("Activated");
	}

	/// <summary>
	/// The continue and game-end menus are hidden first so the countdown runs over the frozen game
	/// scene. The coroutine is started by name, like the other countdown in this class.
	/// </summary>
	void OnVideoAdToContinueGameViewed() {
		HideBackButton();
		NGUITools.SetActive(menuContinueGame, false);
		NGUITools.SetActive(menuGameEnd, false);

		StartCoroutine("ShowCountdownToGameContinue");
	}

	/// <summary>
	/// Time.timeScale goes back to 1 first, because OnGameStopped froze it when offering the
	/// continue and WaitForSeconds counts scaled time. At 0 the waits would never end. The
	/// countdown shows 3, 2, 1 at 0.75-second steps, 2.25 seconds in total, then raises
	/// OnGameContinued and hides the label.
	/// </summary>
	IEnumerator ShowCountdownToGameContinue() {
		Time.timeScale = 1;
		uilabelCountdown.text = "3";
		NGUITools.SetActive(labelCountdown, true);
		yield return new WaitForSeconds(.75f);
		uilabelCountdown.text = "2";
		yield return new WaitForSeconds(.75f);
		uilabelCountdown.text = "1";
		yield return new WaitForSeconds(.75f);
		if (OnGameContinued != null) {
			OnGameContinued();
		}
		NGUITools.SetActive(labelCountdown, false);
	}

	/// <summary>
	/// Re-enables watching and rebuilds the label from the current duration text, as Start does.
	/// </summary>
	void OnVideoAdDisableTimeEnded() {
		buttonWatch.isEnabled = true;
		labelButtonWatch.text = Manager.instance.adManager.GetVideoDisableTimeText() + " " + Localization.Get("Minutes");
	}

	/// <summary>
	/// Login state only changes the button label and calls the achievement-button helpers. The
	/// log-in toggle itself lives in LeaderboardsManager.ToggleLogIn.
	/// </summary>
	void OnLeaderboardLoggedIn() {
		labelLogIn.text = Localization.Get("LogOut");
		EnableAchievementButtons();
	}

	void OnLeaderboardLoggedOut() {
		labelLogIn.text = Localization.Get("LogIn");
		DisableAchievementButtons();
	}

	
	/// <summary>
	/// Plays the back sound, then runs the same routine as the device back button event, so both
	/// paths close the same screen.
	/// </summary>
	public void BackClicked() {
		if (OnPlaySoundButtonBack != null) {
			OnPlaySoundButtonBack();
		}
		OnBackButtonClicked();
	}

	/// <summary>
	/// Checks run from overlays down to base screens, and only the first active menu in this order
	/// reacts. Reordering the checks changes which screen closes when several are active at once.
	/// The record menu swallows back, and back on the main frontpage quits the application.
	/// </summary>
	void OnBackButtonClicked() {

		if (menuInApp.activeSelf) {
			HideMenuInApp();

		} else if (menuWatchVideo.activeSelf) {
			WatchVideoNoClicked();
			
		} else if (menuInventory.activeSelf) {
			HideMenuInventory();

		} else if (menuContinueGame.activeSelf) {
			HideMenuContinueGame();
			
		} else if (menuRecord.activeSelf) {
			// do nothing
			
		} else if (menuMenu.activeSelf) {
			MenuBackClicked();
			
		} else if (menuGameEnd.activeSelf) {
			GameEndReturnToMainMenuClicked();
			
		} else if (menuCalibration.activeSelf) {
			CalibrationExitClicked();
			
		} else if (menuMain.activeSelf) {
			if (submenuEndless.activeSelf) {
				EndlessBackClicked();
				
			} else if (submenuLevels.activeSelf) {
				LevelsBackClicked();

			} else if (submenuFrontpage.activeSelf) {
				Application.Quit();
			}
		}
	}
	
	/// <summary>
	/// Page 1 always rewrites the title, so InitMenu can reset it. Other pages are rewritten only
	/// when the page changes. Calling with 3 from page 1 sets the Soundtrack title, and calling
	/// with 3 again does nothing. A value outside 1 to 4 is stored but leaves the title as it was.
	/// </summary>
	void setMenuMenuPage(int _page) {
		
		if (_page == 1 || currentMenuMenuPage != _page) {
			
			currentMenuMenuPage = _page;
			
			switch (_page) {
			case 1:
				labelMenuTitle.text = Localization.Get("Settings");
				break;
			case 2:
				labelMenuTitle.text = Localization.Get("Credits");
				break;
			case 3:
				labelMenuTitle.text = Localization.Get("Soundtrack");
				break;
			case 4:
				labelMenuTitle.text = Localization.Get("MoreGames");
				break;
			}

		}
	}
	
	/// <summary>
	/// Both the startup call in Start and this event handler pick the layout from GeneralManager's
	/// current orientation test.
	/// </summary>
	void OnOrientationChanged() {
		if (Manager.instance.generalManager.ScreenOrientationIsLandscape()) {
			SetOrientationToLandscape();
		} else {
			SetOrientationToPortrait();
		}
	}
	
	/// <summary>
	/// Each settings page is twice the screen width and one screen height in UI units, because
	/// pixelSizeAdjustment converts screen pixels to NGUI units. For example, 1080 pixels wide at
	/// an adjustment of 1 gives cells 2160 wide. The main camera's field of view is 50 in portrait
	/// and 38 in landscape.
	/// </summary>
	void SetOrientationToPortrait() {
		uiRoot.BroadcastMessage("Refresh");
		gridMenuMenu.cellWidth = Screen.width * uiRoot.pixelSizeAdjustment * 2;
		gridMenuMenu.cellHeight = Screen.height * uiRoot.pixelSizeAdjustment;
		StartCoroutine("WaitAndRefreshUI");
		Camera.main.fieldOfView = 50;
		Manager.instance.analyticsManager.LogEvent("Orientation_Portrait");
	}
	
	void SetOrientationToLandscape() {
		// The fixed virtual height is set before the Refresh broadcast so the widgets re-anchor
		// against it.
		uiRoot.manualHeight = 860;
		uiRoot.BroadcastMessage("Refresh");
		gridMenuMenu.cellWidth = Screen.width * uiRoot.pixelSizeAdjustment * 2;
		gridMenuMenu.cellHeight = Screen.height * uiRoot.pixelSizeAdjustment;
		StartCoroutine("WaitAndRefreshUI");
		Camera.main.fieldOfView = 38;
		Manager.instance.analyticsManager.LogEvent("Orientation_Landscape");
	}
	
	/// <summary>
	/// Repositions the grid with the new cell sizes, then waits one frame for NGUI to lay it out.
	/// If settings are open on page 2 or later, it springs the scroll panel back to that page: page
	/// 3 with 2160-unit cells targets x = -4320, at spring strength 20.
	/// </summary>
	IEnumerator WaitAndRefreshUI() {
		gridMenuMenu.Reposition();
		yield return null;
		if (menuMenu.activeInHierarchy) {
			if (currentMenuMenuPage > 1) {
				SpringPanel.Begin(menuMenuScrollView.panel.cachedGameObject, new Vector3(-gridMenuMenu.cellWidth * (currentMenuMenuPage-1), 0, 0), 20);
			}
		}
	}

	/// <summary>
	/// Allows all four orientations and hands control back to automatic rotation. It is called at
	/// startup, at game over and when leaving calibration.
	/// </summary>
	public void EnableOrientationChange() {
		
		bool _allow = true;
		Screen.autorotateToLandscapeRight = _allow;
		Screen.autorotateToLandscapeLeft = _allow;
		Screen.autorotateToPortraitUpsideDown = _allow;
		Screen.autorotateToPortrait = _allow;

		Screen.orientation = ScreenOrientation.AutoRotation;
	}

	/// <summary>
	/// Reads the current orientation before turning autorotation off, then assigns it explicitly,
	/// so the screen stays locked the way it is held during play and manual calibration.
	/// </summary>
	public void DisableOrientationChange() {

		ScreenOrientation _orientation = Screen.orientation;

		bool _allow = false;
		Screen.autorotateToLandscapeRight = _allow;
		Screen.autorotateToLandscapeLeft = _allow;
		Screen.autorotateToPortraitUpsideDown = _allow;
		Screen.autorotateToPortrait = _allow;

		Screen.orientation = _orientation;
	}

	bool DeviceIsOld() {
		bool _old = false;
		
		return _old;
	}
	
	/// <summary>
	/// For each setting, a missing key gets its default written to storage and an existing key is
	/// loaded. Defaults are automatic calibration, sensitivity 0.5, music, sound, shadows and
	/// background on, and battery saving off. The toggles are then set and each Set…State call
	/// saves and applies the value again.
	/// </summary>
	void InitSettings() {
		
		calibration = 1;
		float sensitivity = .5f;
		bool _music = false;
		bool _sound = false;
		bool _shadows = false;
		bool _background = false;
		bool _battery = false;
		
		// calibration
		if (!Manager.instance.storageManager.HasInt("settingsCalibration")) {
			// save data
			Manager.instance.storageManager.SaveInt("settingsCalibration", calibration);
			// set input manager
			Manager.instance.inputManager.SetZeroAcceleration(Input.acceleration);
		} else {
			// A stored 1 takes the current device tilt as zero. A stored 2 uses the saved zero
			// vector only if one exists. A stored 2 without a vector, or any other stored value,
			// leaves calibration at 1 and sets no zero here.
			int _calibrationtype = Manager.instance.storageManager.LoadInt("settingsCalibration");
			if (_calibrationtype == 1) {
				// set input manager
				Manager.instance.inputManager.SetZeroAcceleration(Input.acceleration);
			} else if (_calibrationtype == 2 && Manager.instance.storageManager.HasVector3("settingsZeroCalibration")) {
				calibration = 2;
				// set input manager
				Manager.instance.inputManager.SetZeroAcceleration(Manager.instance.storageManager.LoadVector3("settingsZeroCalibration"));
			}
		}
		
		// Raised after the choice is final, so listeners see 2 only when a saved manual zero was
		// actually applied.
		if (OnCalibrationSet != null) {
			OnCalibrationSet(calibration);
		}
		
		if (calibration == 1) {
			buttonCalibrationAutomaticIndicator.SetActive(true);
			buttonCalibrationManualIndicator.SetActive(false);
		} else {
			buttonCalibrationAutomaticIndicator.SetActive(false);
			buttonCalibrationManualIndicator.SetActive(true);
		}
		
		// sensitivity
		if (!Manager.instance.storageManager.HasFloat("settingsSensitivity")) {
			// save data
			Manager.instance.storageManager.SaveFloat("settingsSensitivity", sensitivity);
		} else {
			sensitivity = Manager.instance.storageManager.LoadFloat("settingsSensitivity");
		}
		
		// The slider and the input manager both get the same value, whether it is the default or
		// the loaded one.
		sliderSensitivity.value = sensitivity;
		Manager.instance.inputManager.SetSensitivity(sensitivity);
		
		// music
		if (!Manager.instance.storageManager.HasBool("settingsMusic")) {
			_music = true;
			Manager.instance.storageManager.SaveBool("settingsMusic", _music);
		} else {
			if (Manager.instance.storageManager.LoadBool("settingsMusic")) {
				_music = true;
			}
		}

		// sound
		if (!Manager.instance.storageManager.HasBool("settingsSound")) {
			_sound = true;
			Manager.instance.storageManager.SaveBool("settingsSound", _sound);
		} else {
			if (Manager.instance.storageManager.LoadBool("settingsSound")) {
				_sound = true;
			}
		}
		
		// shadows
		if (!Manager.instance.storageManager.HasBool("settingsShadows")) {
			_shadows = true;
			Manager.instance.storageManager.SaveBool("settingsShadows", _shadows);
		} else {
			if (Manager.instance.storageManager.LoadBool("settingsShadows")) {
				_shadows = true;
			} else {
				_shadows = false;
			}
		}
		
		// background
		if (!Manager.instance.storageManager.HasBool("settingsBackground")) {
			_background = true;
			Manager.instance.storageManager.SaveBool("settingsBackground", _background);
		} else {
			if (Manager.instance.storageManager.LoadBool("settingsBackground")) {
				_background = true;
			} else {
				_background = false;
			}
		}

		// battery
		if (!Manager.instance.storageManager.HasBool("settingsBattery")) {
			_battery = false;
			Manager.instance.storageManager.SaveBool("settingsBattery", _battery);
		} else {
			if (Manager.instance.storageManager.LoadBool("settingsBattery")) {
				_battery = true;
			} else {
				_battery = false;
			}
		}

		// load data
		buttonMusic.value = _music;
		buttonSound.value = _sound;
		buttonShadows.value = _shadows;
		buttonBackground.value = _background;
		buttonBattery.value = _battery;

		// sync
		SetMusicState(_music);
		SetSoundState(_sound);
		SetShadowsState(_shadows);
		SetBackgroundState(_background);
		SetBatteryState(_battery);
		
	}
	
	/// <summary>
	/// Each setter saves the value first, then applies it: music and sound go to AudioManager,
	/// shadows to the main light, battery to the frame rate. The background setter only saves.
	/// </summary>
	void SetMusicState(bool _state) {
		// save data
		Manager.instance.storageManager.SaveBool("settingsMusic", _state);
		
		// sync
		Manager.instance.audioManager.SetMusic(_state);
	}
	
	void SetSoundState(bool _state) {
		// save data
		Manager.instance.storageManager.SaveBool("settingsSound", _state);
		
		// sync
		Manager.instance.audioManager.SetSound(_state);
	}
	
	/// <summary>
	/// Switches the main light between hard shadows and no shadows. There is no soft shadow option.
	/// </summary>
	void SetShadowsState(bool _state) {
		// save data
		Manager.instance.storageManager.SaveBool("settingsShadows", _state);
		
		// if state is true (1), set hard shadows otherwise (0) no shadows
		if (_state) {
			mainLight.shadows = LightShadows.Hard;
		} else {
			mainLight.shadows = LightShadows.None;
		}
	}
	
	void SetBackgroundState(bool _state) {
		Manager.instance.storageManager.SaveBool("settingsBackground", _state);
	}

	/// <summary>
	/// Battery saving caps the target frame rate at 30, otherwise at 60.
	/// </summary>
	void SetBatteryState(bool _state) {
		Manager.instance.storageManager.SaveBool("settingsBattery", _state);

		if (_state) {
			Application.targetFrameRate = 30;
		} else {
			Application.targetFrameRate = 60;
		}
	}

	/// <summary>
	/// Reads the toggle rather than storage. InstructionsOkClicked uses it to decide whether to
	/// rebuild the background.
	/// </summary>
	public bool GetBackground() {
		return buttonBackground.value;
	}
	
	/* ![[ CALIBRATION NAVIGATION ]!] */
	
	public void CalibrationExitClicked() {
		
		if (!managerState[(int)ManagerState.MenuAnimating]) {
			
			managerState[(int)ManagerState.MenuAnimating] = true;
			
			EnableOrientationChange();
			
			// trigger event
			if (OnManualCalibrationEnded != null) {
				OnManualCalibrationEnded();
			}
			
			ShowTransition();
			HideCalibration();
			
			// The cover panel fades from alpha 1 to 0 over 0.35 s with a cubic ease. MenuAnimating
			// is cleared only by tween completion callbacks like this one, so a cancelled fade
			// would leave these guarded menus blocked.
			LeanTween.value(this.gameObject, UpdateTransition, 1, 0, timeTransition).setOnComplete(MenuCalibrationToMenuMenuTweenInFinished).setEase(LeanTweenType.easeInOutCubic);
			InitMenu();

			Manager.instance.analyticsManager.LogEvent("Calibration_Exit");

		}
	}
	
	/// <summary>
	/// Recalibrates the accelerometer, then tells listeners. The manual-calibration screen's set
	/// button is wired to this handler.
	/// </summary>
	public void CalibrationSetClicked() {
		Manager.instance.inputManager.CalibrateAccelerometer();
		if (OnManualCalibrationSetClicked != null) {
			OnManualCalibrationSetClicked();
		}
	}


	/// <summary>
	/// Level buttons are built only once LevelManager reports its data is ready.
	/// </summary>
	void OnLevelDataInitialized() {
		InitLevelMenu();
	}

	/// <summary>
	/// Level runs start here. The mode switches to 3, listeners are told, then PlayGame shows the
	/// HUD and raises OnGameStarted.
	/// </summary>
	void OnActivateLevel(int _level) {
		gameMode = 3;
		
		if (OnGameModeChanged != null) {
			OnGameModeChanged(gameMode);
		}
		
		PlayGame();
	}

	/// <summary>
	/// Unlocks every button whose level matches, and does nothing before InitLevelMenu has built
	/// the buttons.
	/// </summary>
	void OnLevelUnlocked(int _level) {

		if (levelButtonScripts != null) {
			
			int levelButtonCount = levelButtonScripts.Length;
			
			for (int i = 0; i < levelButtonCount; i ++) {
				if (levelButtonScripts[i].level == _level) {
					
					levelButtonScripts[i].SetLevelButtonLock(false);
				}
			}
		}
	}

	/// <summary>
	/// Updates the star icons on every button for that level, with the same null check as the
	/// unlock handler.
	/// </summary>
	void OnLevelDataUpdated(int _level, int _stars) {

		if (levelButtonScripts != null) {
			
			int levelButtonCount = levelButtonScripts.Length;
			
			for (int i = 0; i < levelButtonCount; i ++) {
				if (levelButtonScripts[i].level == _level) {
					
					levelButtonScripts[i].SetStarsIcons(_stars);
				}
			}
		}
	}

	/// <summary>
	/// Opens the inventory panel, then nulls the cached focus so OnCenterInventory rebuilds the
	/// labels even when the first item is the one focused last time.
	/// </summary>
	void OnInventoryInitialized(GameObject _firstItem) {
		
		NGUITools.SetActive(menuInventory, true);

		goFocusedInventoryItem = null;
		OnCenterInventory(_firstItem);
	}

	/// <summary>
	/// A count of 0 or less leaves the badge as it was. A positive count replaces the badge number.
	/// </summary>
	void OnInventoryItemsUnlocked(int _count) {
		
		if (_count > 0) {
			uilabelShopNotification.text = _count.ToString();
			NGUITools.SetActive(shopNotification, true);
		}
	}
	
	/// <summary>
	/// Switches the record button to its stop label, starts the icon colour tween and swaps the
	/// start and stop icons.
	/// </summary>
	void OnRecordingStarted()
	{
		uilabelButtonRecord.text = Localization.Get("Stop");
		
		// show recording tweens
		tweenColorCameraButtonIcon.enabled = true;
		
		// show proper camera icon
		NGUITools.SetActive(spriteRecordStart, false);
		NGUITools.SetActive(spriteRecordStop, true);
		
		Manager.instance.analyticsManager.LogEvent("Recording_Started");
	}
	
	void OnRecordingStartFailed(string error)
	{
		Manager.instance.analyticsManager.LogEvent("Recording_Start_Failed");
	}
	
	/// <summary>
	/// The colour tween can stop mid-colour, so the button sprite is reset to white after disabling
	/// it.
	/// </summary>
	void OnRecordingStopped()
	{
		uilabelButtonRecord.text = Localization.Get("Start");
		
		// hide recording tweens
		tweenColorCameraButtonIcon.enabled = false;
		
		// reset color
		buttonRecord.GetComponent<UISprite>().color = Color.white;
		
		// show proper camera icon
		NGUITools.SetActive(spriteRecordStart, true);
		NGUITools.SetActive(spriteRecordStop, false);
		
		Manager.instance.analyticsManager.LogEvent("Recording_Stopped");
	}

	/// <summary>
	/// Unmutes audio once the recording preview closes. The activity list is not used.
	/// </summary>
	void OnReplayRecordPreviewClosed(List<string> activityTypes)
	{
		Manager.instance.audioManager.Unmute();
	}

	/* ![[ MENU FUNCTIONS ]!] */

	/* GAMEMODE ENDLESS */
	
	public void PlayGameModeEndlessClicked() {
		
		if (!managerState[(int)ManagerState.PlayClicked]) {
			
			managerState[(int)ManagerState.PlayClicked] = true;

			if (OnPlaySoundButtonClick != null) {
				OnPlaySoundButtonClick();
			}
			
			if (gameMode != 1 || gameMode != 2) {

				// force onCenter update
				goFocusedEndlessItem = null;
				OnCenterEndless(uicenteronchildEndless.centeredObject);
			}
			
			PlayGame();
			Manager.instance.analyticsManager.LogEvent("Play_Mode_Endless");
			
		}
	}
	
	/* GAMEMODE LEVELS */
	
	public void PlayGameModeLevelsClicked() {

		if (!managerState[(int)ManagerState.PlayClicked]) {

			managerState[(int)ManagerState.PlayClicked] = true;

			if (OnPlaySoundButtonClick != null) {
				OnPlaySoundButtonClick();
			}

			// goFocusedLevelItem is set by OnCenterLevels, so a level must have been centered
			// before play is pressed.
			LevelButtonScript _script = goFocusedLevelItem.GetComponent<LevelButtonScript>();

			if (Manager.instance.levelManager.IsLevelUnlocked(_script.level)) {

				gameMode = 3;
				
				if (OnGameModeChanged != null) {
					OnGameModeChanged(gameMode);
				}
				
				// reset current level, then load current level
				Manager.instance.levelManager.LoadLevel(_script.level);
				Manager.instance.analyticsManager.LogEvent("Play_Mode_Levels_Level_" + _script.level);
			} else {
				// do nothing, level is locked
				managerState[(int)ManagerState.PlayClicked] = false;
			}
		}
	}
	
	/// <summary>
	/// Locks rotation, hides every menu, shows the calibrating label only under automatic
	/// calibration, resets the HUD text and the continue allowance, then raises OnGameStarted.
	/// PlayClicked is released last so taps during this setup are ignored.
	/// </summary>
	void PlayGame() {

		DisableOrientationChange();
		
		HideMenuMain();
		HideMenuGameEnd();
		HideMenuNoAdsButton();
		HideBackButton();

		if (calibration == 1) {
			ShowCalibratingLabel();
		}
		
		// Level runs show a time, so the label starts at "00:00.00". Endless runs show a score, so
		// it starts at "0".
		labelInGameTime.text = (gameMode == 3) ? "00:00.00" : "0";
		
		hasUsedContinue = false;
		
		ShowGameHud();
		
		if (OnGameStarted != null) {
			OnGameStarted();
		}
		
		managerState[(int)ManagerState.PlayClicked] = false;
	}
	
	public void ShowCalibratingLabel() {
		NGUITools.SetActive(labelCalibrating, true);
	}

	public void HideCalibratingLabel() {
		NGUITools.SetActive(labelCalibrating, false);
	}
	
	/// <summary>
	/// Level mode hands the replay to LevelManager.PlayLevelAgain, and the endless modes call
	/// PlayGame directly. The analytics event includes the mode, so mode 3 logs
	/// "Play_Again_Mode_3".
	/// </summary>
	public void PlayAgainClicked() {

		if (!managerState[(int)ManagerState.PlayClicked]) {

			managerState[(int)ManagerState.PlayClicked] = true;

			if (OnPlaySoundButtonClick != null) {
				OnPlaySoundButtonClick();
			}
			
			if (gameMode == 3) {
				Manager.instance.levelManager.PlayLevelAgain();
				
			} else {
				PlayGame();
			}
			
			Manager.instance.analyticsManager.LogEvent("Play_Again_Mode_" + gameMode);
			
		}
	}
	
	/// <summary>
	/// Loads the next level only if LevelManager has data for it. From level 4, level 5 is looked
	/// up. The guard is released immediately either way, and the event is logged with the next
	/// number even when no such level exists.
	/// </summary>
	public void PlayNextLevelClicked() {
		
		if (!managerState[(int)ManagerState.PlayClicked]) {
			
			managerState[(int)ManagerState.PlayClicked] = true;
			
			if (OnPlaySoundButtonClick != null) {
				OnPlaySoundButtonClick();
			}
			
			int currentLevel = Manager.instance.levelManager.currentLevel;

			if (Manager.instance.levelManager.GetLevelData(currentLevel+1) != null) {
				Manager.instance.levelManager.LoadLevel(currentLevel+1);
			}
			
			// enable for repeated clicks
			managerState[(int)ManagerState.PlayClicked] = false;
			
			Manager.instance.analyticsManager.LogEvent("Play_Next_Level_" + (currentLevel + 1));

		}
	}
	
	/// <summary>
	/// Returns to the main screen with the back button visible, then re-runs the matching onCenter
	/// handler with its cache cleared, so the best time or score label reflects the run that just
	/// ended.
	/// </summary>
	public void GameEndReturnToMainMenuClicked() {
		HideMenuGameEnd();
		ShowMenuMain();
		ShowBackButton();
		
		if (gameMode == 3) {

			// force onCenter update
			GameObject _focusedLevelItem = goFocusedLevelItem;
			goFocusedLevelItem = null;
			OnCenterLevels(_focusedLevelItem);

		} else if (gameMode == 1 || gameMode == 2) {

			// force onCenter update
			GameObject _focusedEndlessItem = goFocusedEndlessItem;
			goFocusedEndlessItem = null;
			OnCenterEndless(_focusedEndlessItem);

		}

		Manager.instance.analyticsManager.LogEvent("Main_Menu");
	}

	/* ![[ MENU VISIBILITY ]!] */

	public void ShowMenuMain() {
		
		NGUITools.SetActive(menuMain, true);
	}
	
	void HideMenuMain() {
		
		NGUITools.SetActive(menuMain, false);		
	}
	
	public void ShowSubmenuFrontpage() {
		
		NGUITools.SetActive(submenuFrontpage, true);
	}
	
	public void HideSubmenuFrontpage() {
		
		NGUITools.SetActive(submenuFrontpage, false);
	}
	
	public void ShowSubmenuEndless() {
		
		NGUITools.SetActive(submenuEndless, true);
	}
	
	public void HideSubmenuEndless() {
		
		NGUITools.SetActive(submenuEndless, false);
	}
	
	public void ShowSubmenuLevels() {
		
		NGUITools.SetActive(submenuLevels, true);
	}
	
	public void HideSubmenuLevels() {
		
		NGUITools.SetActive(submenuLevels, false);
	}

	/// <summary>
	/// The frontpage's back action quits the application, so the back button is shown whenever a
	/// submenu replaces the frontpage and hidden again on return.
	/// </summary>
	public void EndlessClicked() {

		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		ShowBackButton();
		HideSubmenuFrontpage();
		ShowSubmenuEndless();
	}

	public void EndlessBackClicked() {
		
		HideBackButton();
		HideSubmenuEndless();
		ShowSubmenuFrontpage();
	}
	
	public void LevelsClicked() {

		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		ShowBackButton();
		HideSubmenuFrontpage();
		ShowSubmenuLevels();
	}

	public void LevelsBackClicked() {
		
		HideBackButton();
		HideSubmenuLevels();
		ShowSubmenuFrontpage();
	}

	public void ShowBackButton() {
		
		NGUITools.SetActive(buttonBack, true);
	}
	
	public void HideBackButton() {
		
		NGUITools.SetActive(buttonBack, false);
	}
	
	public void ShowSettingsButton() {
		
		NGUITools.SetActive(buttonSettings, true);
	}
	
	public void HideSettingsButton() {
		
		NGUITools.SetActive(buttonSettings, false);
	}
	
	public void ShowMenuNoAdsButton() {
		
		NGUITools.SetActive(menuNoAdsButton, true);
	}
	
	public void HideMenuNoAdsButton() {
		
		NGUITools.SetActive(menuNoAdsButton, false);
	}
	
	/* NO ADS */
	
	public void DisableNoAdsButton() {
		btnShopButton.isEnabled = false;
	}
	
	/// <summary>
	/// Reports whether the shop button is enabled.
	/// </summary>
	public bool GetStatus() {
		return btnShopButton.isEnabled;
	}
	
	public void EnableNoAdsButton() {
		
		btnShopButton.isEnabled = true;
	}

	void ShowMenuGameEnd() {
		
		NGUITools.SetActive(menuGameEnd, true);
	}
	
	/// <summary>
	/// Hides every result group and button as well as the menu, so each UpdateGameEndMenu variant
	/// starts from a blank layout and turns on only its own parts.
	/// </summary>
	void HideMenuGameEnd() {
		
		// hide all child gameobjects
		NGUITools.SetActive(groupGameEndLevelCompleted, false);
		NGUITools.SetActive(groupGameEndLevelFailed, false);
		NGUITools.SetActive(groupGameEndEndless, false);
		NGUITools.SetActive(buttonGameEndPlayAgain, false);
		NGUITools.SetActive(buttonGameEndNextLevel, false);
		NGUITools.SetActive(menuGameEnd, false); 
	}
	
	/// <summary>
	/// Opens settings on page 1 by resetting the scroll view, centering the first child and
	/// refreshing the title. Callers run it while the cover is up, so the jump is not seen.
	/// </summary>
	void InitMenu() {
		
		NGUITools.SetActive(menuMenu, true);
		
		// always start from settings page 1
		menuMenuScrollView.ResetPosition();
		uicenteronchildMenuMenu.CenterOn(menuMenuFirstChild);
		setMenuMenuPage (1);
	}
	
	void HideMenuMenu() {
		
		NGUITools.SetActive(menuMenu, false);
	}

	public void CalibrateClicked() {
		Manager.instance.inputManager.CalibrateAccelerometer();
	}
	
	public void ShowMenuInApp() {
		NGUITools.SetActive(menuInApp, true);
		Manager.instance.analyticsManager.LogEvent("RemoveAds_Menu");
	}
	
	public void HideMenuInApp() {
		NGUITools.SetActive(menuInApp, false);
		
	}
	
	/// <summary>
	/// Shows the back button so that back or its handler closes this dialog through
	/// WatchVideoNoClicked.
	/// </summary>
	public void ShowMenuWatchVideo() {
		NGUITools.SetActive(menuWatchVideo, true);
		ShowBackButton();
		Manager.instance.analyticsManager.LogEvent("WatchVideoAd_Menu");
	}
	
	public void HideMenuWatchVideo() {
		NGUITools.SetActive(menuWatchVideo, false);
	}
	
	public void WatchVideoClicked() {
		Manager.instance.adManager.WatchVideoAd();
		Manager.instance.analyticsManager.LogEvent("Watch_Video");
	}
	
	public void WatchVideoYesClicked() {
		HideMenuWatchVideo();
		HideBackButton();
		Manager.instance.adManager.WatchVideoAd();
		Manager.instance.analyticsManager.LogEvent("Watch_Video_Yes");
	}
	
	/// <summary>
	/// The back button stays when the game-end menu is showing, because that screen uses it too.
	/// </summary>
	public void WatchVideoNoClicked() {
		HideMenuWatchVideo();
		
		if (!menuGameEnd.activeSelf) {
			HideBackButton();
		}
		Manager.instance.analyticsManager.LogEvent("Watch_Video_No");
	}
	
	/// <summary>
	/// The "connecting" message stays up until something calls HideMessage, which also switches the
	/// UI camera back on.
	/// </summary>
	public void RemoveAdsClicked() {
		Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToStore"));
		Manager.instance.inAppPurchaseManager.BuyItem("removeads");
		Manager.instance.analyticsManager.LogEvent("Remove_Ads");
	}
	
	public void RestorePurchasesClicked() {
		Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToStore"));
		Manager.instance.inAppPurchaseManager.RestorePurchases();
		Manager.instance.analyticsManager.LogEvent("Restore_Purchases");
	}
	
	/* ![[ SETTINGS ]!] */
	
	public void SettingsClicked() {
		
		if (!managerState[(int)ManagerState.MenuAnimating]) {
			
			managerState[(int)ManagerState.MenuAnimating] = true;
			
			if (OnPlaySoundButtonClick != null) {
				OnPlaySoundButtonClick();
			}
			
			if (OnMenuOpened != null) {
				OnMenuOpened();
			}
			
			HideSettingsButton();
			ShowBackButton();
			HideMenuMain();
			HideMenuNoAdsButton();

			ShowTransition();
			LeanTween.value(this.gameObject, UpdateTransition, 1, 0, timeTransition).setOnComplete(MenuMainToMenuMenuTweenInFinished).setEase(LeanTweenType.easeInOutCubic);
			InitMenu();

			Manager.instance.analyticsManager.LogEvent("Settings");

		}
	}
	
	void MenuMainToMenuMenuTweenInFinished() {
		HideTransition();
		managerState[(int)ManagerState.MenuAnimating] = false;
	}
	
	void MenuCalibrationToMenuMenuTweenInFinished() {
		HideTransition();
		managerState[(int)ManagerState.MenuAnimating] = false;
	}
	
	void MenuMenuToMenuCalibrationTweenInFinished() {
		HideTransition();
		managerState[(int)ManagerState.MenuAnimating] = false;
	}
	
	/// <summary>
	/// Also reapplies the current page's title. setMenuMenuPage rewrites it only when that page is
	/// 1.
	/// </summary>
	void MenuMenuToMenuMainTweenInFinished() {
		HideTransition();
		setMenuMenuPage(currentMenuMenuPage);
		managerState[(int)ManagerState.MenuAnimating] = false;
	}
	
	// NAVIGATION FOR SETTINGS (MENU MENU)
	
	public void MenuBackClicked() {
		
		if (!managerState[(int)ManagerState.MenuAnimating]) {
			
			managerState[(int)ManagerState.MenuAnimating] = true;
			
			SetSensitivity();
			
			if (OnMenuClosed != null) {
				OnMenuClosed();
			}
			
			HideBackButton();
			ShowSettingsButton();
			ShowTransition();
			HideMenuMenu();

			// The main screen and the no-ads button are shown right after the fade starts, so they
			// sit under the cover as it clears.
			LeanTween.value(this.gameObject, UpdateTransition, 1, 0, timeTransition).setOnComplete(MenuMenuToMenuMainTweenInFinished).setEase(LeanTweenType.easeInOutCubic);
			ShowMenuMain();
			ShowMenuNoAdsButton();

			Manager.instance.analyticsManager.LogEvent("Main_Menu");
		}
	}
	
	public void MenuLogInClicked() {
		Manager.instance.leaderboardManager.ToggleLogIn();
	}

	/* ![[ GAME OVER ]!] */
	
	void OnGameStopped(int _reason) {
		
		gameStoppedReason = _reason;
		
		if (gameMode == 3) {
			ContinueGameOver(_reason);
		} else {
			if (!hasUsedContinue && Manager.instance.gameManager.GetPlayerScore() >= 5 && Manager.instance.adManager.IsVideoAdAvailable()) {
				hasUsedContinue = true;
				Time.timeScale = 0;
				Manager.instance.gameManager.gameState = GameManager.GameState.GameOverContinueClicked;
				ShowBackButton();
				ShowMenuContinueGame();
			} else {
				ContinueGameOver(_reason);
			}
		}
		
}
	
	/// <summary>
	/// Restores normal time, raises OnGameOver, then builds the end screen under the cover: the HUD
	/// is hidden, rotation is unlocked and the game-end menu and no-ads button are shown. The
	/// result labels are filled by the UpdateGameEndMenu calls that other components make.
	/// </summary>
	void ContinueGameOver (int _reason) {
		
		Time.timeScale = 1;
		
		if (OnGameOver != null) {
			OnGameOver(_reason);
		}
		
		ShowTransition();
		
		HideGameHud();
		
		LeanTween.value(this.gameObject, UpdateTransition, 1, 0, timeTransition).setOnComplete(GameOverTweenFinished).setEase(LeanTweenType.easeInOutCubic);

		labelInGameTime.text = string.Empty;
		
		EnableOrientationChange();
		
		ShowBackButton();
		ShowMenuGameEnd();
		ShowMenuNoAdsButton();
	}
	
	void GameOverTweenFinished() {
		HideTransition();
	}
	
	public void ShowGameHud() {
		labelInGameTime.gameObject.SetActive(true);
	}
	
	public void HideGameHud() {
		labelInGameTime.gameObject.SetActive(false);
	}


	/* ![[ CALIBRATION ]!] */
	
	public void ShowCalibration() {
		
		NGUITools.SetActive(menuCalibration, true);
	}
	
	public void HideCalibration() {
		
		NGUITools.SetActive(menuCalibration, false);		
	}
	
	string FormatTime(long _time) {
		
		TimeSpan time = TimeSpan.FromMilliseconds(_time);
		return string.Format ("{0:00}:{1:00}.{2:00}", time.Minutes, time.Seconds, time.Milliseconds / 10);
	}
	
	
	/* ![[ UPDATE SCORE AND TIME ]!] */
	
	public void updateScore(int _score) {
		
		labelInGameTime.text = _score.ToString();
	}
	
	public void updateTime(string _time) {
		
		labelInGameTime.text = _time;
	}
	
	
	/* ![[ UPDATE GAME END ]!] */

	public void UpdateGameEndMenu(int _gameMode, bool _newHighscore, int _playerScore, int _playerBest) {
		if (_gameMode == 1 || _gameMode == 2) {

			titleFacebook = Localization.Get("FacebookScoreTitleStart") + " " + _playerScore + " " + Localization.Get("FacebookScoreTitleGameMode" + gameMode);
			textFacebook = Localization.Get("FacebookScoreMessage1");
			
			if (_newHighscore) {
				int newBestTextIndex = UnityEngine.Random.Range(1, 6);
				labelGameEndTitle.text = Localization.Get("NewBestText" + newBestTextIndex);
				
				labelGameEndEndlessScore.text = labelGameEndEndlessBest.text = _playerBest.ToString();
				labelGameEndEndlessBestTitle.text = Localization.Get("NewBest");
				textTwitter = Localization.Get("TwitterScoreMessageNewBestText" + newBestTextIndex) + " " + Localization.Get("TwitterScoreMessageStart") + " " + _playerBest + " " + Localization.Get("TwitterScoreMessageGameMode" + _gameMode) + " ";
				textTwitter = textTwitter + Localization.Get("TwitterScoreMessageEndAndroid");

			} else {
				
				labelGameEndTitle.text = (_gameMode == 1) ? Localization.Get("GameModeEndlessHard") : Localization.Get("GameModeEndlessHardPlus");
				
				labelGameEndEndlessScore.text = _playerScore.ToString();
				labelGameEndEndlessBest.text = _playerBest.ToString();
				labelGameEndEndlessBestTitle.text = Localization.Get("Best");
				textTwitter = Localization.Get("TwitterScoreMessageStart") + " " + _playerScore + " " + Localization.Get("TwitterScoreMessageGameMode" + _gameMode) + " ";
				textTwitter = textTwitter + Localization.Get("TwitterScoreMessageEndAndroid");
			}
			
			NGUITools.SetActive(buttonGameEndPlayAgain, true);
			
			// The background line sits 50 units higher in landscape. Its height is 450 for endless
			// results, 495 for completed levels and 410 for failed ones, matching each group's
			// content.
			if (Manager.instance.generalManager.ScreenOrientationIsLandscape()) {
				uispriteGameEndBackgroundLine.transform.localPosition = new Vector3(0, 50, 0);
			} else {
				uispriteGameEndBackgroundLine.transform.localPosition = Vector3.zero;
			}
			uispriteGameEndBackgroundLine.height = 450;
			
			NGUITools.SetActive(groupGameEndLevelFailed, false);
			NGUITools.SetActive(groupGameEndLevelCompleted, false);
			NGUITools.SetActive(groupGameEndEndless, true);
			
		}
	}
	
	/// <summary>
	/// Acts only for mode 3. Stars are recomputed from this run's time through LevelManager rather
	/// than taken from the parameter, then used in both share texts and the star layout. A new best
	/// shows the best time in both labels.
	/// </summary>
	public void UpdateGameEndMenu(int _gameMode, bool _newHighscore, int _level, long _playerScore, long _playerBest, int _stars) {
		if (_gameMode == 3) {
			// stars
			int starsThisRun = Manager.instance.levelManager.GetPlayerStarsForLevelByTime(_level, _playerScore);
			// level completed
			labelGameEndTitle.text = Localization.Get("Level completed");
			titleFacebook = Localization.Get("FacebookLevelTitleStart") + " " + starsThisRun + " ";
			if (starsThisRun == 1) {
				titleFacebook = titleFacebook + Localization.Get("FacebookLevelTitleEndOneStar");
			} else {
				titleFacebook = titleFacebook + Localization.Get("FacebookLevelTitleEndManyStars");
			}
			titleFacebook = titleFacebook + " " + _level + "!";
			
			textFacebook = Localization.Get("FacebookLevelMessage1") + " " + Manager.instance.generalManager.LongToMMSSMS(_playerScore) + Localization.Get("FacebookLevelMessage2");
			
			textTwitter = Localization.Get("TwitterLevelMessageCompletedStart") + " " + _level + " in " + Manager.instance.generalManager.LongToMMSSMS(_playerScore) + " " + Localization.Get("TwitterLevelMessageCompletedMiddle");
			if (starsThisRun == 1) {
				textTwitter = textTwitter + " " + starsThisRun + " " + Localization.Get("TwitterLevelMessageCompletedEndOneStar");
			} else {
				textTwitter = textTwitter + " " + starsThisRun + " " + Localization.Get("TwitterLevelMessageCompletedEndManyStars");
			}
			textTwitter = textTwitter + " " + Localization.Get("TwitterScoreMessageEndAndroid");

			if (_newHighscore) {
				
				labelGameEndLevelCompletedScore.text = Manager.instance.generalManager.LongToMMSSMS(_playerBest) + string.Empty;
				labelGameEndLevelCompletedBest.text = Manager.instance.generalManager.LongToMMSSMS(_playerBest) + string.Empty;
				labelGameEndLevelCompletedBestTitle.text = Localization.Get("NewBest");

			} else {
				
				labelGameEndLevelCompletedScore.text = Manager.instance.generalManager.LongToMMSSMS(_playerScore) + string.Empty;
				labelGameEndLevelCompletedBest.text = Manager.instance.generalManager.LongToMMSSMS(_playerBest) + string.Empty;
				labelGameEndLevelCompletedBestTitle.text = Localization.Get("Best");
			}
			
			// One star shows only the centre star. Two stars show the left and right stars at ±30.
			// Three stars show all, with the outer ones at ±60 and lowered by 4. Any other count
			// leaves the stars as they were last set.
			int starwidth = 30;
			
			if (starsThisRun == 1) {
				
				gameEndLevelCompletedStarLeft.transform.localPosition = new Vector3(-starwidth*2, 0, 0);
				gameEndLevelCompletedStarCenter.transform.localPosition = new Vector3(0, 0, 0);
				gameEndLevelCompletedStarRight.transform.localPosition = new Vector3(starwidth*2, 0, 0);
				NGUITools.SetActive(gameEndLevelCompletedStarLeft, false);
				NGUITools.SetActive(gameEndLevelCompletedStarCenter, true);
				NGUITools.SetActive(gameEndLevelCompletedStarRight, false);
				
			} else if (starsThisRun == 2) {
				
				gameEndLevelCompletedStarLeft.transform.localPosition = new Vector3(-starwidth, 0, 0);
				gameEndLevelCompletedStarCenter.transform.localPosition = new Vector3(0, 0, 0);
				gameEndLevelCompletedStarRight.transform.localPosition = new Vector3(starwidth, 0, 0);
				NGUITools.SetActive(gameEndLevelCompletedStarLeft, true);
				NGUITools.SetActive(gameEndLevelCompletedStarCenter, false);
				NGUITools.SetActive(gameEndLevelCompletedStarRight, true);
				
			} else if (starsThisRun == 3) {
				
				gameEndLevelCompletedStarLeft.transform.localPosition = new Vector3(-starwidth*2, -4, 0);
				gameEndLevelCompletedStarCenter.transform.localPosition = new Vector3(0, 0, 0);
				gameEndLevelCompletedStarRight.transform.localPosition = new Vector3(starwidth*2, -4, 0);
				NGUITools.SetActive(gameEndLevelCompletedStarLeft, true);
				NGUITools.SetActive(gameEndLevelCompletedStarCenter, true);
				NGUITools.SetActive(gameEndLevelCompletedStarRight, true);
			}
			
			NGUITools.SetActive(buttonGameEndPlayAgain, true);
			
			// Next level is offered only when LevelManager reports the following level unlocked.
			// The failed-level screen applies the same rule.
			if (Manager.instance.levelManager.IsLevelUnlocked(_level+1)) {
				NGUITools.SetActive(buttonGameEndNextLevel, true);
			} else {
				NGUITools.SetActive(buttonGameEndNextLevel, false);
			}
			
			if (Manager.instance.generalManager.ScreenOrientationIsLandscape()) {
				uispriteGameEndBackgroundLine.transform.localPosition = new Vector3(0, 50, 0);
			} else {
				uispriteGameEndBackgroundLine.transform.localPosition = Vector3.zero;
			}
			
			uispriteGameEndBackgroundLine.height = 495;
			
			NGUITools.SetActive(groupGameEndEndless, false);
			
			NGUITools.SetActive(groupGameEndLevelFailed, false);
			
			NGUITools.SetActive(groupGameEndLevelCompleted, true);
			
		}
	}

	/// <summary>
	/// Acts only for mode 3. The completion text is shown with a percent sign appended, so "42"
	/// becomes "42%", and the same text goes into both share messages.
	/// </summary>
	public void UpdateGameEndMenuLevelFailed(int _gameMode, int _level, string _completionPercent) {
		
		if (_gameMode == 3) {

			// level failed
			labelGameEndTitle.text = Localization.Get("Level failed");
			labelGameEndLevelFailedScore.text = _completionPercent + "%";
			titleFacebook = Localization.Get("FacebookLevelFailedTitleStart") + " " + _completionPercent + "% " +  Localization.Get("FacebookLevelFailedTitleEnd") + " " + _level + "!";
			textFacebook = Localization.Get("FacebookLevelFailedMessage1");
			textTwitter = Localization.Get("TwitterLevelFailedMessageStart") + " " + _completionPercent + "% " +  Localization.Get("TwitterLevelFailedMessageEnd") + " " + _level + "! ";
			textTwitter = textTwitter + Localization.Get("TwitterScoreMessageEndAndroid");
			
			NGUITools.SetActive(buttonGameEndPlayAgain, true);
			
			if (Manager.instance.levelManager.IsLevelUnlocked(_level+1)) {
				NGUITools.SetActive(buttonGameEndNextLevel, true);
			} else {
				NGUITools.SetActive(buttonGameEndNextLevel, false);
			}
			
			if (Manager.instance.generalManager.ScreenOrientationIsLandscape()) {
				uispriteGameEndBackgroundLine.transform.localPosition = new Vector3(0, 50, 0);
			} else {
				uispriteGameEndBackgroundLine.transform.localPosition = Vector3.zero;
			}
			uispriteGameEndBackgroundLine.height = 410;
			
			NGUITools.SetActive(groupGameEndEndless, false);
			
			NGUITools.SetActive(groupGameEndLevelCompleted, false);
			
			NGUITools.SetActive(groupGameEndLevelFailed, true);
			
		}
	}
	
	
	/* ![[ SOCIAL SERVICES ]!] */
	
	public void ScoreChallengeClicked() {

		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Score_Challenge");
	}
	
	
	public void LeaderboardsClicked() {

		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.leaderboardManager.OpenLeaderboard();
		Manager.instance.analyticsManager.LogEvent("Leaderboards");
	}
	
	public void AchievementsClicked() {

		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.achievementManager.OpenAchievements();
		Manager.instance.analyticsManager.LogEvent("Achievements");
	}

	/// <summary>
	/// Posts only once a game-end update has filled the text. The analytics event is logged either
	/// way.
	/// </summary>
	public void TwitterShareClicked() {

		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		if (textTwitter != string.Empty) {
			Manager.instance.socialmediaManager.PostToTwitter(textTwitter);
		}
		Manager.instance.analyticsManager.LogEvent("Twitter_Share_Score");
	}

	/// <summary>
	/// Both the Facebook title and the message must be non-empty before anything is posted.
	/// </summary>
	public void FacebookShareClicked() {

		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		if (titleFacebook != string.Empty && textFacebook != string.Empty) {
			Manager.instance.socialmediaManager.PostToFacebook(titleFacebook, textFacebook);
		}
		
		Manager.instance.analyticsManager.LogEvent("Facebook_Share_Score");
	}

	/* ![[ WEBLINKS ]!] */
	
	public void TwitterClicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Twitter_Link");
		Application.OpenURL("http://www.twitter.com/examplestudio");
	}

	public void FacebookClicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Facebook_Link");
		Application.OpenURL("http://www.facebook.com/examplestudio");
	}
	
	public void WebsiteClicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Website_Link");
		Application.OpenURL("http://www.studio.example");
	}

	public void Soundcloud1Clicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Soundcloud_Link_1");
		Application.OpenURL("http://www.soundcloud.com/example-artist-1/example-track-1");
	}
	
	public void Soundcloud2Clicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Soundcloud_Link_2");
		Application.OpenURL("https://soundcloud.com/example-artist-2/example-track-2");
	}

	public void Soundcloud3Clicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Soundcloud_Link_3");
		Application.OpenURL("https://soundcloud.com/example-artist-3/example-track-3");
	}

	public void Soundcloud4Clicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Soundcloud_Link_4");
		Application.OpenURL("https://soundcloud.com/example-artist-4/example-track-4");
	}

	public void Soundcloud5Clicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("Soundcloud_Link_5");
		Application.OpenURL("https://soundcloud.com/example-artist-5/example-track-5");
	}

	public void MoreGames1Clicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("MoreGames_Link_1");
		Application.OpenURL("http://news.publisher.example/more_games/?bundle_id=com.example.tiltagon&platform=android");
	}
	
	public void MoreGames2Clicked() {
		if (OnPlaySoundButtonClick != null) {
			OnPlaySoundButtonClick();
		}

		Manager.instance.analyticsManager.LogEvent("MoreGames_Link_2");
		Application.OpenURL("http://www.studio.example/moregames/?a=1&s=2");
	}
	
	/* ![[ GAME SETTINGS ]!] */
	
	public void ToggleMusicClicked() {
		
		if (OnPlaySoundButtonOption != null) {
			OnPlaySoundButtonOption();
		}
		
		ToggleMusic();
	}
	
	public void ToggleMusic() {
		SetMusicState(buttonMusic.value);
		
		if (buttonMusic.value) {
			Manager.instance.analyticsManager.LogEvent("Music_On");
		} else {
			Manager.instance.analyticsManager.LogEvent("Music_Off");
		}
	}
	
	public void ToggleSoundsClicked() {
		
		if (OnPlaySoundButtonOption != null) {
			OnPlaySoundButtonOption();
		}
		
		ToggleSounds();
	}
	
	public void ToggleSounds() {
		SetSoundState(buttonSound.value);
		
		if (buttonSound.value) {
			Manager.instance.analyticsManager.LogEvent("Sound_On");
		} else {
			Manager.instance.analyticsManager.LogEvent("Sound_Off");
		}
	}
	
	public void ToggleShadowsClicked() {
		
		if (OnPlaySoundButtonOption != null) {
			OnPlaySoundButtonOption();
		}
		
		ToggleShadows();
	}
	
	public void ToggleShadows() {
		SetShadowsState(buttonShadows.value);
		
		if (buttonShadows.value) {
			Manager.instance.analyticsManager.LogEvent("Shadows_On");
		} else {
			Manager.instance.analyticsManager.LogEvent("Shadows_Off");
		}
	}
	
	public void ToggleBackgroundClicked() {
		
		if (OnPlaySoundButtonOption != null) {
			OnPlaySoundButtonOption();
		}
		
		ToggleBackground();
	}
	
	public void ToggleBackground() {
		SetBackgroundState(buttonBackground.value);
		
		if (buttonBackground.value) {
			Manager.instance.analyticsManager.LogEvent("Backgrounds_On");
		} else {
			Manager.instance.analyticsManager.LogEvent("Backgrounds_Off");
		}
	}

	public void ToggleBatteryClicked() {
		
		if (OnPlaySoundButtonOption != null) {
			OnPlaySoundButtonOption();
		}
		
		ToggleBattery();
	}
	
	public void ToggleBattery() {
		SetBatteryState(buttonBattery.value);
		
		if (buttonBattery.value) {
			Manager.instance.analyticsManager.LogEvent("Battery_On");
		} else {
			Manager.instance.analyticsManager.LogEvent("Battery_Off");
		}
	}
	
	/// <summary>
	/// Saves the slider value and applies it to the input manager in one step.
	/// </summary>
	public void SetSensitivity() {
		Manager.instance.storageManager.SaveFloat("settingsSensitivity", sliderSensitivity.value);
		Manager.instance.inputManager.SetSensitivity(sliderSensitivity.value);
	}
	
	/// <summary>
	/// Switches to automatic calibration, saves 1, flips the indicators and raises the event. The
	/// tilt zero itself is taken from the current device position by InitSettings at the next
	/// launch.
	/// </summary>
	public void CalibrateAutomaticClicked() {
		calibration = 1;
		
		if (OnCalibrationSet != null) {
			OnCalibrationSet(1);
		}
		
		Manager.instance.storageManager.SaveInt("settingsCalibration", 1);
		buttonCalibrationAutomaticIndicator.SetActive(true);
		buttonCalibrationManualIndicator.SetActive(false);
		
		if (OnPlaySoundButtonOption != null) {
			OnPlaySoundButtonOption();
		}

		Manager.instance.analyticsManager.LogEvent("Calibrate_Automatic");
	}
	
	/// <summary>
	/// Saves manual mode and the slider, locks rotation, then picks a zero tilt. The first time,
	/// the current acceleration is stored as the zero. Later, the saved zero is reused. The
	/// settings menu is swapped for the calibration screen under the cover, and
	/// MenuMenuToMenuCalibrationTweenInFinished releases the guard.
	/// </summary>
	public void CalibrateManualClicked() {
		calibration = 2;
		
		if (!managerState[(int)ManagerState.MenuAnimating]) {
			
			managerState[(int)ManagerState.MenuAnimating] = true;
			
			if (OnCalibrationSet != null) {
				OnCalibrationSet(2);
			}
			
			Manager.instance.storageManager.SaveInt("settingsCalibration", 2);
			SetSensitivity();
			
			DisableOrientationChange();
			
			if (!Manager.instance.storageManager.HasVector3("settingsZeroCalibration")) {
				Manager.instance.storageManager.SaveVector3("settingsZeroCalibration", Input.acceleration);
				Manager.instance.inputManager.SetZeroAcceleration(Input.acceleration);
			} else {
				Manager.instance.inputManager.SetZeroAcceleration(Manager.instance.storageManager.LoadVector3("settingsZeroCalibration"));
			}
			
			buttonCalibrationAutomaticIndicator.SetActive(false);
			buttonCalibrationManualIndicator.SetActive(true);
			
			// trigger event
			if (OnManualCalibrationStarted != null) {
				OnManualCalibrationStarted();
			}
			
			if (OnPlaySoundButtonOption != null) {
				OnPlaySoundButtonOption();
			}
			
			ShowTransition();
			HideMenuMenu();
			
			LeanTween.value(this.gameObject, UpdateTransition, 1, 0, timeTransition).setOnComplete(MenuMenuToMenuCalibrationTweenInFinished).setEase(LeanTweenType.easeInOutCubic);
			ShowCalibration();

			Manager.instance.analyticsManager.LogEvent("Calibrate_Manual");
		}
	}
	
	/// <summary>
	/// Only the endless modes track instructions. Mode 3 and any other value report true, so no
	/// instructions are shown for them.
	/// </summary>
	public bool GetPlayerHasSeenInstructions() {
		
		if (gameMode == 1) {
			return playerHasSeenInstructions1;

		} else if (gameMode == 2) {
			return playerHasSeenInstructions2;

		}
		
		// default return
		return true;
	}
	
	/// <summary>
	/// Pauses time and marks the game state before the text appears. The text key depends on the
	/// mode: mode 2 uses "InstructionsText2".
	/// </summary>
	public void ShowInstructions() {
		
		Time.timeScale = 0;

		Manager.instance.gameManager.gameState = GameManager.GameState.InstructionsOpen;

		labelInstructionsText.text = Localization.Get("InstructionsText" + gameMode);
		NGUITools.SetActive(menuInstructions, true);
		Manager.instance.analyticsManager.LogEvent("Instructions_Mode_" + gameMode);
	}
	
	/// <summary>
	/// Rebuilds the background when that setting is on, records the flag for the current endless
	/// mode, then closes the panel, restores the Playing state and unfreezes time.
	/// </summary>
	public void InstructionsOkClicked() {
		
		// refresh background
		if (Manager.instance.uiManager.GetBackground()) {
			Manager.instance.gameManager.InitBackground();
		}

		// save data
		if (gameMode == 1) {
			Manager.instance.storageManager.SaveBool("instructions1", true);
			playerHasSeenInstructions1 = true;

		} else if (gameMode == 2) {
			Manager.instance.storageManager.SaveBool("instructions2", true);
			playerHasSeenInstructions2 = true;
		}
		
		NGUITools.SetActive(menuInstructions, false);

		Manager.instance.gameManager.gameState = GameManager.GameState.Playing;

		Time.timeScale = 1;
		
		Manager.instance.analyticsManager.LogEvent("Instructions_Ok");
	}
	
	/// <summary>
	/// The message camera takes over and the main UICamera is disabled, so taps cannot reach the
	/// menus behind the message.
	/// </summary>
	public void ShowMessage(string _message) {

		// show/hide message
		labelMessage.text = _message;
		NGUITools.SetActive(panelMessage, true);

		// switch cameras
		cameraUIMessage.enabled = true;
		uiCameraRoot.enabled = false;
	}
	
	/// <summary>
	/// Restores the cameras in reverse order and clears BuyingInventoryItem, so another inventory
	/// purchase can start once the store message is gone.
	/// </summary>
	public void HideMessage() {
		
		// switch cameras back
		uiCameraRoot.enabled = true;
		cameraUIMessage.enabled = false;

		// show/hide message
		NGUITools.SetActive(panelMessage, false);
		
		if (managerState[(int)ManagerState.BuyingInventoryItem]) {
			managerState[(int)ManagerState.BuyingInventoryItem] = false;
		}
	}
	
	/// <summary>
	/// A positive time delays the hide through WaitForSeconds, which counts scaled time and does
	/// not elapse while Time.timeScale is 0. Zero or a negative time hides immediately.
	/// </summary>
	public void HideMessage(float _time) {
		
		if (_time > 0) {
			StartCoroutine(HideMessageTimer(_time));
		} else {
			HideMessage();
		}
	}
	
	IEnumerator HideMessageTimer (float _time) {
		yield return new WaitForSeconds(_time);
		HideMessage();
	}

	/// <summary>
	/// Reports whether a previous capture exists at the path GetScreenshotPath builds.
	/// </summary>
	public bool HasScreenshot () {
		
		if (File.Exists(GetScreenshotPath())) {
			return true;
		}
		return false;
	}
	
	public string GetScreenshotPath() {

		string path =  Application.persistentDataPath + "/" + screenshotFileName;
		return path;
	}

	public void TakeScreenshot () {
		Application.CaptureScreenshot(screenshotFileName);
	}

	void DisableAchievementButtons () {
		buttonAchievements.isEnabled = buttonLeaderboards.isEnabled = true;
	}
	
	void EnableAchievementButtons () {
		buttonAchievements.isEnabled = buttonLeaderboards.isEnabled = true;
	}
	
	/// <summary>
	/// Adds one prefab button per level to the grid, names it after the level id and stores its
	/// script for the unlock and star handlers. Level 1 is always created unlocked. repositionNow
	/// makes the grid lay the new buttons out on its next update.
	/// </summary>
	public void InitLevelMenu () {
		
		// create buttons for each level
		Level[] levels = Manager.instance.levelManager.GetLevels();
		
		if (levels != null) {
			int levelcount = levels.Length;

			if (levelcount > 0) {
				
				levelButtonScripts = new LevelButtonScript[levelcount];

				for (int i = 0; i < levelcount; i ++) {
					
					GameObject levelButton = NGUITools.AddChild(goLevelsGrid, prefabLevelButton);
					
					LevelButtonScript script = levelButton.GetComponent<LevelButtonScript>();
					levelButtonScripts[i] = script;
					
					levelButton.transform.name = levels[i].id.ToString();
					
					// levelbutton 1 is always open
					if (levels[i].id == 1 || levels[i].locked == false) {
						script.InitLevelButton(levels[i].id, false, levels[i].stars);
					} else {
						script.InitLevelButton(levels[i].id, true, levels[i].stars);
					}
				}
				
				uigridLevelsGrid.repositionNow = true;
			}
		}
	}
	
	/// <summary>
	/// Takes the screenshot first, then hides the HUD.
	/// </summary>
	void OnGoalTriggerTouched () {

		this.TakeScreenshot();

		this.HideGameHud();
	}
	
	public void BuyShopItemClicked () {
		
	}
	
	/// <summary>
	/// Guarded by MenuAnimating. It clears the badge, hides the no-ads button, starts the cover
	/// fade and shows the back and restore buttons. The inventory panel itself is activated by
	/// OnInventoryInitialized, not here. InitInventory runs before OnInventoryOpened is raised.
	/// </summary>
	public void ShowMenuInventory () {
		
		if (!managerState[(int)ManagerState.MenuAnimating]) {
			
			managerState[(int)ManagerState.MenuAnimating] = true;
			
			if (OnPlaySoundButtonClick != null) {
				OnPlaySoundButtonClick();
			}
			
			// notification
			if (shopNotification.activeSelf) {
				NGUITools.SetActive(shopNotification, false);
			}

			HideMenuNoAdsButton();

			ShowTransition();
			LeanTween.value(this.gameObject, UpdateTransition, 1, 0, timeTransition).setOnComplete(InventoryTweenFinished).setEase(LeanTweenType.easeInOutCubic);
			NGUITools.SetActive(buttonBack, true);
			NGUITools.SetActive(menuInAppRestoreButton, true);
			
			// init inventory menu
			Manager.instance.inventoryManager.InitInventory();
			
			// trigger event
			if (OnInventoryOpened != null) {
				OnInventoryOpened();
			}

			Manager.instance.analyticsManager.LogEvent("Inventory_Menu");
		}
	}
	
	void InventoryTweenFinished () {
		HideTransition();
		managerState[(int)ManagerState.MenuAnimating] = false;
	}
	
	/// <summary>
	/// Raises focus 0 so listeners know nothing is focused. The back button is hidden only on the
	/// frontpage, because the other submenus still use it. CloseInventory runs after
	/// OnInventoryClosed.
	/// </summary>
	public void HideMenuInventory () {
		if (!managerState[(int)ManagerState.MenuAnimating]) {
			
			managerState[(int)ManagerState.MenuAnimating] = true;
			
			// trigger event
			if (OnInventoryItemFocused != null) {
				OnInventoryItemFocused(0);
			}
			
			if (submenuFrontpage.activeSelf) {
				NGUITools.SetActive(buttonBack, false);
			}

			NGUITools.SetActive(menuInAppRestoreButton, false);
			NGUITools.SetActive(menuInventory, false);

			ShowTransition();
			LeanTween.value(this.gameObject, UpdateTransition, 1, 0, timeTransition).setOnComplete(InventoryTweenFinished).setEase(LeanTweenType.easeInOutCubic);
			ShowMenuNoAdsButton();

			// trigger event
			if (OnInventoryClosed != null) {
				OnInventoryClosed();
			}
			
			// clear inventory assets
			Manager.instance.inventoryManager.CloseInventory();
		}
	}
	
	/// <summary>
	/// Negative ids are ignored. An owned item is selected, announced and the inventory closed. An
	/// unowned item starts one store purchase at a time, named as the ball prefix followed by the
	/// id, so id 7 gives the prefix plus "7". HideMessage clears the purchase guard.
	/// </summary>
	public void InventoryItemClicked () {
		
		if (goFocusedInventoryItem != null) {
			
			if (OnPlaySoundButtonClick != null) {
				OnPlaySoundButtonClick();
			}
			
			InventoryItemContainerScript _script = goFocusedInventoryItem.GetComponent<InventoryItemContainerScript>();
			int inventoryItemId = _script.id;
			
			if (inventoryItemId >= 0) {
				
				// set ball in ball manager
				if (Manager.instance.inventoryManager.PlayerOwnsInventoryItem(inventoryItemId)) {
					
					Manager.instance.inventoryManager.SetSelectedItemId(inventoryItemId);
					
					// trigger event
					if (OnInventoryItemSelected != null) {
						OnInventoryItemSelected(inventoryItemId);
					}
					
					// close menu
					HideMenuInventory();
					
				} else {

					if (!managerState[(int)ManagerState.BuyingInventoryItem]) {

						managerState[(int)ManagerState.BuyingInventoryItem] = true;
						
						// connect to store
						Manager.instance.uiManager.ShowMessage(Localization.Get("ConnectingToStore"));
						Manager.instance.inAppPurchaseManager.BuyItem(Manager.instance.inAppPurchaseManager.iapBallIdPrefix + inventoryItemId + string.Empty);
						
						Manager.instance.analyticsManager.LogEvent("Buy_Item_" + inventoryItemId);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows a pooled copy of the item in the popup, reset to local zero position, zero rotation
	/// and unit scale, and points the inventory camera at it. The spin tween starts only if none is
	/// running, so repeated calls do not stack rotations. It turns 360° about (-45, 45, 0) every 3
	/// seconds and repeats forever.
	/// </summary>
	public void ShowMenuInventoryItemUnlocked (int _itemId) {
		
		// set values
		
		unlockedInventoryItem = _itemId;
		labelInventoryItemUnlockedName.text = Localization.Get("Ball" + _itemId + "Title");
		
		// display new object in camera
		
		GameObject playerBall = Manager.instance.poolManager.getInventoryItem(_itemId);
		playerBall.transform.parent = goInventoryItemUnlockedObject.transform;
		playerBall.layer = 19;
		playerBall.transform.localPosition = Vector3.zero;
		playerBall.transform.localRotation = Quaternion.Euler(Vector3.zero);
		playerBall.transform.localScale = Vector3.one;
		
		// focus inventory item camera on inventory object
		Manager.instance.inventoryManager.FocusInventoryCamera(playerBall);
		Manager.instance.inventoryManager.ActivateInventoryAssets();

		// start/restart animation
		if (!LeanTween.isTweening(goInventoryItemUnlockedObject)) {
			LeanTween.rotateAroundLocal( goInventoryItemUnlockedObject, new Vector3(-45, 45, 0), 360, 3).setRepeat(-1);
		}
		
		NGUITools.SetActive(menuInventoryItemUnlocked, true);
	}
	
	/// <summary>
	/// Stops the spin, hands pooled items back to the pool and deactivates the inventory assets
	/// before hiding the popup.
	/// </summary>
	public void HideMenuInventoryItemUnlocked () {

		// stop animation
		if (LeanTween.isTweening(goInventoryItemUnlockedObject)) {
			LeanTween.cancel(goInventoryItemUnlockedObject);
		}

		// return player ball to pool
		List<Transform> _childList = new List<Transform>(capacity: goInventoryItemUnlockedObject.transform.childCount);
		// Children are copied into a list first so the hierarchy can change while they are
		// returned. Children whose id is 0 or less stay where they are.
		foreach (Transform _child in goInventoryItemUnlockedObject.transform) {
			_childList.Add(_child);
		}
		foreach (Transform _child in _childList) {
			InventoryItemScript _script = _child.GetComponent<InventoryItemScript>();
			if (_script.id > 0) {
				Manager.instance.poolManager.returnInventoryItem(_script.id, _child.gameObject);
			}
		}
		
		// clear inventory assets
		Manager.instance.inventoryManager.DeactivateInventoryAssets();
		
		NGUITools.SetActive(menuInventoryItemUnlocked, false);
	}
	
	/// <summary>
	/// Zero means no popup item is pending, and the click is ignored. The item is selected only if
	/// the player owns it. The popup closes and the id resets either way.
	/// </summary>
	public void UnlockedInventoryItemClicked () {
		
		if (unlockedInventoryItem > 0) {
			
			if (OnPlaySoundButtonClick != null) {
				OnPlaySoundButtonClick();
			}
			
			if (Manager.instance.inventoryManager.PlayerOwnsInventoryItem(unlockedInventoryItem)) {
				
				Manager.instance.inventoryManager.SetSelectedItemId(unlockedInventoryItem);
				
				// trigger event
				if (OnInventoryItemSelected != null) {
					OnInventoryItemSelected(unlockedInventoryItem);
				}
				
			}
			
			unlockedInventoryItem = 0;
			
			HideMenuInventoryItemUnlocked();
		}
	}
	
	/// <summary>
	/// The cover goes fully opaque before any menu swap so the change is hidden. UpdateTransition
	/// receives each tween value from 1 down to 0, and HideTransition ends at alpha 0 with the
	/// cover deactivated.
	/// </summary>
	public void ShowTransition() {
		
		uipanelTransition.alpha = 1;
		NGUITools.SetActive(goTransition, true);
	}
	
	void UpdateTransition(float _value) {
		uipanelTransition.alpha = _value;
	}
	
	public void HideTransition() {
		
		uipanelTransition.alpha = 0;
		NGUITools.SetActive(goTransition, false);
	}

	/// <summary>
	/// The label shows 9 immediately, and the coroutine then counts down by one second per step.
	/// </summary>
	public void ShowMenuContinueGame () {
		
		uilabelMenuContinueCountdown.text = "9";
		NGUITools.SetActive(menuContinueGame, true);
		StartCoroutine("AnimateContinueCountdown");
	}
	
	/// <summary>
	/// Counts from 9 to 0, ten steps of one real-time second each, through WaitForRealTime because
	/// OnGameStopped set Time.timeScale to 0. When it runs out, the offer closes and the game over
	/// proceeds.
	/// </summary>
	IEnumerator AnimateContinueCountdown () {
		menuContinueCountdownActive = true;
		int i = 9;
		while (i >= 0) {
			uilabelMenuContinueCountdown.text = i.ToString();
			yield return StartCoroutine(Manager.instance.generalManager.WaitForRealTime(1));
			i--;
		}
		menuContinueCountdownActive = false;
		HideMenuContinueGame();
	}
	
	/// <summary>
	/// Stops a running countdown, then finishes the game over with the stored reason before hiding
	/// the offer. A timeout and back both reach this method.
	/// </summary>
	public void HideMenuContinueGame () {
		
		if (menuContinueCountdownActive) {
			StopCoroutine("AnimateContinueCountdown");
		}
		menuContinueCountdownActive = false;
		
		ContinueGameOver(gameStoppedReason);
		
		NGUITools.SetActive(menuContinueGame, false);
		
		if (!menuGameEnd.activeSelf) {
			HideBackButton();
		}
		
		Manager.instance.analyticsManager.LogEvent("Continue_Watch_Video_No");
	}
	
	/// <summary>
	/// Stops the countdown and asks for the continue video. The run resumes through
	/// OnVideoAdToContinueGameViewed, and time stays frozen until that countdown starts.
	/// </summary>
	public void ContinueGameWatchVideoClicked () {
		
		if (menuContinueCountdownActive) {
			StopCoroutine("AnimateContinueCountdown");
		}
		menuContinueCountdownActive = false;

		Manager.instance.adManager.WatchVideoAdToContinueGame();

		Manager.instance.analyticsManager.LogEvent("Continue_Watch_Video_Yes");
	}

	/// <summary>
	/// Each member's position is its index into managerState, so the members must stay in step with
	/// the array sized in Awake.
	/// </summary>
	private enum ManagerState {
		Menu, // default menu
		MenuAnimating, // blocks fast-forwarding through menu transitions
		BuyingInventoryItem, // blocks repeated taps on inventory clicked
		PlayClicked // blocks repeated taps on play buttons
	}

	private bool[] managerState;
}
