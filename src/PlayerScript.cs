/*
 * Steers a tilt-controlled ball from device acceleration, measured against a calibrated zero
 * vector, as forces on its Rigidbody, and makes the camera follow and tilt with it. A round begins
 * with BallInit, which tweens the ball to a ready height and freezes its position. OnGameStarted
 * or OnGameContinued then drop it to the start height, and the tween callback makes it live. While
 * alive, falling below deactivateLimit, hitting a wall or touching the goal ends the round through
 * OnGameStopped with reason 1, 2 or 3. The handlers share the alive, ballInitializing and
 * calibration flags, so the order of UI, ad and goal events decides which steps run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerScript : MonoBehaviour {

	/// <summary>
	/// Raised with 1 when the ball falls below deactivateLimit, with 2 at the end of the wall-hit
	/// sequence and with 3 at the end of the goal sequence.
	/// </summary>
	public delegate void GameStopped(int _reason);
	public static event GameStopped OnGameStopped;

	/// <summary>
	/// Raised with the ball's current position at the start of both the death and the goal
	/// sequence.
	/// </summary>
	public delegate void PlayerExplode(Vector3 _position);
	public static event PlayerExplode OnPlayerExplode;

	/// <summary>
	/// Only read in BallPlayReady, where a value above 2 starts the stopwatch.
	/// </summary>
	private int gameMode = 1;
	private bool ballInitializing = false;
	/// <summary>
	/// Gates steering, the death checks and the camera follow; while false, FixedUpdate only spins
	/// the ball in place with torque.
	/// </summary>
	private bool alive = false;
	private bool calibrating = false;
	/// <summary>
	/// Set once per round when the ball first drops to y -4, so the extra impulse and screenshot
	/// happen once and the camera stops following.
	/// </summary>
	private bool dropForceAdded = false;
	private bool deathWaitingStarted = false;
	private float speed = 4750.0f;
	private Vector3 playerInitPosition = new Vector3(0, 25, 0);
	private float playerReadyPositionY = 17.0f;
	private float playerStartPositionY = 1.4f;
	private Vector3 cameraStartPosition = new Vector3(0, 15, 0);
	private float sensitivity = 0.5f;
	/// <summary>
	/// Dead zone: tilt components with an absolute value below this become zero.
	/// </summary>
	private float movementZeroLimit = 0.03f;
	/// <summary>
	/// The accelerometer reading treated as level; getDeviceAcceleration builds its steering axes
	/// relative to this vector.
	/// </summary>
	private Vector3 zeroAcceleration = Vector3.zero;
	/// <summary>
	/// 1 averages samples taken during the drop, 2 takes the input manager's stored zero;
	/// SetCalibration leaves zeroAcceleration alone for any other value.
	/// </summary>
	private int calibration = 1;
	private Vector3 movement = Vector3.zero;
	/// <summary>
	/// Bit 11 only, so the floor sphere cast sees just layer 11.
	/// </summary>
	private int layerMask = 1 << 11;
	public GameObject playerObject;
	public GameObject playerTrail;
	public GameObject cameraContainer;
	private Rigidbody playerRigidBody;
	private BallScript playerBallScript;
	private Transform playerTransform;
	private float deactivateLimit;
	private float dragOnFloor = 4;
	private float dragInAir = 1;
	private AudioObject soundBallRoll;
	private bool onFloor = false;
	private float dropAnimationTime = 0.4f;
	/// <summary>
	/// Samples are summed in FixedUpdate while this flag is set and averaged in SetCalibration.
	/// </summary>
	private bool collectingCalibrationValues = false;
	private int calibrationValueCount = 0;
	private float calibrationX = 0;
	private float calibrationY = 0;
	private float calibrationZ = 0;

	/// <summary>
	/// Each subscription here is removed in OnDisable, so a disabled player receives no events.
	/// </summary>
	void OnEnable () {
		UIManager.OnGameStarted += OnGameStarted;
		UIManager.OnGameContinued += OnGameContinued;
		UIManager.OnManualCalibrationStarted += OnManualCalibrationStarted;
		UIManager.OnManualCalibrationSetClicked += OnManualCalibrationSetClicked;
		UIManager.OnManualCalibrationEnded += OnManualCalibrationEnded;
		RoomScript.OnPlayerActivatedDoor += OnPlayerActivatedDoor;
		UIManager.OnCalibrationSet += OnCalibrationSet;
		UIManager.OnGameModeChanged += OnGameModeChanged;
		GoalTriggerScript.OnGoalTriggerTouched += OnGoalTriggerTouched;
		UIManager.OnGameOver += OnGameOver;
		AdManager.OnVideoAdToContinueGameViewed += OnVideoAdToContinueGameViewed;
	}
	void OnDisable () {
		UIManager.OnGameStarted -= OnGameStarted;
		UIManager.OnGameContinued -= OnGameContinued;
		UIManager.OnManualCalibrationStarted -= OnManualCalibrationStarted;
		UIManager.OnManualCalibrationSetClicked -= OnManualCalibrationSetClicked;
		UIManager.OnManualCalibrationEnded -= OnManualCalibrationEnded;
		RoomScript.OnPlayerActivatedDoor -= OnPlayerActivatedDoor;
		UIManager.OnCalibrationSet -= OnCalibrationSet;
		UIManager.OnGameModeChanged -= OnGameModeChanged;
		GoalTriggerScript.OnGoalTriggerTouched -= OnGoalTriggerTouched;
		UIManager.OnGameOver -= OnGameOver;
		AdManager.OnVideoAdToContinueGameViewed -= OnVideoAdToContinueGameViewed;
	}
	/// <summary>
	/// Components are cached before BallInit(true), which already uses the rigidbody and transform.
	/// </summary>
	void Awake () {
		playerRigidBody = playerObject.GetComponent<Rigidbody>();
		playerBallScript = playerObject.GetComponent<BallScript>();
		playerTransform = playerObject.transform;
		BallInit(true);
	}

	// PRIVATE
	private void OnGameModeChanged (int _mode) {
		gameMode = _mode;
	}
	private void OnCalibrationSet (int _mode) {
		calibration = _mode;

		if (_mode == 2) {
			zeroAcceleration = Manager.instance.inputManager.GetZeroAcceleration();
		}
	}
	private void OnGameStarted () {
		// If the ready tween is still running, it is cancelled and BallInitReady's work is done
		// here so the drop starts from a known state.
		if (ballInitializing) {
			LeanTween.cancel(playerObject);
			playerRigidBody.constraints = RigidbodyConstraints.FreezePosition;
			playerRigidBody.isKinematic = false;
			playerRigidBody.drag = dragOnFloor;
			SetCalibration();
			ballInitializing = false;
		}

		deactivateLimit = Manager.instance.gameManager.getDeactivateLimit();

		// Kinematic during the drop so the tween, not physics, moves the ball.
		playerRigidBody.isKinematic = true;
		playerRigidBody.constraints = RigidbodyConstraints.None;
		collectingCalibrationValues = false;
		// Clears the previous round's samples so they do not skew the new average.
		calibrationX = calibrationY = calibrationZ = calibrationValueCount = 0;

		if (calibration == 1) {
			// Sampling starts a quarter of the way into the drop, 0.1 s with the 0.4 s drop time.
			StartCoroutine("WaitBeforeCollectingCalibration");
		}

		// Drops the ball to y 1.4 over 0.4 s; BallPlayReady then makes it live.
		LeanTween.moveLocalY(playerObject, playerStartPositionY, dropAnimationTime).setOnComplete(BallPlayReady).setEase(LeanTweenType.easeOutQuad);
	}
	IEnumerator WaitBeforeCollectingCalibration () {
		yield return new WaitForSeconds(dropAnimationTime * 0.25f);
		collectingCalibrationValues = true;
	}
	private void OnGameContinued () {
		if (ballInitializing) {
			LeanTween.cancel(playerObject);
			playerRigidBody.constraints = RigidbodyConstraints.FreezePosition;
			playerRigidBody.isKinematic = false;
			playerRigidBody.drag = dragOnFloor;
			SetCalibration();
			ballInitializing = false;
		}

		deactivateLimit = Manager.instance.gameManager.getDeactivateLimit();

		playerRigidBody.isKinematic = true;
		playerRigidBody.constraints = RigidbodyConstraints.None;
		collectingCalibrationValues = false;
		calibrationX = calibrationY = calibrationZ = calibrationValueCount = 0;

		if (calibration == 1) {
			StartCoroutine("WaitBeforeCollectingCalibration");
		}

		// The continue drop lasts 0.65 s and ends in BallContinueReady, which skips instructions,
		// background and stopwatch.
		LeanTween.moveLocalY(playerObject, playerStartPositionY, dropAnimationTime + 0.25f).setOnComplete(BallContinueReady).setEase(LeanTweenType.easeOutQuad);
	}
	/// <summary>
	/// Puts the ball live at the start height with calibrating true, so FixedUpdate steers it but
	/// skips the fall and wall death checks.
	/// </summary>
	private void OnManualCalibrationStarted () {
		zeroAcceleration = Manager.instance.inputManager.GetZeroAcceleration();

		// The chained assignment sets all three values to false.
		playerRigidBody.isKinematic = dropForceAdded = deathWaitingStarted = false;
		playerRigidBody.constraints = RigidbodyConstraints.None;
		playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
		playerObject.transform.localPosition = new Vector3(0, playerStartPositionY, 0);
		playerTrail.SetActive(true);
		Camera.main.transform.localPosition = cameraStartPosition;
		Quaternion targetRotation = Quaternion.Euler(0, 0, 0);
		cameraContainer.transform.position = new Vector3(0, 3, 0);
		cameraContainer.transform.localRotation = targetRotation;
		SetCalibration();
		alive = calibrating = true;
	}
	private void OnManualCalibrationEnded () {
		calibrating = alive = false;
		BallInit(false);
	}
	private void OnManualCalibrationSetClicked () {
		// Each Set click re-reads the stored zero and resets the ball and camera.
		OnManualCalibrationStarted();
	}
	private void OnGoalTriggerTouched () {
		// The alive check lets only the first goal touch start the level-complete sequence.
		if (alive) {
			alive = false;
			StartCoroutine("WaitBeforeLevelComplete");
		}
	}
	private void OnGameOver (int _reason) {
		BallInit(true);
	}
	/// <summary>
	/// Leaves the ball frozen at the init height with ballInitializing set, so OnGameContinued
	/// cancels nothing and still applies the ready settings before its drop.
	/// </summary>
	private void OnVideoAdToContinueGameViewed () {
		ballInitializing = true;
		alive = false;
		Camera.main.transform.localPosition = cameraStartPosition;
		Quaternion targetRotation = Quaternion.Euler(0, 0, 0);
		cameraContainer.transform.position = new Vector3(0, 3, 0);
		cameraContainer.transform.localRotation = targetRotation;
		playerTransform.localPosition = playerInitPosition;
		playerRigidBody.constraints = RigidbodyConstraints.FreezePosition;
		playerRigidBody.isKinematic = false;
	}
	/// <summary>
	/// In mode 1 the average of the collected samples becomes the zero, e.g. 8 samples with x
	/// summing to -0.8 give x -0.1; if sampling was not running, the current reading is used.
	/// </summary>
	private void SetCalibration () {
		if (calibration == 1) {
			Manager.instance.uiManager.HideCalibratingLabel();

			if (collectingCalibrationValues) {
				collectingCalibrationValues = false;
				zeroAcceleration = new Vector3(calibrationX / calibrationValueCount, calibrationY / calibrationValueCount, calibrationZ / calibrationValueCount);
			} else {
				zeroAcceleration = Input.acceleration;
			}
		}
		// With an input sensitivity of 1 this gives 0.75, so getDeviceAcceleration scales tilt by
		// 1.75.
		sensitivity = 0.75f * Manager.instance.inputManager.GetSensitivity();
	}
	/// <summary>
	/// Drop-tween callback: applies calibration, releases the body and makes the ball live.
	/// </summary>
	private void BallPlayReady () {
		bool playerHasSeenInstructions = Manager.instance.uiManager.GetPlayerHasSeenInstructions();
		SetCalibration();

		playerRigidBody.isKinematic = dropForceAdded = deathWaitingStarted = false;
		playerRigidBody.constraints = RigidbodyConstraints.None;
		playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
		playerTrail.SetActive(true);
		calibrating = false;
		movement = Vector3.zero;
		alive = true;
		// On a first play the instructions are shown instead, so the gameState is not set to Playing and
		// no sound or stopwatch starts.
		if (playerHasSeenInstructions) {
			if (Manager.instance.uiManager.GetBackground()) {
				Manager.instance.gameManager.InitBackground();
			}

			if (Manager.instance.audioManager.GetSound()) {
				soundBallRoll = AudioController.Play("BallRoll");
				soundBallRoll.volumeItem = 0;
			}

			if (gameMode > 2) {
				Manager.instance.gameManager.StartStopWatch();
			}

			Manager.instance.gameManager.gameState = GameManager.GameState.Playing;
		} else {
			Manager.instance.uiManager.ShowInstructions();
		}
	}
	private void BallContinueReady () {
		SetCalibration();

		playerRigidBody.isKinematic = dropForceAdded = deathWaitingStarted = false;
		playerRigidBody.constraints = RigidbodyConstraints.None;
		playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
		playerTrail.SetActive(true);
		calibrating = false;
		movement = Vector3.zero;
		alive = true;

			if (Manager.instance.audioManager.GetSound()) {
				soundBallRoll = AudioController.Play("BallRoll");
				soundBallRoll.volumeItem = 0;
			}

		Manager.instance.gameManager.gameState = GameManager.GameState.Playing;
	}
	private void OnPlayerActivatedDoor (int _index) {
		// Only door index 0 turns the trail back on.
		if (_index == 0) {
			playerTrail.SetActive(true);
		}
	}
	/// <summary>
	/// With _animate the ball starts at y 25 and tweens to y 17 over 0.55 s with overshoot, ending
	/// in BallInitReady; without it, the ball is placed at y 17 and frozen at once.
	/// </summary>
	private void BallInit (bool _animate) {
		ballInitializing = true;
		alive = false;
		if (soundBallRoll != null) {
			soundBallRoll.Stop();
		}
		// Velocities are zeroed only while the body is still simulated.
		if (!playerRigidBody.isKinematic) {
			playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
			playerRigidBody.isKinematic = true;
		}
		playerTrail.SetActive(false);
		Camera.main.transform.localPosition = cameraStartPosition;
		Quaternion targetRotation = Quaternion.Euler(0, 0, 0);
		cameraContainer.transform.position = new Vector3(0, 3, 0);
		cameraContainer.transform.localRotation = targetRotation;
		if (_animate) {
			playerTransform.localPosition = playerInitPosition;
			LeanTween.moveLocalY(playerObject, playerReadyPositionY, 0.55f).setOnComplete(BallInitReady).setEase(LeanTweenType.easeOutBack);
		} else {
			playerTransform.localPosition = new Vector3(0, playerReadyPositionY, 0);
			playerRigidBody.constraints = RigidbodyConstraints.FreezePosition;
			playerRigidBody.isKinematic = false;
		}
	}
	private void BallInitReady () {
		// OnGameStarted or OnGameContinued may already have done this and cleared the flag, in
		// which case nothing repeats.
		if (ballInitializing) {
			playerRigidBody.constraints = RigidbodyConstraints.FreezePosition;
			playerRigidBody.isKinematic = false;
			playerRigidBody.drag = dragOnFloor;
			SetCalibration();
			ballInitializing = false;
		}
	}
	// FIXED UPDATE
	void FixedUpdate () {
		// One sample per physics step while collecting.
		if (collectingCalibrationValues) {
			calibrationX += Input.acceleration.x;
			calibrationY += Input.acceleration.y;
			calibrationZ += Input.acceleration.z;
			calibrationValueCount++;
		}

		if (alive) {
			RaycastHit hit = new RaycastHit();
			// A 0.2-radius sphere cast reaching 0.75 units down decides whether the ball is on the
			// floor; steering force is applied only then.
			if (Physics.SphereCast(playerObject.transform.position, 0.2f, Vector3.down, out hit, 0.75f, layerMask)) {
				onFloor = true;
				playerRigidBody.drag = dragOnFloor;
				movement = getDeviceAcceleration();
				if (soundBallRoll != null) {
					// Squared speed is cut to an int, clamped to 0..100 and scaled by 0.03, then
					// lerped toward 0; at sqrMagnitude 50 and deltaTime 0.02 this gives 1.5 × 0.9
					// = 1.35.
					soundBallRoll.volumeItem = Mathf.Lerp(Mathf.Clamp((int)playerRigidBody.velocity.sqrMagnitude, 0, 100) * 0.03f, 0, Time.deltaTime * 5);
				}
				// Movement components lie in -1..1, so the push is at most 4750 per second along
				// each axis.
				playerRigidBody.AddForce(movement * speed * Time.deltaTime); // movement
				playerRigidBody.AddForce(new Vector3(0, -1000.0f, 0) * Time.deltaTime);
			} else {
				onFloor = false;
				playerRigidBody.drag = dragInAir;
				if (soundBallRoll != null) {
					soundBallRoll.volumeItem = Mathf.Lerp(soundBallRoll.volumeItem, 0, Time.deltaTime * 8);
				}
			}

			if (!calibrating) {
				// Below y -4 a single downward impulse of 125 speeds the fall toward
				// deactivateLimit.
				if (playerTransform.position.y <= -4.0f && !dropForceAdded) {
					dropForceAdded = true;
					Manager.instance.uiManager.TakeScreenshot();
					playerRigidBody.AddForce(new Vector3(0, -1.0f, 0) * 125.0f, ForceMode.Impulse);
				}

				// Falling out ends the round immediately with reason 1; only otherwise does a wall
				// hit start the delayed death sequence.
				if (playerTransform.position.y < deactivateLimit) {
					alive = false;

					if (soundBallRoll != null) {
						soundBallRoll.Stop();
					}

					playerTrail.SetActive(false);
					if (!playerRigidBody.isKinematic) {
						playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
						playerRigidBody.isKinematic = true;
					}
					
					if (OnGameStopped != null) OnGameStopped(1);
				} else if (playerBallScript.hitWall && !deathWaitingStarted) {
					deathWaitingStarted = true;
					StartCoroutine("WaitBeforeDeath");
				}
			}
		} else {
			// While not live, tilt only rolls the ball in place through torque.
			movement = getDeviceAcceleration();
			playerRigidBody.AddTorque(movement * 25f * Time.deltaTime);
		}
	}
	void LateUpdate () {
		if (alive) {
			if (!dropForceAdded) {
				// x and z follow the ball smoothly while y stays locked 3 above it; following
				// stops once the drop impulse is added.
				cameraContainer.transform.position = new Vector3(Mathf.Lerp(cameraContainer.transform.position.x, playerTransform.position.x, Time.deltaTime * 20), playerTransform.position.y + 3, Mathf.Lerp(cameraContainer.transform.position.z, playerTransform.position.z, Time.deltaTime * 20));
			}
			if (onFloor) {
				// Tilts the camera up to 65 degrees per unit of movement on the floor, and eases
				// back to level in the air.
				cameraContainer.transform.localRotation = Quaternion.Slerp(cameraContainer.transform.localRotation, Quaternion.Euler(movement.z * 65, 0, movement.x * 65), Time.deltaTime * 1.1f);
			} else {
				cameraContainer.transform.localRotation = Quaternion.Slerp(cameraContainer.transform.localRotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 3);
			}
		}
	}

	// WAITING FOR DEATH
	IEnumerator WaitBeforeDeath () {
		// Hides the ball by moving it up to the init height, waits 0.35 s, takes a screenshot,
		// waits 0.5 s more and then reports reason 2.
		if (OnPlayerExplode != null) OnPlayerExplode(playerTransform.position);

		alive = false;
		if (soundBallRoll != null) {
			soundBallRoll.Stop();
		}
		playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
		playerRigidBody.isKinematic = true;
		playerTrail.SetActive(false);
		playerTransform.localPosition = new Vector3(playerTransform.localPosition.x, playerInitPosition.y, playerTransform.localPosition.z);

		yield return new WaitForSeconds(0.35f);

		Manager.instance.uiManager.TakeScreenshot();

		yield return new WaitForSeconds(0.5f);

		if (OnGameStopped != null) OnGameStopped(2);
	}

	// WAITING FOR LEVEL COMPLETE
	IEnumerator WaitBeforeLevelComplete () {
		if (OnPlayerExplode != null) OnPlayerExplode(playerTransform.position);

		alive = false;
		playerRigidBody.velocity = playerRigidBody.angularVelocity = Vector3.zero;
		playerRigidBody.isKinematic = true;
		playerTrail.SetActive(false);
		// Moved 100 units above the init height, well out of view, before reporting reason 3.
		playerTransform.localPosition = new Vector3(playerTransform.localPosition.x, playerInitPosition.y + 100, playerTransform.localPosition.z);

		yield return new WaitForSeconds(0.35f);

		yield return new WaitForSeconds(0.5f);

		if (OnGameStopped != null) OnGameStopped(3);
	}

	// MOVEMENT
	private Vector3 getDeviceAcceleration () {
		// Acceleration - X
		Vector3 right = new Vector3(1, 0, 0);
		// Two cross products give a right axis at right angles to the calibrated zero, so a tilted
		// rest position reads as no horizontal movement.
		Vector3 up = zeroAcceleration;
		Vector3 normalizedRight = Vector3.Cross(up, right).normalized;
		right = Vector3.Cross(normalizedRight, up).normalized;
		float horizontal = Vector3.Dot(Input.acceleration, right);
		// Acceleration - Z
		Vector3 forward = new Vector3(1, 0, 0);
		up = zeroAcceleration;
		// The forward axis is the cross of the zero vector with world x; the sign is flipped so
		// forward tilt gives positive z.
		Vector3 normalizedForward = Vector3.Cross(up, forward).normalized;
		float vertical = -Vector3.Dot(Input.acceleration, normalizedForward);

		// Zero acceleration limits
		vertical = (vertical < movementZeroLimit && vertical > -movementZeroLimit) ? 0 : Mathf.Clamp(vertical * (1 + sensitivity), -1, 1);
		horizontal = (horizontal < movementZeroLimit && horizontal > -movementZeroLimit) ? 0 : Mathf.Clamp(horizontal * (1 + sensitivity), -1, 1);

		return new Vector3(horizontal, 0, vertical);
	}

	private Vector3 getDeviceInputAxis () {
		// Same shape as the tilt result, from the Vertical and Horizontal input axes, scaled by
		// 0.5 plus sensitivity and clamped to -1..1.
		float vertical = Mathf.Clamp(Input.GetAxis("Vertical") * (0.5f + sensitivity), -1, 1);
		float horizontal = Mathf.Clamp(Input.GetAxis("Horizontal") * (0.5f + sensitivity), -1, 1);

		return new Vector3(horizontal, 0, vertical);
	}
}
