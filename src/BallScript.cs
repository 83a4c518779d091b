/*
 * Attaches the selected inventory item to the ball and fades the camera background between that
 * item's colour and white as play starts and stops. Choosing an item sets the colour that both
 * fades use. Handlers for static UI, ad and player events are hooked only while the component is
 * enabled. Collisions with layer 13 raise OnHitObject with the squared relative speed and, in mode
 * 2, set hitWall. Each start resets hitWall and collisionCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallScript : MonoBehaviour {

	public delegate void HitObject(Vector3 _position, float _magnitude);
	public static event HitObject OnHitObject;

	
	public GameObject ballObject;
	public bool hitWall;
	public int collisionCount;
	
	/// <summary>
	/// Set by OnGameModeChanged; only mode 2 changes collision handling here.
	/// </summary>
	private int gameMode = 1;
	/// <summary>
	/// Colour of the selected inventory item; a start fades from it to white and a stop fades back.
	/// </summary>
	private Color cameraColor;
	private float cameraColorAnimationTime = 0.5f;
	
	void OnEnable() { 
		UIManager.OnGameStarted += OnGameStarted;
		UIManager.OnGameModeChanged += OnGameModeChanged;
		// Viewing a video ad to continue is handled as a fresh start, resetting counters and
		// fading to white.
		AdManager.OnVideoAdToContinueGameViewed += OnGameStarted;
		UIManager.OnInventoryItemSelected += OnInventoryItemSelected;
		PlayerScript.OnGameStopped += OnGameStopped;
	}

	void OnDisable() { 
		UIManager.OnGameStarted -= OnGameStarted;
		UIManager.OnGameModeChanged -= OnGameModeChanged;
		AdManager.OnVideoAdToContinueGameViewed -= OnGameStarted;
		UIManager.OnInventoryItemSelected -= OnInventoryItemSelected;
		PlayerScript.OnGameStopped -= OnGameStopped;
	}

	void OnGameModeChanged(int _mode) {
		gameMode = _mode;
	}

	void OnGameStarted() {
		collisionCount = 0;
		hitWall = false;
		// Ignoring time scale lets the fade play on real time even when the game's time scale is
		// zero.
		LeanTween.value(gameObject, UpdateCameraColor, cameraColor, Color.white, cameraColorAnimationTime)
		.setEase(LeanTweenType.easeInOutQuad)
		.setIgnoreTimeScale(true);
	}

	void OnGameStopped(int _reason) {
		LeanTween.value(gameObject, UpdateCameraColor, Color.white, cameraColor, cameraColorAnimationTime)
		.setEase(LeanTweenType.easeInOutQuad)
		.setIgnoreTimeScale(true);
	}

	void UpdateCameraColor(Color _color) {
		Camera.main.backgroundColor = _color;
	}

	void OnInventoryItemSelected(int _item) {
		// Check for inventory item and return to pool
		if(ballObject.transform.childCount > 0) {
			// Children are copied out first so the live hierarchy isn't walked while items are
			// handed to the pool.
			List<Transform> items = new List<Transform>(ballObject.transform.childCount);
			foreach(Transform child in ballObject.transform) {
				items.Add(child);
			}
			foreach(Transform child in items) {
				InventoryItemScript inventoryItemScript = child.GetComponent<InventoryItemScript>();
				// A child with a negative id stays attached.
				if(inventoryItemScript.id >= 0) {
					Manager.instance.poolManager.returnInventoryItem(inventoryItemScript.id, child.gameObject);
				}
			}
		}

		// Get and position new inventory item
		GameObject inventoryItem = Manager.instance.poolManager.getInventoryItem(_item);
		inventoryItem.layer = 12;
		inventoryItem.transform.parent = ballObject.transform;
		inventoryItem.transform.localPosition = Vector3.zero;
		inventoryItem.transform.localScale = Vector3.one;
		inventoryItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
		
		// Camera background color based on Inventory Item
		InventoryItemScript script = inventoryItem.GetComponent<InventoryItemScript>();
		cameraColor = script.backgroundColor;
		Camera.main.backgroundColor = cameraColor;
	}

	void OnCollisionEnter(Collision other) {
		if(other.gameObject.layer == 13) {
			// The squared speed avoids a square root. With a threshold of 1, a relative speed of
			// 0.8 gives 0.64 and raises nothing, while 2 gives 4 and passes 4 on as the magnitude.
			float squaredVelocity = other.relativeVelocity.sqrMagnitude;
			if(squaredVelocity >= 1f && OnHitObject != null) {
				OnHitObject.Invoke(other.transform.position, squaredVelocity);
			}

			if(gameMode == 2) {
				hitWall = true;
			}
		}
	}

}
