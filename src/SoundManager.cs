using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioSource MusicAudioSource;
	public AudioSource ButtonAudioSource;
	public AudioSource FootstepsAudioSource;

	private static SoundManager Instance;

	public static SoundManager instance
	{
		get { return Instance; }
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Footsteps play while the player moves forward and stop when the value falls to 0.
	/// </summary>
	public void PlayerRunning(float value)
	{
		if (value > 0)
		{
			if (!FootstepsAudioSource.isPlaying)
				FootstepsAudioSource.Play();
		}
		else
			FootstepsAudioSource.Stop();
	}
}
