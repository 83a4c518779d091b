// Stand-in for Audio Toolkit's AudioObject: one playing sound; once stopped it goes back to the audio pool.
using UnityEngine;

public class AudioObject
{
	readonly string audioID;
	public float volumeItem = 1;
	internal bool pooled;

	public AudioObject(string _audioID)
	{
		audioID = _audioID;
	}

	public void Play()
	{
		Debug.Log("Audio: play " + audioID);
	}

	public void Stop()
	{
		if (!pooled)
		{
			pooled = true;
			Debug.Log("Audio: stop " + audioID);
		}
	}
}
