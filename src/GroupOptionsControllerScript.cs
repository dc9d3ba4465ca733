/*
 * Runs the options screen. Awake caches SaveDataScript from groupGlobal, the MusicScript on
 * musicSource and the screen resolutions. Show widens a backdrop before revealing the language,
 * music, sound effects and credits controls. The music and sound toggles flip flags in
 * saveDataScript.globalData and refresh their ON/OFF labels, and the music toggle also starts or
 * stops playback at once. SaveData is called in the OK path just before the return to the title,
 * while the language and credits buttons hand control to groupGlobal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroupOptionsControllerScript : MonoBehaviour
{
    public Transform groupGlobal;
    public GameObject blackBackground;
    public GameObject buttonOK;
    public GameObject buttonSlide;
    public TextMesh textLanguage;
    public GameObject buttonLanguage;
    public GameObject textMusic;
    public GameObject buttonMusic;
    public TextMesh buttonMusicTextMesh;
    public GameObject textSoundFX;
    public TextMesh buttonSoundFXTextMesh;
    public GameObject buttonSoundFX;
    public GameObject buttonCredits;
    public GameObject buttonReset;
    public GameObject buttonGivePuzzle;
    public GameObject buttonTestMigration;
    public AudioSource musicSource;
    private MusicScript musicSourceScript;
    private SaveDataScript saveDataScript;
    private Resolution[] resolutions;
    private int currentResIndex;
    private bool resFullscreen;
    void Awake()
    {
        // Assertions to check for variables you need to set
        if (groupGlobal == null) {
            Debug.LogError("Need to set groupGlobal Object for GroupOptionsControllerScript");
        } else {
            // Cache components
            saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
        }
        // This lookup runs even when groupGlobal is missing, so musicSource must be assigned for
        // Awake to finish.
        musicSourceScript = musicSource.GetComponent<MusicScript>();
        resolutions = Screen.resolutions;
    }
    
    public IEnumerator Show() {
        blackBackground.SetActive(true);
        Vector3 scale = Vector3.one;
        float timer = 0;
        while (timer < 1.0f) {
            timer += Time.deltaTime;
            if (timer >= 1.0f) {
                timer = 1.0f;
            }
            scale.x = GlobalScripts.EaseInOut(timer);
            blackBackground.transform.localScale = scale;
            yield return 0;
        }
        buttonOK.SetActive(true);
        // The slide button is put back at a fixed local position each time the screen opens.
        buttonSlide.transform.localPosition = new Vector3(0.0f, 0.32f, 0.0f);
        buttonLanguage.SetActive(true);
        buttonMusic.gameObject.SetActive(true);
        buttonSoundFX.gameObject.SetActive(true);
        buttonCredits.SetActive(true);
        textLanguage.gameObject.SetActive(true);
        // The rich-text quad tag places an inline image, drawn with the renderer's material at
        // index 1, after the localized word.
        textLanguage.text = Language.Get("LANGUAGE") + " <quad material=1 size=50 x=0.0 y=0.0 width=1.0 height=1.0 />";
        textMusic.SetActive(true);
        textSoundFX.SetActive(true);
        // The labels are rebuilt from the saved flags on every show, so they follow the current
        // language.
        UpdateMusicButtonText();
        UpdateSoundFXButtonText();
    }

    void UpdateMusicButtonText() {
        if (saveDataScript.globalData.music) {
            buttonMusicTextMesh.text = Language.Get("ON");
        } else {
            buttonMusicTextMesh.text = Language.Get("OFF");
        }
    }

    void UpdateSoundFXButtonText() {
        if (saveDataScript.globalData.sfx) {
            buttonSoundFXTextMesh.text = Language.Get("ON");
        } else {
            buttonSoundFXTextMesh.text = Language.Get("OFF");
        }
    }

    public IEnumerator Hide() {
        buttonOK.SendMessage("Hide");
        buttonLanguage.SendMessage("Hide");
        buttonMusic.SendMessage("Hide");
        buttonSoundFX.SendMessage("Hide");
        buttonCredits.SendMessage("Hide");
        buttonReset.SendMessage("Hide");
        buttonGivePuzzle.SendMessage("Hide");
        buttonTestMigration.SendMessage("Hide");
        textLanguage.gameObject.active = false;
        textMusic.active = false;
        textSoundFX.active = false;
        Vector3 scale = Vector3.one;
        float timer = 1.0f;
        while (timer > 0) {
            timer -= Time.deltaTime * 1.5f;
            if (timer < 0.0f) {
                timer = 0.0f;
            }
            scale.x = GlobalScripts.EaseInOut(timer);
            blackBackground.transform.localScale = scale;
            yield return 0;
        }
        blackBackground.SetActive(false);
    }

    IEnumerator PressedOK() {
        // Settings are written here, before the one-frame wait and the jump to the title.
        saveDataScript.SaveData();
        yield return null;
        groupGlobal.SendMessage("JumpToTitle", transform.name);
    }
    
    void PressedLanguage() {
        groupGlobal.SendMessage("JumpToLanguage", transform.name);
    }

    void PressedGivePuzzle() {
    }

    void PressedMusic() {
        // The stored flag is flipped first, so the label and the playback choice both read the new
        // value. Turning music off calls StopMusic with 2.0.
        saveDataScript.globalData.music = !saveDataScript.globalData.music;
        UpdateMusicButtonText();
        if (saveDataScript.globalData.music) {
            musicSourceScript.PlayThemeMusic();
        } else {
            musicSourceScript.StopMusic(2.0f);
        }
    }
    
    void PressedSoundFX() {
        // Only the flag and its label change here; no playing sound is touched.
        saveDataScript.globalData.sfx = !saveDataScript.globalData.sfx;
        UpdateSoundFXButtonText();
    }
    
    void PressedCredits() {
        groupGlobal.SendMessage("JumpToCredits", transform.name);
    }
    
    void PressedReset () {
        saveDataScript.DeleteAllAndReboot();
    }

    void PressedTestMigration () {
        saveDataScript.TestSaveDataMigration();
    }
}
