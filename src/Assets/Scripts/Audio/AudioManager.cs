/*
 * Plays one-shot sounds by clip name through a single AudioSource, ignoring unknown names. The
 * object survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager instance;

	public AudioSource source;

	public List<AudioClip> sounds;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void PlaySound(string soundName)
	{
		AudioClip clip = sounds.Find(s => s.name == soundName);
		if (clip != null)
		{
			source.PlayOneShot(clip);
		}
	}
}
