/*
 * Checks a fresh launch and what later launches read back from storage: the menus shown, default
 * settings, the restored ball, level unlocks and store prices. Tests write storage directly and
 * then call Restart, so the start-up code loads those values.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	StorageManager Storage { get { return scene.Manager.storageManager; } }

	// The ball the player rolls: the inventory item under BallScript.ballObject.
	InventoryItemScript Ball()
	{
		// Takes the first child only; ChosenBallIsRestoredOnlyWhileOwned checks that there is just
		// one.
		return scene.Ball.GetComponent<BallScript>().ballObject.transform.GetChild(0).GetComponent<InventoryItemScript>();
	}

	[Fact]
	public void StartShowsFrontPageAndSavesDefaultSettings()
	{
		Assert.True(Open(UI.menuMain) && Open(UI.submenuFrontpage) && Open(UI.buttonSettings) && Open(UI.menuNoAdsButton));
		Assert.False(Open(UI.menuMenu) || Open(UI.menuGameEnd) || Open(UI.menuInventory) || Open(UI.menuCalibration)
			|| Open(UI.submenuEndless) || Open(UI.submenuLevels) || Open(UI.buttonBack) || Open(UI.panelMessage));
		Assert.Contains("Audio: music Music", Log());
		// After a restart the defaults written by the first launch are loaded back, so the checks
		// cover both storage and the settings controls.
		Restart();
		Assert.True(Storage.LoadBool("settingsMusic") && Storage.LoadBool("settingsSound") && Storage.LoadBool("settingsShadows")
			&& Storage.LoadBool("settingsBackground") && Storage.HasBool("settingsBattery") && !Storage.LoadBool("settingsBattery"));
		Assert.Equal(0.5f, Storage.LoadFloat("settingsSensitivity"));
		Assert.Equal(1, Storage.LoadInt("settingsCalibration"));
		Assert.True(UI.buttonMusic.value && UI.buttonSound.value && UI.buttonShadows.value && UI.buttonBackground.value && !UI.buttonBattery.value);
		Assert.Equal(0.5f, UI.sliderSensitivity.value);
		Assert.Equal(LightShadows.Hard, UI.mainLight.shadows);
		Assert.Equal(60, Application.targetFrameRate);
	}

	[Fact]
	public void ChosenBallIsRestoredOnlyWhileOwned()
	{
		Assert.Equal(0, Ball().id);
		// Ball 6 is marked owned; it is item 3 in the shop's swipe order.
		Storage.SaveLong("inventoryitem6", 1);
		Tap("ShowMenuInventory");
		scene.Wait(1f);
		Assert.Null(scene.Swipe("inventory", 3));
		Tap("InventoryItemClicked");
		scene.Wait(1f);
		Restart();
		Assert.Equal(6, Ball().id);
		// Only one ball object remains, so the restored ball replaced the standard one instead of
		// being added beside it.
		Assert.Equal(1, scene.Ball.GetComponent<BallScript>().ballObject.transform.childCount);
		Assert.Equal(Ball().backgroundColor, Camera.main.backgroundColor);
		// no longer owned: the standard ball
		Storage.SaveLong("inventoryitem6", 0);
		Restart();
		Assert.Equal(0, Ball().id);
		Assert.Equal(Ball().backgroundColor, Camera.main.backgroundColor);
	}

	[Fact]
	public void LevelMenuOpensLevelOneAndSavedUnlocks()
	{
		Tap("LevelsClicked");
		// Ten levels, of which only level 1 is playable on a fresh save.
		Assert.Equal(10, UI.goLevelsGrid.transform.childCount);
		Assert.Null(scene.Swipe("levels", 1));
		Assert.True(UI.uibuttonLevelsPlay.isEnabled);
		Assert.Equal("icon-play", UI.spriteLevelsPlayIcon.spriteName);
		Assert.Null(scene.Swipe("levels", 2));
		Assert.False(UI.uibuttonLevelsPlay.isEnabled);
		Assert.Equal("icon-lock", UI.spriteLevelsPlayIcon.spriteName);
		Assert.Equal("-", UI.labelLevelsModeHighscore.text);
		// A locked level's play button is disabled, and Tap reports that instead of acting.
		Assert.Equal("button disabled", scene.Tap("PlayGameModeLevelsClicked"));
		// The saved unlock is read on restart; it opens level 2 only, and level 3 stays locked.
		Storage.SaveBool("level2Unlocked", true);
		Restart();
		Tap("LevelsClicked");
		Assert.Null(scene.Swipe("levels", 2));
		Assert.True(UI.uibuttonLevelsPlay.isEnabled);
		Assert.Null(scene.Swipe("levels", 3));
		Assert.False(UI.uibuttonLevelsPlay.isEnabled);
	}

	[Fact]
	public void ShopShowsStorePrices()
	{
		Tap("ShowMenuInventory");
		scene.Wait(1f);
		// The first item's buy button shows $1.99, and the Basketball below is priced at $0.99.
		Assert.Equal("$1.99", UI.labelIconButtonBuy.text);
		Assert.Null(scene.Swipe("inventory", 3));
		Assert.Equal("Basketball", UI.labelInventoryTitle.text);
		Assert.Equal("$0.99", UI.uilabelInventoryItemActionValue.text);
	}
}
