/*
 * Builds the ball catalogue in memory, shows it as a scrolling grid of 3D models, and unlocks
 * balls as game rewards. Start must run first: it creates 38 entries in the order of
 * inventoryItemOrder and clears locked on each one the player owns. Ownership comes from stored
 * Unix timestamps, either under "inventoryitem" plus the id for reward unlocks or under the IAP id
 * that InAppPurchaseManager saves after a purchase. InitInventory fills or refreshes the grid with
 * pooled models and CloseInventory hands them back, while UnlockItems picks rewards by the game
 * mode last reported by UIManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryManager : MonoBehaviour
{
	public delegate void InventoryInitialized (GameObject _firstItem);

	public static event InventoryInitialized OnInventoryInitialized;

	public delegate void InventoryItemsUnlocked (int _count);

	public static event InventoryItemsUnlocked OnInventoryItemsUnlocked;

	public GameObject groupInventoryItems;

	private UIGrid gridInventoryItems;

	public UIScrollView scrollviewInventoryItems;

	public GameObject prefabInventoryItemContainer;

	/// <summary>
	/// Same order as inventoryItemOrder; null until Start runs.
	/// </summary>
	private InventoryItem[] inventoryItems;

	/// <summary>
	/// Must equal the length of inventoryItemOrder, which Start walks by index.
	/// </summary>
	private int inventoryItemCount = 38;

	/// <summary>
	/// Id of the remove-ads entry, placed first in the order and given the IAP id "removeads".
	/// </summary>
	private int inventoryItemNoAdsId = 10000;

	public GameObject lightInventory;

	public Camera cameraInventory3DItems;

	private InventoryItemContainerScript[] inventoryItemContainerScripts;
	private GameObject[] inventoryItemObjects;

	int inventoryItemStandardBallId = 0;

	/// <summary>
	/// Replaced in Start by the stored selection or 0.
	/// </summary>
	private int selectedInventoryItem = 10000;

	/// <summary>
	/// Display order of item ids; position 0 gets the camera focus when the grid is built.
	/// </summary>
	private int[] inventoryItemOrder = new int[] {10000, 0, 6, 32, 19, 35, 11, 17, 33, 3, 7, 16, 28, 2, 15, 26, 30, 21, 18, 22, 4, 14, 34, 13, 25, 31, 29, 12, 24, 23, 1, 8, 5, 10, 20, 9, 36, 27};

	/// <summary>
	/// Row index is the level in Levels mode and columns hold the balls earned by one, two and
	/// three stars; row 0 is empty, so levels 1 to 10 carry rewards.
	/// </summary>
	private int[][] inventoryItemLevelUnlockables = new int[][] {
		null,
		new int[] {33, 3, 7},
		new int[] {16, 28, 2},
		new int[] {15, 26, 30},
		new int[] {21, 18, 22},
		new int[] {4, 14, 34},
		new int[] {13, 25, 31},
		new int[] {29, 12, 24},
		new int[] {23, 1, 8},
		new int[] {5, 10, 20},
		new int[] {9, 36, 27}
	};

	/// <summary>
	/// Stays 1 (Endless) until UIManager raises OnGameModeChanged; UnlockItems also handles 2
	/// (Target) and 3 (Levels).
	/// </summary>
	private int gameMode = 1;

	void OnEnable ()
	{
		// UIManager
		UIManager.OnGameModeChanged += OnGameModeChanged;
	}

	void OnDisable ()
	{
		// UIManager
		UIManager.OnGameModeChanged -= OnGameModeChanged;
	}

	private void OnGameModeChanged (int _mode)
	{
		gameMode = _mode;
	}

	public int GetInventoryItemNoAdsId ()
	{
		return inventoryItemNoAdsId;
	}

	public int[] GetInventoryItemOrder ()
	{
		return inventoryItemOrder;
	}

	void Start ()
	{
		// Initialise
		inventoryItems = new InventoryItem[inventoryItemCount];
		string _iapId;
		// Read here, so InAppPurchaseManager must already be reachable through Manager.instance.
		string _iapIdPrefix = Manager.instance.inAppPurchaseManager.iapBallIdPrefix;
		bool _locked = true;
		int _id;
		string _name = string.Empty;
		string _description = string.Empty;
		for (int i = 0; i < inventoryItemCount; i++) {
			_id = inventoryItemOrder [i];
			if (_id == inventoryItemNoAdsId) {
				_iapId = "removeads";
				_locked = false;
				_name = Localization.Get ("RemoveAdsTitle");
				_description = Localization.Get ("RemoveAdsDescription");
			} else if (_id == inventoryItemStandardBallId) {
				_iapId = string.Empty;
				_locked = false;
				_name = Localization.Get ("Ball" + _id + "Title");
				_description = Localization.Get ("Ball" + _id + "Description");
			} else {
				// Ball 32 gets the prefix plus "32", the same key InAppPurchaseManager saves when
				// that product is bought.
				_iapId = _iapIdPrefix + string.Empty + _id;
				_locked = true;
				_name = Localization.Get ("Ball" + _id + "Title");
				_description = Localization.Get ("Ball" + _id + "Description");
			}
			inventoryItems [i] = new InventoryItem (_id, _iapId, _name, _description, _locked);
		}

		// Get reference to grid
		gridInventoryItems = groupInventoryItems.GetComponent<UIGrid> ();

		string _itemstoragekey;


		// Check for the ball which is unlocked by default
		_itemstoragekey = "inventoryitem0";
		// Writing a timestamp on first launch lets PlayerOwnsInventoryItem report the standard
		// ball as owned.
		if (!Manager.instance.storageManager.HasLong (_itemstoragekey)) {
			// Store the purchase time if it doesn't already exist			
			long _unixTimestamp = Manager.instance.generalManager.UnixTimeNow ();
			Manager.instance.storageManager.SaveLong (_itemstoragekey, _unixTimestamp);
		}

		// Load the selected ball
		if (Manager.instance.storageManager.HasInt ("selectedItem")) {
			// If the player does not own the stored ball, the check below falls back to 0 in
			// memory only and the stored value is left as it is.
			selectedInventoryItem = Manager.instance.storageManager.LoadInt ("selectedItem");
		} else {
			Manager.instance.storageManager.SaveInt ("selectedItem", 0);
			selectedInventoryItem = 0;
		}

		// Check whether the ball has been purchased
		if (selectedInventoryItem > 0 && !PlayerOwnsInventoryItem (selectedInventoryItem)) {
			// The ball hasn't been purchased
			selectedInventoryItem = 0;
		}

		// Unlocks every owned entry, whether it was earned in play or bought.
		int inventoryCount = inventoryItems.Length;
		if (inventoryCount > 0) {
			for (int i = 0; i < inventoryCount; i++) {
				if (PlayerOwnsInventoryItem (inventoryItems [i].id)) {
					inventoryItems [i].locked = false;
				}
			}
		}
		// Send the first selected item id to the UIManager to mark the check icon
		Manager.instance.uiManager.SendSelectBallEvent (selectedInventoryItem);
	}

	public bool InventoryItemLocked (int _id)
	{
		int _count = inventoryItems.Length;
		if (_count > 0) {
			for (int j = 0; j < _count; j++) {
				if (inventoryItems [j].id == _id) {
					return inventoryItems [j].locked;
				}
			}
		}
		// Unknown ids count as locked.
		return true;
	}

	/// <summary>
	/// Checks two stored timestamps: first the reward key "inventoryitem" plus the id, which counts
	/// if positive and not later than now, then, for entries with an IAP id, the purchase key,
	/// which counts only if positive and strictly earlier than now. For ball 6 that is
	/// "inventoryitem6", then the IAP prefix plus "6". Ids outside the catalogue return false.
	/// </summary>
	public bool PlayerOwnsInventoryItem (int _id)
	{
		long _currentTimestap = Manager.instance.generalManager.UnixTimeNow ();
		// Get the ball
		InventoryItem _inventoryItem = GetInventoryItem (_id);

		if (_inventoryItem != null) {
			long _purchaseTimestamp = Manager.instance.storageManager.LoadLong ("inventoryitem" + _inventoryItem.id);
			if (_purchaseTimestamp > 0 && _purchaseTimestamp <= _currentTimestap) {
				return true;
			} else {
				// If the IAP id is not empty, check the purchase details
				if (_inventoryItem.iapId != string.Empty) {
					long _purchaseTimestampIAP = Manager.instance.storageManager.LoadLong (_inventoryItem.iapId);
					if (_purchaseTimestampIAP > 0 && _purchaseTimestampIAP < _currentTimestap) {
						return true;
					}
				}
			}
		}
		return false;
	}

	public int GetItemsCount ()
	{
		return inventoryItemCount;
	}

	public int GetSelectedItemId ()
	{
		return selectedInventoryItem;
	}

	/// <summary>
	/// Saves the choice without checking ownership.
	/// </summary>
	public void SetSelectedItemId (int _id)
	{
		Manager.instance.storageManager.SaveInt ("selectedItem", _id);
		selectedInventoryItem = _id;
	}

	/// <summary>
	/// Does nothing until Start has built the entries. The first call, with an empty grid, creates
	/// a container per entry; later calls reuse those containers and only reattach fresh pooled
	/// models. OnInventoryInitialized receives the container at position 0.
	/// </summary>
	public void InitInventory ()
	{
		if (inventoryItems != null) {
			ActivateInventoryAssets ();
			GameObject _firstItem = null;
			if (groupInventoryItems.transform.childCount == 0) {
				// Add items
				gridInventoryItems.Reposition ();
				scrollviewInventoryItems.ResetPosition ();

				int _count = inventoryItems.Length;
				inventoryItemContainerScripts = new InventoryItemContainerScript[_count];
				inventoryItemObjects = new GameObject[_count];

				GameObject _inventoryItem = null;
				GameObject _inventoryItemContainer = null;
				InventoryItemContainerScript _inventoryItemContainerScript = null;

				int _inventoryItemId = 0;
				for (int i = 0; i < _count; i++) {
					_inventoryItemId = inventoryItems [i].id;
					// An id with no pooled model gets no container, leaving its slots in both
					// arrays null.
					_inventoryItem = Manager.instance.poolManager.getInventoryItem (_inventoryItemId);
					if (_inventoryItem != null) {
						_inventoryItemContainer = NGUITools.AddChild (groupInventoryItems, prefabInventoryItemContainer);

						// Set first item
						if (i == 0) {
							_firstItem = _inventoryItemContainer;
						}

						_inventoryItemContainer.transform.name = _inventoryItemId.ToString ();


						// Get reference to script on the container
						_inventoryItemContainerScript = _inventoryItemContainer.GetComponent<InventoryItemContainerScript> ();
						inventoryItemContainerScripts [i] = _inventoryItemContainerScript;
						inventoryItemObjects [i] = _inventoryItem;

						// Set focus on first item
						bool _focusCamera = i == 0;
						InitInventoryItemContainer (inventoryItemContainerScripts [i], _inventoryItemId, _inventoryItem, _focusCamera);
					}
				}
				gridInventoryItems.Reposition ();
				scrollviewInventoryItems.ResetPosition ();
			} else {
				// Init items
				gridInventoryItems.Reposition ();
				scrollviewInventoryItems.ResetPosition ();
				// Reads ids back from the containers, so it relies on InitInventoryItemContainer
				// having set them during the first build.
				int _count = inventoryItemContainerScripts.Length;
				if (_count > 0) {
					int _inventoryItemId = 0;
					GameObject _inventoryItem;
					for (int i = 0; i < _count; i++) {
						_inventoryItemId = inventoryItemContainerScripts [i].id;

						// Set first item
						if (i == 0) {
							_firstItem = inventoryItemContainerScripts [i].gameObject;
						}

						_inventoryItem = Manager.instance.poolManager.getInventoryItem (_inventoryItemId);
						if (_inventoryItem != null) {
							inventoryItemObjects [i] = _inventoryItem;
							bool _focusCamera = i == 0;
							InitInventoryItemContainer (inventoryItemContainerScripts [i], _inventoryItemId, _inventoryItem, _focusCamera);
						}
					}
					gridInventoryItems.repositionNow = true; // Force reposition
					scrollviewInventoryItems.ResetPosition ();
				}
			}

			if (OnInventoryInitialized != null) {
				OnInventoryInitialized (_firstItem);
			}
		}
	}

	/// <summary>
	/// Copies the entry's fields and current ownership into the container script, then puts the
	/// pooled model under the container's itemObject with local position zero, scale one and a
	/// rotation chosen by id.
	/// </summary>
	private void InitInventoryItemContainer (InventoryItemContainerScript _script, int _inventoryItemId, GameObject _inventoryItemObject, bool _focusCamera)
	{
		// Set variables of InventoryItemContainerScript
		InventoryItem _inventoryItem = GetInventoryItem (_inventoryItemId);
		_script.id = _inventoryItem.id;
		_script.iapId = _inventoryItem.iapId;
		_script.title = _inventoryItem.name;
		_script.description = _inventoryItem.description;

		if (PlayerOwnsInventoryItem (_inventoryItem.id)) {			
			_script.owned = true;
		} else {
			_script.owned = false;
		}

		// Set variables of the container
		// Set the parent to the inventory object's empty
		_inventoryItemObject.transform.parent = _script.itemObject.transform;
		_inventoryItemObject.layer = 19;
		_inventoryItemObject.transform.localPosition = Vector3.zero;

		// Hokey pokey to prevent wigglies
		if (_inventoryItem.id == 6 || _inventoryItem.id == 35 || _inventoryItem.id == 3 || _inventoryItem.id == 34) {
			_inventoryItemObject.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, -126f));
		} else if (_inventoryItem.id == 2) {
			_inventoryItemObject.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, 144f));
		} else {
			_inventoryItemObject.transform.localRotation = Quaternion.Euler (Vector3.zero);
		}
		_inventoryItemObject.transform.localScale = Vector3.one;

		if (_focusCamera) {
			// Set camera to focus on this item
			FocusInventoryCamera (_inventoryItemObject);
		}
	}

	// Get inventory item object by id
	public InventoryItem GetInventoryItem (int _id)
	{
		// Returns null before Start has run or for an id outside the catalogue.
		if (inventoryItems != null) {
			int _countInventory = inventoryItems.Length;
			for (int i = 0; i < _countInventory; i++) {
				if (inventoryItems [i].id == _id) {
					return inventoryItems [i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Needs InitInventory to have run, since it walks inventoryItemObjects; each model goes back
	/// to the pool under the id on its own InventoryItemScript.
	/// </summary>
	public void CloseInventory ()
	{
		// Close the inventory
		int _count = inventoryItemObjects.Length;
		if (_count > 0) {
			for (int i = 0; i < _count; i++) {
				InventoryItemScript _inventoryItemScript = inventoryItemObjects [i].GetComponent<InventoryItemScript> ();
				Manager.instance.poolManager.returnInventoryItem (_inventoryItemScript.id, inventoryItemObjects [i]);
			}
		}
		gridInventoryItems.Reposition ();
		scrollviewInventoryItems.ResetPosition ();
		scrollviewInventoryItems.transform.localPosition = Vector3.zero;

		lightInventory.SetActive (false);
		cameraInventory3DItems.enabled = false;
	}

	public void FocusInventoryCamera (GameObject _go)
	{
		// Puts the camera at x 0 and z -2, a quarter unit below the item; an item at y 1.0 puts
		// the camera at (0, 0.75, -2).
		float _posy = _go.transform.position.y - 0.25f;
		// Move the camera to focus on the specific item
		cameraInventory3DItems.transform.position = new Vector3 (0, _posy, -2f);
	}

	public void ActivateInventoryAssets ()
	{
		lightInventory.SetActive (true);
		cameraInventory3DItems.enabled = true;
	}

	public void DeactivateInventoryAssets ()
	{
		lightInventory.SetActive (false);
		cameraInventory3DItems.enabled = false;
	}


	/// <summary>
	/// Writes the reward timestamp that PlayerOwnsInventoryItem reads and unlocks the in-memory
	/// entry; ids outside the catalogue are ignored.
	/// </summary>
	private void UnlockItem (int _id)
	{
		int _count = inventoryItems.Length;
		if (_count > 0) {
			for (int i = 0; i < _count; i++) {
				if (inventoryItems [i].id == _id) {
					long _unixtimestamp = Manager.instance.generalManager.UnixTimeNow ();
					Manager.instance.storageManager.SaveLong ("inventoryitem" + _id, _unixtimestamp);
					inventoryItems [i].locked = false;
				}
			}
		}
	}

	/// <summary>
	/// Thresholds add up: an Endless score of 60 yields balls 6 and 32, and in Levels two stars
	/// yield the first two balls of that level's row. _level indexes inventoryItemLevelUnlockables
	/// directly, so it must be from 0 to 10.
	/// </summary>
	public void UnlockItems (int _score, int _level, int _stars)
	{
		List<int> _itemIDs = new List<int> ();
		if (gameMode == 1) {
			// Endless

			// 25 - Basketball
			if (_score >= 25) {
				_itemIDs.Add (6);
			}
			// 50 - Beach Ball
			if (_score >= 50) {
				_itemIDs.Add (32);
			}
			// 100 - Billiard
			if (_score >= 100) {
				_itemIDs.Add (19);
			}
		} else if (gameMode == 2) {
			// Target
			// 25 - Eye Ball
			if (_score >= 25) {
				_itemIDs.Add (35);
			}
			// 50 - Glass Marble
			if (_score >= 50) {
				_itemIDs.Add (11);
			}
			// 100 - Golf Ball
			if (_score >= 100) {
				_itemIDs.Add (17);
			}
		} else if (gameMode == 3 && inventoryItemLevelUnlockables [_level] != null) {
			// Levels
			if (_stars == 1) {
				_itemIDs.Add (inventoryItemLevelUnlockables [_level] [0]);
			}
			if (_stars == 2) {
				_itemIDs.Add (inventoryItemLevelUnlockables [_level] [0]);
				_itemIDs.Add (inventoryItemLevelUnlockables [_level] [1]);
			}
			if (_stars == 3) {
				_itemIDs.Add (inventoryItemLevelUnlockables [_level] [0]);
				_itemIDs.Add (inventoryItemLevelUnlockables [_level] [1]);
				_itemIDs.Add (inventoryItemLevelUnlockables [_level] [2]);
			}
		}

		// 6 - Basketball
		// 35 - EyeBall
		// 32 - Beach Ball
		// 11 - Marble
		// 19 - Billiard
		// 17 - Golf
		// Unlock items based on score
		if (_itemIDs.Count > 0) {
			if (OnInventoryItemsUnlocked != null) {
				// Counted before the loop below unlocks anything, so the number covers only balls
				// not yet owned; with balls 6 and 32 earned and 6 already owned, listeners get 1.
				OnInventoryItemsUnlocked (_itemIDs.FindAll (_id => !PlayerOwnsInventoryItem (_id)).Count);
			}
			int _firstItem = 0;
			foreach (int _itemID in _itemIDs) {
				if (!PlayerOwnsInventoryItem (_itemID)) {
					// Zero can mean "none yet" because ball 0 is in no reward list.
					if (_firstItem == 0) {
						_firstItem = _itemID;
					}
					UnlockItem (_itemID);
				}
			}
			// If we have an item the player hasn't unlocked yet
			if (_firstItem != 0) {
				// Only the first newly unlocked ball is shown, 32 in the example above.
				Manager.instance.uiManager.ShowMenuInventoryItemUnlocked (_firstItem);
			}
		}
	}

}
