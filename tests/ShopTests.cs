/*
 * Drives the inventory shop through taps, swipes and waits, and checks what it shows, saves and
 * logs. Choose builds on OpenShop and Show: it opens the shop, swipes to an item and taps it. It
 * then checks that the shop closed, the ball and camera background changed, and the choice was
 * saved. Tests mark a ball as owned by writing storage before the shop opens.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	// The store stand-in keeps a reported purchase for later tests: the last ball, which no other test needs.
	static readonly string Ball27 = new InAppPurchaseManager().iapBallIdPrefix + 27;

	StorageManager Storage { get { return scene.Manager.storageManager; } }

	// The ball the player rolls: the active inventory item under BallScript.ballObject (returned ones stay there, hidden).
	InventoryItemScript Ball()
	{
		// Passing false skips inactive items, and Assert.Single fails on zero or several, so a
		// choice that leaves two balls visible is caught.
		return Assert.Single(scene.Ball.GetComponent<BallScript>().ballObject.GetComponentsInChildren<InventoryItemScript>(false));
	}

	void OpenShop()
	{
		Tap("ShowMenuInventory");
		scene.Wait(1f);
		Assert.True(Open(UI.menuInventory));
	}

	void Show(int _item)
	{
		// Swipe reports success as null; any other value is the reason it failed.
		Assert.Null(scene.Swipe("inventory", _item));
	}

	void Choose(int _item, int _id)
	{
		OpenShop();
		Show(_item);
		Tap("InventoryItemClicked");
		scene.Wait(1f);
		// Choosing an owned ball closes the shop and brings back the no-ads button; the saved
		// selectedItem is what a restart reads back.
		Assert.False(Open(UI.menuInventory));
		Assert.True(Open(UI.menuNoAdsButton));
		Assert.Equal(_id, Ball().id);
		Assert.Equal(Ball().backgroundColor, Camera.main.backgroundColor);
		Assert.Equal(_id, Storage.LoadInt("selectedItem"));
	}

	bool PlayIcon()
	{
		// Owned items show the play icon with no price and no description; locked ones show a
		// price and no icon.
		return Open(UI.spriteInventoryItemActionIcon) && UI.uispriteInventoryItemActionIcon.spriteName == "icon-play"
			&& UI.uilabelInventoryItemActionValue.text == "" && UI.labelInventoryDescription.text == "";
	}

	[Fact]
	public void ShopShowsBallsAndChoosesAnOwnedOne()
	{
		// the beach ball, won at 50 rooms
		Storage.SaveLong("inventoryitem32", 1);
		OpenShop();
		Assert.Equal("Remove Ads", UI.labelInventoryTitle.text);
		Show(3);
		Assert.Equal("Basketball", UI.labelInventoryTitle.text);
		Assert.Equal("Pass 25 rooms in Endless Hard to unlock it.", UI.labelInventoryDescription.text);
		Assert.Equal("$0.99", UI.uilabelInventoryItemActionValue.text);
		Assert.False(Open(UI.spriteInventoryItemActionIcon));
		Show(2);
		Assert.Equal("Standard Ball", UI.labelInventoryTitle.text);
		Assert.True(PlayIcon());
		Tap("BackClicked");
		scene.Wait(1f);
		// Swipe positions are not ball ids: item 4 is ball 32, saved as owned above, and item 2 is
		// the standard ball 0.
		Choose(4, 32);
		Choose(2, 0);
	}

	[Fact]
	public void BuyingIsAnsweredUnpaidAndItsMessageBlocksTapsForThreeSeconds()
	{
		OpenShop();
		Show(3);
		Log();
		Tap("InventoryItemClicked");
		Assert.Contains("purchase " + scene.Manager.inAppPurchaseManager.iapBallIdPrefix + "6: unpaid", Log());
		Assert.True(Open(UI.panelMessage));
		Assert.Equal("Purchase failed.", UI.labelMessage.text);
		// While the message is open, taps are refused; the waits below put its closing between 2.8
		// and 3.1 s.
		Assert.Equal("input blocked", scene.Tap("BackClicked"));
		scene.Wait(2.8f);
		Assert.True(Open(UI.panelMessage));
		scene.Wait(0.3f);
		Assert.False(Open(UI.panelMessage));
		Show(1);
		Tap("RemoveAdsClicked");
		Assert.Contains("purchase removeads: unpaid", Log());
		Assert.Equal("Purchase failed.", UI.labelMessage.text);
		scene.Wait(3.1f);
		Assert.False(Open(UI.panelMessage));
		// the closed message lets the same ball be tried again
		Show(3);
		Tap("InventoryItemClicked");
		Assert.Contains("ball6: unpaid", Log());
		Assert.Equal(0, Host.exceptions);
	}

	[Fact]
	public void PurchaseMarksTheBallBoughtRestoringSavesItAgainAndItCanBeChosen()
	{
		OpenShop();
		Show(38);
		Assert.False(PlayIcon());
		// The purchase is reported through the plugin hook; the shop answers with the thank-you
		// message, the play icon and a nonzero saved value for the ball.
		Prime31.GoogleIAB.ReportPurchaseForTest(Ball27);
		Assert.Equal("Item purchased. Thank you!", UI.labelMessage.text);
		Assert.True(PlayIcon());
		Assert.True(Storage.LoadLong(Ball27) > 0);
		scene.Wait(3.1f);
		Assert.False(Open(UI.panelMessage));
		// Clearing the saved value means only the restore can make it nonzero again.
		Storage.SaveLong(Ball27, 0);
		Log();
		Tap("RestorePurchasesClicked");
		Assert.Contains("query inventory", Log());
		Assert.Equal("Connecting to the store...", UI.labelMessage.text);
		Assert.True(Storage.LoadLong(Ball27) > 0);
		scene.Wait(3.1f);
		Assert.False(Open(UI.panelMessage));
		// the bought ball is chosen like a won one, from the clock's next second (its purchase time must be past)
		System.Threading.Thread.Sleep(1000);
		Tap("InventoryItemClicked");
		scene.Wait(1f);
		Assert.Equal(27, Ball().id);
		Assert.Equal(27, Storage.LoadInt("selectedItem"));
	}

	[Fact]
	public void VideoGivesAdFreeTimeThatOutlastsARestart()
	{
		OpenShop();
		Assert.Equal("30 minutes", UI.labelButtonWatch.text);
		Tap("WatchVideoClicked");
		Assert.Contains("Ads: showing", Log());
		scene.Wait(1.1f);
		Assert.Equal("Activated", UI.labelButtonWatch.text);
		Assert.Equal("button disabled", scene.Tap("WatchVideoClicked"));
		scene.Wait(2f);
		// 30 minutes is 1800 s, and about 3 s of waiting since activation leaves 1796 to 1799.
		Assert.InRange(Storage.LoadFloat("adFreeTimeLeft"), 1796f, 1799f);
		// as after 29 minutes, then a restart
		Storage.SaveFloat("adFreeTimeLeft", 60f);
		Restart();
		OpenShop();
		Assert.Equal("Activated", UI.labelButtonWatch.text);
		Assert.False(UI.buttonWatch.isEnabled);
		// about 58 s are left
		scene.Wait(55f);
		Assert.Equal("Activated", UI.labelButtonWatch.text);
		scene.Wait(5f);
		Assert.Equal("30 minutes", UI.labelButtonWatch.text);
		Assert.Null(scene.Tap("WatchVideoClicked"));
	}
}
