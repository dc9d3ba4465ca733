/*
 * Shows a modal message. Show raises GlobalSingleton.inst.buttonPriority to 1, grows a black panel
 * vertically, then shows the OK button, the given text and a popup sound. Hide shrinks the panel
 * faster and sets buttonPriority back to 0 only at the very end, after both backgrounds are off.
 * PressedOK sends ClosePopup to groupGlobal.
 */
using System;
using System.Collections;
using UnityEngine;

public class GroupPopupControllerScript : MonoBehaviour
{
    public Transform groupGlobal;
    public GameObject blackBackground;
    public GameObject transparentBackground;
    public GameObject buttonOK;
    public TextMesh popupTextMesh;

    void Awake()
    {
        // Assertions to check for variables you need to set
        if (groupGlobal == null) {
            Debug.LogError("Need to set groupGlobal Object for GroupOptionsControllerScript");
        }
    }

    public IEnumerator Show(string localizedPopupMessage) {
        Debug.Log("GroupPopupControllerScript::Show");
        // Need to set button priority so stray taps don't react
        GlobalSingleton.inst.buttonPriority = 1;
        blackBackground.SetActive(true);
        transparentBackground.SetActive(true);
        Vector3 scale = Vector3.one;
        float timer = 0;
        while (timer < 1.0f) {
            // At four times frame speed the panel opens in about a quarter second. Unlike the
            // other panels, this one scales along y, not x.
            timer += Time.deltaTime * 4.0f;
            if (timer >= 1.0f) {
                timer = 1.0f;
            }
            scale.y = GlobalScripts.EaseInOut(timer);
            blackBackground.transform.localScale = scale;
            yield return 0;
        }
        buttonOK.SetActive(true);
        popupTextMesh.gameObject.SetActive(true);
        // The text is shown exactly as given, so callers pass an already localized message.
        popupTextMesh.text = localizedPopupMessage;
        AudioOneShot.instance.PlayPopupMessage();
    }

    public IEnumerator Hide() {
        buttonOK.SendMessage("Hide");
        popupTextMesh.gameObject.SetActive(false);
        Vector3 scale = Vector3.one;
        float timer = 1.0f;
        while (timer > 0) {
            // At six times frame speed the panel closes in about a sixth of a second.
            timer -= Time.deltaTime * 6.0f;
            if (timer < 0.0f) {
                timer = 0.0f;
            }
            scale.y = GlobalScripts.EaseInOut(timer);
            blackBackground.transform.localScale = scale;
            yield return 0;
        }
        blackBackground.SetActive(false);
        transparentBackground.SetActive(false);
        GlobalSingleton.inst.buttonPriority = 0;
    }

    IEnumerator PressedOK() {
        groupGlobal.SendMessage("ClosePopup", transform.name);
        yield return 0;
    }
}
