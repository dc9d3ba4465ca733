/*
 * Plays one clip at a time on this object's AudioSource, but only while the saved music setting is
 * on, and fades it out linearly on request. StopMusic only starts a countdown; Update lowers the
 * volume each frame and, at zero, stops the clip and restores the starting volume. A time of zero
 * or less leaves the clip playing. Play, when music is on, cancels any fade.
 */
using UnityEngine;

public class MusicScript : MonoBehaviour {

	public Transform groupGlobal;
	public AudioClip themeMusic;
	public AudioClip gameplayMusic;
	public AudioClip puzzleMusic;
	public AudioClip jigsawMusic;
	public AudioClip successMusic;
	public AudioClip successPuzzleMusic;

	AudioSource audioSource;
	SaveDataScript saveDataScript;
	float volume;
	float fadeTime;
	float fadeTimer;

	void Awake () {
		audioSource = gameObject.GetComponent<AudioSource>();
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
		// The volume found at wake is the full level that every play and every finished fade
		// returns to.
		volume = audioSource.volume;
	}

	public void PlayThemeMusic () {
		Play (themeMusic);
	}

	public void PlayGameplayMusic () {
		Play (gameplayMusic);
	}

	public void PlayPuzzleMusic () {
		Play (puzzleMusic);
	}

	public void PlayJigsawMusic () {
		Play (jigsawMusic);
	}

	public void PlaySuccessMusic () {
		Play (successMusic);
	}

	public void PlaySuccessPuzzleMusic () {
		Play (successPuzzleMusic);
	}

	void Play (AudioClip clip) {
		if (!saveDataScript.globalData.music)
			return;
		fadeTimer = 0;
		audioSource.volume = volume;
		audioSource.clip = clip;
		audioSource.Play();
	}

	public void StopMusic (float seconds) {
		fadeTime = fadeTimer = seconds;
	}

	void Update () {
		if (fadeTimer > 0) {
			fadeTimer -= Time.deltaTime;
			if (fadeTimer <= 0) {
				audioSource.Stop();
				audioSource.volume = volume;
			}
			else {
				// Min keeps a second StopMusic during a fade from raising the volume again.
				audioSource.volume = Mathf.Min (audioSource.volume, volume * fadeTimer / fadeTime);
			}
		}
	}
}
