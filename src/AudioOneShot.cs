/*
 * Plays short interface sounds through one shared component, which the instance property finds in
 * the scene or creates on first use. Each Play method checks the sfx flag in the global save data
 * and, if it is set, plays its clip as a one-shot on this object's AudioSource, so overlapping
 * sounds do not cut each other off.
 */
using UnityEngine;

public class AudioOneShot : MonoBehaviour 
{
	private static AudioOneShot s_Instance = null;
	public static AudioOneShot instance 
	{
		get 
		{
	        if (s_Instance == null)
	        {
	            // An existing scene copy is reused first, so the clips and groupGlobal set on it
	            // in the inspector apply.
	            s_Instance = FindObjectOfType (typeof(AudioOneShot)) as AudioOneShot;
				if (s_Instance == null)
				{
			        GameObject AudioOneShotObject = new GameObject("AudioOneShot");
			        s_Instance = AudioOneShotObject.AddComponent (typeof(AudioOneShot)) as AudioOneShot;				
				}
	        }
	        return s_Instance;
		}
	}
    void OnApplicationQuit()
    {
        // release reference on exit
        s_Instance = null;
    }	

	public Transform groupGlobal;
	SaveDataScript saveDataScript;
		
	public AudioClip buttonDown;
	public AudioClip buttonPressed;
	
	public AudioClip achievementPop;
	public AudioClip popupMessage;
	

	
	void Awake ()
	{
		saveDataScript = groupGlobal.GetComponent<SaveDataScript> ();
	}
	

	
	public void PlayButtonDown ()
	{
		if (saveDataScript.globalData.sfx)
			GetComponent<AudioSource>().PlayOneShot (buttonDown);
	}

	public void PlayButtonPressed ()
	{
		if (saveDataScript.globalData.sfx)
			GetComponent<AudioSource>().PlayOneShot (buttonPressed);
	}
	
	public void PlayAchievementPop ()
	{
		if (saveDataScript.globalData.sfx)
			GetComponent<AudioSource>().PlayOneShot (achievementPop);
	}
	
	public void PlayPopupMessage ()
	{
		if (saveDataScript.globalData.sfx)
			GetComponent<AudioSource>().PlayOneShot (popupMessage);
	}
}
