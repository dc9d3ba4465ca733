/*
 * Plays a found-object sound on this object's AudioSource, subject to the sfx setting in the
 * global save data.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class FoundObjectAudioScript : MonoBehaviour {
	
	public Transform groupGlobal;
	SaveDataScript saveDataScript;

	public AudioClip[] found;
	public AudioClip foundFinal;

	AudioSource audioSource;
	
	void Awake () {
		audioSource = gameObject.GetComponent<AudioSource>();
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
	}
	
	/// <summary>
	/// Plays the sound.
	/// </summary>
	/// <param name='final'>
	/// Is it a theme object?
	/// </param>
	public void PlaySound(bool final=false) {
		
		// With sfx off, nothing plays.
		if (saveDataScript.globalData.sfx == false)
			return;

		// Regular finds use only the first clip in found; the other entries are never chosen here.
		if (final == false)
			audioSource.clip = found[0];
		else
			audioSource.clip = foundFinal;

		audioSource.Play();			
	}
}
