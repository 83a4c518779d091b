/*
 * Drives the menus through taps, swipes, the back key, tilts and device rotation, then reads the
 * widgets, the saved settings and the log. Settings and calibration are checked to take effect, to
 * be written to storage and to survive Restart, which reloads the scene on the same save folder.
 * Log() returns the captured output and also clears it, so each assertion sees only what was
 * printed since the previous call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	StorageManager Storage { get { return scene.Manager.storageManager; } }
	/// <summary>
	/// The zero-acceleration vector that InputManager currently treats as a flat device.
	/// </summary>
	Vector3 Zero { get { return scene.Manager.inputManager.GetZeroAcceleration(); } }

	void OpenSettings()
	{
		Tap("SettingsClicked");
		scene.Wait(1f);
	}

	/// <summary>
	/// Presses the back key, with an optional wait for menus that take time to close.
	/// </summary>
	void Back(float _wait = 0)
	{
		scene.Back();
		scene.Wait(_wait);
	}

	static void Near(Vector3 _expected, Vector3 _actual)
	{
		// Vectors are compared within 1e-4, so a float stored and read back still matches the tilt
		// it came from.
		Assert.True(Vector3.Distance(_expected, _actual) < 1e-4f, _expected + " != " + _actual);
	}

	[Fact]
	public void SettingsTakeEffectAndAreKept()
	{
		OpenSettings();
		// Clears the log so the music check sees only the output of the switch below.
		Log();
		Assert.Null(scene.Set("buttonMusic", "false"));
		Assert.Contains("Audio: music stopped", Log());
		Assert.Null(scene.Set("buttonSound", "false"));
		Assert.Null(scene.Set("buttonShadows", "false"));
		Assert.Equal(LightShadows.None, UI.mainLight.shadows);
		Assert.Null(scene.Set("buttonBackground", "false"));
		Assert.Null(scene.Set("buttonBattery", "true"));
		// Battery saving sets the target frame rate to 30.
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Null(scene.Set("sliderSensitivity", "0.8"));
		Back(1f);
		Assert.True(Open(UI.submenuFrontpage));
		// After the back key leaves settings, the sensitivity of 0.8 is found in storage.
		Assert.Equal(0.8f, Storage.LoadFloat("settingsSensitivity"));
		Restart();
		// With music off before the restart, loading the scene logs no music at all.
		Assert.DoesNotContain("Audio: music", Log());
		Assert.False(UI.buttonMusic.value || UI.buttonSound.value || UI.buttonShadows.value || UI.buttonBackground.value);
		Assert.True(UI.buttonBattery.value);
		Assert.Equal(LightShadows.None, UI.mainLight.shadows);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(0.8f, UI.sliderSensitivity.value);
		Assert.Equal(0.8f, scene.Manager.inputManager.GetSensitivity());
		OpenSettings();
		// Opening settings plays nothing; only switching music back on starts the Music track.
		Assert.DoesNotContain("Audio: play", Log());
		Assert.Null(scene.Set("buttonMusic", "true"));
		Assert.Contains("Audio: music Music", Log());
	}

	[Fact]
	public void SwipingSettingsPagesShowsTheirTitles()
	{
		OpenSettings();
		Assert.Equal("Settings", UI.labelMenuTitle.text);
		// Swiping to pages 2, 3, 4, 1 and 3 must show each page's title, including going back to
		// page 1 and returning to a page already seen.
		string[] _titles = { "Credits", "Soundtrack", "More games", "Settings", "Soundtrack" };
		int[] _pages = { 2, 3, 4, 1, 3 };
		for (int i = 0; i < _pages.Length; i++) {
			Assert.Null(scene.Swipe("settings", _pages[i]));
			Assert.Equal(_titles[i], UI.labelMenuTitle.text);
		}
		Back(1f);
		Assert.False(Open(UI.menuMenu));
		OpenSettings();
		Assert.Equal("Settings", UI.labelMenuTitle.text);
		// Reopening settings lands on the first page, whose object is named Settings1, not on the
		// page last swiped to.
		Assert.Equal("Settings1", UI.uicenteronchildMenuMenu.centeredObject.name);
	}

	[Fact]
	public void ManualCalibrationSavesTheZeroTiltAndKeepsIt()
	{
		OpenSettings();
		Assert.Null(scene.Set("sliderSensitivity", "0.3"));
		// This tilt is set before entering, so entering manual calibration saves it as the zero,
		// along with the sensitivity chosen above.
		scene.Tilt(0.1f, 0.1f, -1f);
		Tap("CalibrateManualClicked");
		scene.Wait(1f);
		Assert.True(Open(UI.menuCalibration) && !Open(UI.menuMenu));
		Assert.Equal(0.3f, Storage.LoadFloat("settingsSensitivity"));
		Near(new Vector3(0.1f, 0.1f, -1f), Storage.LoadVector3("settingsZeroCalibration"));
		Vector3 _tilt = new Vector3(0.2f, 0.3f, -0.9f);
		scene.Tilt(_tilt.x, _tilt.y, _tilt.z);
		Tap("CalibrationSetClicked");
		// Set stores the current tilt, and InputManager uses it at once.
		Near(_tilt, Storage.LoadVector3("settingsZeroCalibration"));
		Near(_tilt, Zero);
		Tap("CalibrationExitClicked");
		scene.Wait(1f);
		Assert.True(Open(UI.menuMenu) && !Open(UI.menuCalibration));
		Assert.Equal("Settings", UI.labelMenuTitle.text);
		Restart();
		Near(_tilt, Zero);
		// After the restart the manual indicator is lit and the automatic one is not.
		Assert.True(UI.buttonCalibrationManualIndicator.activeSelf && !UI.buttonCalibrationAutomaticIndicator.activeSelf);
		// entering again keeps the saved zero, whatever the tilt
		OpenSettings();
		scene.Tilt(0.5f, 0, -0.8f);
		Tap("CalibrateManualClicked");
		scene.Wait(1f);
		Near(_tilt, Zero);
		Tap("CalibrationExitClicked");
		scene.Wait(1f);
		// automatic: the zero is the tilt at start
		Tap("CalibrateAutomaticClicked");
		// Choosing automatic stores 1 under settingsCalibration.
		Assert.Equal(1, Storage.LoadInt("settingsCalibration"));
		Restart();
		// After the restart the zero is (0, 0, -1), not the manual tilt saved earlier.
		Near(new Vector3(0, 0, -1), Zero);
		Assert.True(UI.buttonCalibrationAutomaticIndicator.activeSelf && !UI.buttonCalibrationManualIndicator.activeSelf);
	}

	[Fact]
	public void LinksOpenTheirPages()
	{
		OpenSettings();
		string[][] _pages = { new[] { "TwitterClicked", "FacebookClicked", "WebsiteClicked" },
			new[] { "Soundcloud1Clicked", "Soundcloud2Clicked", "Soundcloud3Clicked", "Soundcloud4Clicked", "Soundcloud5Clicked" },
			new[] { "MoreGames1Clicked", "MoreGames2Clicked" } };
		List<string> _urls = new List<string>();
		Log();
		for (int i = 0; i < _pages.Length; i++) {
			// The link pages are settings pages 2 to 4, so index i maps to the swipe i + 2.
			Assert.Null(scene.Swipe("settings", i + 2));
			foreach (string _button in _pages[i]) {
				Tap(_button);
				// Single requires each tap to log exactly one OpenURL line.
				_urls.Add(Log().Split('\n').Single(_line => _line.StartsWith("Application.OpenURL: ")));
			}
		}
		// The ten buttons must give ten different URLs.
		Assert.Equal(10, _urls.Distinct().Count());
		Assert.Contains("twitter.com", _urls[0]);
		Assert.Contains("facebook.com", _urls[1]);
		// Entries 3 to 7 are the five Soundcloud buttons, which follow the three buttons on the
		// first link page.
		Assert.All(_urls.GetRange(3, 5), _url => Assert.Contains("soundcloud.com", _url));
	}

	[Fact]
	public void BackKeyClosesEachLayerThenQuits()
	{
		Tap("ShowMenuInventory");
		scene.Wait(1f);
		Tap("ShowMenuWatchVideo");
		// The back key first closes the video menu and leaves the inventory open.
		Back();
		Assert.True(!Open(UI.menuWatchVideo) && Open(UI.menuInventory));
		Back(1f);
		// Closing the inventory hides the back button and shows the no-ads button.
		Assert.True(!Open(UI.menuInventory) && !Open(UI.buttonBack) && Open(UI.menuNoAdsButton));
		OpenSettings();
		Tap("CalibrateManualClicked");
		scene.Wait(1f);
		Back(1f);
		Assert.True(!Open(UI.menuCalibration) && Open(UI.menuMenu));
		Back(1f);
		Assert.True(!Open(UI.menuMenu) && Open(UI.submenuFrontpage) && Open(UI.buttonSettings));
		Tap("LevelsClicked");
		Back();
		// From the levels submenu, a single back returns to the front page.
		Assert.True(!Open(UI.submenuLevels) && Open(UI.submenuFrontpage) && !Open(UI.buttonBack));
		StartEndless(1);
		scene.Tilt(0.6f, 0, -1);
		scene.Wait(3f);
		Assert.True(Open(UI.menuGameEnd));
		Back(1f);
		// At the end menu, back goes to the endless submenu rather than the front page; one more
		// back reaches the front page, and a back there quits.
		Assert.True(!Open(UI.menuGameEnd) && Open(UI.submenuEndless));
		Back();
		Assert.True(!Open(UI.submenuEndless) && Open(UI.submenuFrontpage));
		Log();
		Back();
		Assert.Contains("Application.Quit", Log());
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void TurningTheDeviceRelaysOutTheMenus()
	{
		// Portrait starts with a field of view of 50, and landscape switches it to 38.
		Assert.Equal(50f, Camera.main.fieldOfView);
		OpenSettings();
		Assert.Null(scene.Swipe("settings", 3));
		Log();
		scene.Rotate(true);
		scene.Wait(1f);
		Assert.Contains("Orientation_Landscape", Log());
		Assert.Equal(38f, Camera.main.fieldOfView);
		Assert.Equal(860, UI.uiRoot.manualHeight);
		// In landscape the root height is 860 and a menu cell is two screens wide at that height:
		// 2 * 1280 * 860 / 720 ≈ 3057.8. The second page sits one cell to the right.
		Assert.Equal(2 * 1280 * 860 / 720.0, UI.gridMenuMenu.cellWidth, 1);
		Assert.Equal(860.0, UI.gridMenuMenu.cellHeight, 1);
		Assert.Equal(UI.gridMenuMenu.cellWidth, UI.gridMenuMenu.transform.GetChild(1).localPosition.x, 1);
		// the open third page stays in view
		Assert.Equal("Soundtrack", UI.labelMenuTitle.text);
		// With the third page (index 2) open, the scroll view sits at minus two cell widths.
		Assert.Equal(-2 * UI.gridMenuMenu.cellWidth, UI.menuMenuScrollView.transform.localPosition.x, 1);
		scene.Rotate(false);
		scene.Wait(1f);
		Assert.Contains("Orientation_Portrait", Log());
		Assert.Equal(50f, Camera.main.fieldOfView);
		// Back in portrait the cell width becomes 2 * 720 * 860 / 1280 = 967.5, and the height is
		// unchanged.
		Assert.Equal(2 * 720 * 860 / 1280.0, UI.gridMenuMenu.cellWidth, 1);
		Assert.Equal(860.0, UI.gridMenuMenu.cellHeight, 1);
	}

	[Fact]
	public void TurningDuringPlayWaitsForTheRunToEnd()
	{
		StartEndless(1);
		Log();
		scene.Rotate(true);
		scene.Wait(0.5f);
		// Rotating during a run changes nothing yet: the orientation stays portrait and nothing is
		// logged until the ball falls and the end menu opens.
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.Equal(50f, Camera.main.fieldOfView);
		Assert.DoesNotContain("Orientation_", Log());
		scene.Tilt(0.6f, 0, -1);
		scene.Wait(3f);
		Assert.True(Open(UI.menuGameEnd));
		Assert.Contains("Orientation_Landscape", Log());
		Assert.Equal(38f, Camera.main.fieldOfView);
	}
}
