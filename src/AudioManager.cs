/*
 * Subscribes to static events of UIManager, BallScript, PlayerScript, RoomScript and CubeScript in
 * OnEnable and drops them in OnDisable, so a disabled manager hears none of them. Each handler
 * plays one named clip, most at the position the event reports. All of them pass the sound flag
 * first, while SetMusic keeps a separate flag for the loop and Unmute only touches the listener
 * volume.
 */
using UnityEngine;

/// <summary>
/// Plays the music loop and the game's sounds through AudioController. Sounds play only while
/// sound is on.
/// </summary>
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Starts false, so the first SetMusic(true) starts the loop and a first SetMusic(false) does
	/// nothing.
	/// </summary>
	private bool music = false;

	private bool sound = true;

	void OnEnable ()
	{
		UIManager.OnPlaySoundButtonClick += OnPlaySoundButtonClick;
		UIManager.OnPlaySoundButtonBack += OnPlaySoundButtonBack;
		UIManager.OnPlaySoundButtonOption += OnPlaySoundButtonOption;
		BallScript.OnHitObject += OnHitObject;
		PlayerScript.OnPlayerExplode += OnPlayerExplode;
		RoomScript.OnPlayerActivatedDoorTrigger += OnPlayerActivatedDoorTrigger;
		RoomScript.OnRoomTweenIn += OnRoomTweenIn;
		RoomScript.OnRoomTweenOut += OnRoomTweenOut;
		RoomScript.OnCubeShot += OnCubeShot;
		CubeScript.OnCubeMoved += OnCubeMoved;
	}

	void OnDisable ()
	{
		UIManager.OnPlaySoundButtonClick -= OnPlaySoundButtonClick;
		UIManager.OnPlaySoundButtonBack -= OnPlaySoundButtonBack;
		UIManager.OnPlaySoundButtonOption -= OnPlaySoundButtonOption;
		BallScript.OnHitObject -= OnHitObject;
		PlayerScript.OnPlayerExplode -= OnPlayerExplode;
		RoomScript.OnPlayerActivatedDoorTrigger -= OnPlayerActivatedDoorTrigger;
		RoomScript.OnRoomTweenIn -= OnRoomTweenIn;
		RoomScript.OnRoomTweenOut -= OnRoomTweenOut;
		RoomScript.OnCubeShot -= OnCubeShot;
		CubeScript.OnCubeMoved -= OnCubeMoved;
	}

	public void SetMusic (bool _state)
	{
		// Only a change starts or stops the loop, so a repeated call does not restart it
		if (_state != music) {
			music = _state;
			if (music) {
				AudioController.PlayMusic ("Music");
			} else {
				AudioController.StopMusic ();
			}
		}
	}

	public void SetSound (bool _state)
	{
		// Only gates clips started afterwards through PlaySound or OnCubeMoved.
		sound = _state;
	}

	public bool GetSound ()
	{
		return sound;
	}

	public void Unmute ()
	{
		// Sets the global listener volume back to 1 and leaves both flags as they are.
		AudioListener.volume = 1f;
	}

	private void PlaySound (string _name)
	{
		if (sound) {
			AudioController.Play (_name);
		}
	}

	private void PlaySound (string _name, Vector3 _position)
	{
		if (sound) {
			AudioController.Play (_name, _position);
		}
	}

	void OnPlaySoundButtonClick ()
	{
		PlaySound ("ButtonClick");
	}

	void OnPlaySoundButtonBack ()
	{
		PlaySound ("ButtonBack");
	}

	void OnPlaySoundButtonOption ()
	{
		PlaySound ("ButtonOption");
	}

	void OnHitObject (Vector3 _position, float _magnitude)
	{
		PlaySound ("HitObject", _position);
	}

	void OnPlayerExplode (Vector3 _position)
	{
		PlaySound ("PlayerExplode", _position);
	}

	void OnPlayerActivatedDoorTrigger (Vector3 _position)
	{
		PlaySound ("DoorTrigger", _position);
	}

	void OnRoomTweenIn (Vector3 _position)
	{
		PlaySound ("RoomTweenIn", _position);
	}

	void OnRoomTweenOut (Vector3 _position)
	{
		PlaySound ("RoomTweenOut", _position);
	}

	void OnCubeShot (Vector3 _position)
	{
		PlaySound ("CubeShot", _position);
	}

	void OnCubeMoved (Transform _cube)
	{
		if (sound) {
			// Passes the cube's transform rather than a fixed position, unlike every other
			// handler.
			AudioController.Play ("CubeMoved", _cube);
		}
	}
}
