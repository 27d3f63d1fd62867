using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MusicManager : MonoBehaviour
{
	public static MusicManager instance;

	public AudioSource source;
	public AudioClip button;

	public const float maxVolume = 0.5f;

	public List<MusicType> musics;
	public MusicType currentMusic;

	public MusicType GetClipForType(MusicScene type) {
		// Find returns null when no entry has this type, so every MusicScene that is played needs
		// an entry in musics.
		return musics.Find(m => m.type == type);
	}

	void Awake()
	{
		// The scene is loaded again: keep the manager that is already playing
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;

		// Don't destroy between scenes
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
	}

	public void PlayMusic(MusicScene music, bool play, float delay){
		StartCoroutine (PlayDelayed (music, play, delay));
	}

	/// <summary>
	/// Runs as a coroutine on this object, so the delayed start is lost if the object is disabled
	/// or destroyed first.
	/// </summary>
	public IEnumerator PlayDelayed(MusicScene music, bool play, float delay){
		yield return new WaitForSeconds (delay);
		PlayMusic (music, play);
	}

	/// <summary>
	/// Both branches restart the clip from the beginning. Stopping only fades the volume to zero
	/// over 1s, and the source keeps playing silently.
	/// </summary>
	public void PlayMusic(MusicScene music, bool play){
		if (play) {
			currentMusic = GetClipForType (music);
			
			if (!source.isPlaying) {
				// We'll play music from script
				source.clip = currentMusic.clip;
				source.Play ();
				source.DOFade (maxVolume, 1f);

			}
			else {
				source.clip = currentMusic.clip;
				source.Play ();
				source.DOFade (maxVolume, 1f);

			}

		}
		else {
			source.DOFade (0, 1f);
		}

	}
		
	/// <summary>
	/// currentMusic is set before the fade, and OnFinishFade reads it when the fade completes. A
	/// second call during the fade therefore plays the latest choice.
	/// </summary>
	public void ChangeMusic(MusicScene newMusic)
	{
		// Get the new music
		currentMusic = GetClipForType(newMusic);

		// Hey little timer, do me a favor with this fading sound
		// and when you're finished, notice me
		source.DOFade(0, 1f).OnComplete(OnFinishFade);


	}

	// This will be called when My fading sound is finished
	public void OnFinishFade()
	{
		source.clip = currentMusic.clip;
		source.Play ();
		// The fade-in here takes 0.5s, half the 1s fade-out.
		source.DOFade (maxVolume, 0.5f);
	}

}

[System.Serializable]
public class MusicType
{
	public MusicScene type;
	public AudioClip clip;
}
