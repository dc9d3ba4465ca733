/*
 * Wraps PlayerPrefs so string writes are stored locally at once and queued for iCloud. SaveData
 * flushes PlayerPrefs, pushes each queued pair through iOSBridge, then empties the queue.
 * GetString reads local values only, while GetCloudString reads iCloud. The static methods rely on
 * instance, which Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudPlayerPrefs : MonoBehaviour
{	
		
	public static CloudPlayerPrefs instance;
	SaveDataScript saveDataScript;
	Dictionary <string, string> dictionaryCloudSave;

	public void Awake ()
	{
		DontDestroyOnLoad (this);
		// A duplicate destroys itself and leaves instance, with its queued cloud writes, alone.
		if (FindObjectsOfType (GetType ()).Length > 1)
		{
			Destroy (gameObject);
			return;
		}

        instance = this;
        
        iOSBridge.iCloudInitialise ();
		saveDataScript = GameObject.Find ("GroupGlobal").GetComponent<SaveDataScript> ();
		
		dictionaryCloudSave = new Dictionary<string, string> ();
	}

	void Start ()
	{
	}

	/// <summary>
	/// The message is ignored; any change in the cloud store triggers a merge into the save data.
	/// </summary>
	void KeyValueStoreDidChangeCallback (string message)
	{
		GameObject.Find ("GroupGlobal").GetComponent<SaveDataScript> ().MergeCloud ();
	}
	
	
	
	public static void SaveData ()
	{
		instance.PrefsSave ();
	}
	
	void PrefsSave ()
	{
		PlayerPrefs.Save ();
		foreach (KeyValuePair<string, string> pair in dictionaryCloudSave)
		{
			iOSBridge.iCloudSetSaveString(pair.Key, pair.Value);
		}
		
		dictionaryCloudSave.Clear ();
	}
	

	public static void SetString (string key, string value)
	{
		instance.PrefsSetString (key, value);
	}
	
	void PrefsSetString(string key, string value)
	{
		PlayerPrefs.SetString (key, value);
		// Writing a key twice before SaveData keeps only the last value to send.
		dictionaryCloudSave[key] = value;		
	} 
    	
	public static string GetString(string key)
	{
		return instance.PrefsGetString (key);
	}
	
	string PrefsGetString(string key)
	{		
		return PlayerPrefs.GetString (key);
	}

	public static string GetCloudString(string key)
	{
		string str = iOSBridge.iCloudGetSaveString (key);
		if (str == null)
			return string.Empty;
			
		return str;
	}
}
