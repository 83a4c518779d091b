/*
 * While enabled, listens for UIManager focus events and in-app purchase completions. The container
 * whose id matches the focused id spins its item model endlessly, and every other container stops
 * any tween on its model. A purchase whose non-empty ID equals iapId marks the item owned.
 */
using UnityEngine;

public class InventoryItemContainerScript : MonoBehaviour 
{
	public GameObject itemObject;
	public int id;
	public string iapId;
	public string title;
	public string description;
	public bool owned;

	void OnEnable()
	{
		UIManager.OnInventoryItemFocused += OnInventoryItemFocused;
		InAppPurchaseManager.OnPurchaseCompleted += OnPurchaseCompleted;
	}

	void OnDisable()
	{
		UIManager.OnInventoryItemFocused -= OnInventoryItemFocused;
		InAppPurchaseManager.OnPurchaseCompleted -= OnPurchaseCompleted;
	}

	void OnInventoryItemFocused(int _id)
	{
		if(_id == id)
		{
			if (LeanTween.isTweening(itemObject)) LeanTween.cancel(itemObject);
            LeanTween.rotateAroundLocal(itemObject, new Vector3(-45, 45, 0), 360f, 3f).setRepeat(-1);
		}
		else
		{
			if (LeanTween.isTweening(itemObject)) LeanTween.cancel(itemObject);
		}
	}
	
	void OnPurchaseCompleted(string _iapId)
	{
		if(_iapId != string.Empty && _iapId == iapId)
		{
			owned = true;
		}
	}
}
