using UnityEngine;

/// <summary>
/// Plays the game's sounds by name, each on a sound object of its own.
/// </summary>
public class SoundSystem : MonoBehaviour
{
	public static SoundSystem instance;

	public AudioClip[] clips;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Plays the named clip on a new object under parent, destroyed when a clip that does not loop
	/// ends. An empty or unknown name plays nothing and returns null.
	/// </summary>
	public static GameObject PlaySoundStatic(string soundName, Transform parent = null, bool loop = false,
		float pitchMult = 1f, float volumeMult = 1f)
	{
		AudioClip clip = System.Array.Find(instance.clips, c => c.name == soundName);
		if (string.IsNullOrEmpty(soundName) || clip == null)
		{
			return null;
		}

		GameObject soundObj = new GameObject(soundName);
		soundObj.transform.parent = parent;
		AudioSource source = soundObj.AddComponent<AudioSource>();
		source.clip = clip;
		source.pitch = pitchMult;
		source.volume = volumeMult;
		source.loop = loop;
		source.Play();
		if (!loop)
		{
			// A higher pitch plays the clip faster.
			Destroy(soundObj, clip.length / pitchMult);
		}
		return soundObj;
	}
}
