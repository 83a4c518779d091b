/*
 * Holds the accelerometer rest reading and tilt sensitivity, and keeps the screen from sleeping.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private Vector3 zeroAcceleration;

	private float sensitivity = 0.5f;

	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// Only this persists the reading; SetZeroAcceleration changes memory alone.
	/// </summary>
	public void CalibrateAccelerometer ()
	{
		zeroAcceleration = Input.acceleration;
		Manager.instance.storageManager.SaveVector3 ("settingsZeroCalibration", zeroAcceleration);
	}

	public Vector3 GetZeroAcceleration ()
	{
		return zeroAcceleration;
	}

	public void SetZeroAcceleration (Vector3 _zeroAcceleration)
	{
		zeroAcceleration = _zeroAcceleration;
	}

	public void SetSensitivity (float _sensitivity)
	{
		sensitivity = _sensitivity;
	}

	public float GetSensitivity ()
	{
		return sensitivity;
	}
}
