// Stand-in for Audio Toolkit's AudioController: no sound device; what plays and stops is logged.
using UnityEngine;

public static class AudioController
{
	static AudioObject music;

	public static AudioObject Play(string _audioID)
	{
		var sound = new AudioObject(_audioID);
		sound.Play();
		return sound;
	}

	/// <summary>
	/// Position ignored here, unlike Audio Toolkit, which plays the sound there.
	/// </summary>
	public static AudioObject Play(string _audioID, Vector3 _worldPosition)
	{
		return Play(_audioID);
	}

	public static AudioObject Play(string _audioID, Transform _parent)
	{
		return Play(_audioID);
	}

	public static AudioObject PlayMusic(string _audioID)
	{
		StopMusic();
		Debug.Log("Audio: music " + _audioID);
		music = new AudioObject(_audioID);
		return music;
	}

	public static void StopMusic()
	{
		if (music != null)
		{
			music = null;
			Debug.Log("Audio: music stopped");
		}
	}
}
