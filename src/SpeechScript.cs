/*
 * Speaks the localized text for an object key through the iOS bridge. It does so only when the
 * saved global settings have sfx on and the current language gives a speech code.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeechScript : MonoBehaviour
{
    public Transform groupGlobal;
    AudioSource audioSource;
    SaveDataScript saveDataScript;
    Dictionary<string, AudioClip> tableObjectSpeech;

    void Awake()
    {
        audioSource = transform.GetComponent<AudioSource>();

        // groupGlobal must be set before Awake runs.
        saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
    }

    public void LoadSpeech(string objectKey)
    {
    }

    public void PlaySpeech(string objectKey)
    {
        Debug.Log("PlaySpeech:" + objectKey + "=" + Language.GetUnfixed(objectKey));

        if (!saveDataScript.globalData.sfx)
        {
            return;
        }

        string speechCode = Language.GetUnfixed("SPEECH CODE");
        // An empty speech code means nothing is spoken for the current language.
        if (speechCode != string.Empty)
        {
            iOSBridge.speak(Language.GetUnfixed(objectKey), speechCode);
        }
    }

    public void Unload()
    {
    }
}
