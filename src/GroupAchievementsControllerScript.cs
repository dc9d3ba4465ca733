/*
 * Runs the achievements screen. Show turns on each achievement button one frame apart and then the
 * OK button, and Hide sends Hide to the buttons and turns off the detail texts.
 * PressedAchievementButton enlarges the tapped button, returns the previous one to normal scale,
 * and fills every title, description and progress text from language keys built on its key.
 * PressedOK hands control back to the title screen.
 */
using UnityEngine;
using System.Collections;

public class GroupAchievementsControllerScript : MonoBehaviour {
    public Transform groupGlobal;

    public GameObject buttonOK;
    public GameObject buttonLeaderboard;
    public GameObject[] buttonAchievement;

    // store the last pressed button so we can revert
    public GameObject lastPressedButton = null;

    public TextMesh[] textAchievementTitle;
    public TextMesh[] textAchievementProgress;
    public TextMesh[] textAchievementDescription;
    
    public IEnumerator Show()
    {
        lastPressedButton = null;

        foreach (GameObject item in buttonAchievement)
        {
            item.SetActive(true);
            yield return null;
        }

        yield return null;

        buttonOK.SetActive(true);
    }

    public IEnumerator Hide()
    {
        // OK gets a Hide message only when active, since Show turns it on last.
        if (buttonOK.active)
            buttonOK.SendMessage("Hide");

        foreach (GameObject item in buttonAchievement)
        {
            item.SendMessage("Hide");
            yield return null;
        }
        
        foreach (TextMesh item in textAchievementTitle)
            item.gameObject.SetActive(false);

        foreach (TextMesh item in textAchievementDescription)
            item.gameObject.SetActive(false);

        foreach (TextMesh item in textAchievementProgress)
            item.gameObject.SetActive(false);

        yield return null;
    }

    void PressedOK()
    {
        // The object's name is sent as caller, so it must match the "GroupAchievements" branch in
        // JumpToTitle.
        groupGlobal.SendMessage("JumpToTitle", transform.name);
    }

    void PressedLeaderboard() {
        UnityEngine.Social.ShowLeaderboardUI();
    }

    public void PressedAchievementButton(GameObject buttonGameObject, string languageKey, string progress, bool complete)
    {

        if (lastPressedButton != null)
        {
            lastPressedButton.transform.localScale = Vector3.one;
        }

        buttonGameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        lastPressedButton = buttonGameObject;



        foreach (TextMesh item in textAchievementTitle)
        {
            item.gameObject.SetActive(true);
            item.text = Language.Get("ACHT_" + languageKey);
        }

        foreach (TextMesh item in textAchievementDescription)
        {
            item.gameObject.SetActive(true);
            
            // Finished achievements show the ACHP_ text and others the ACHD_ text; an incomplete
            // key X reads ACHD_X.
            if (complete)
                item.text = Language.Get("ACHP_" + languageKey);
            else
                item.text = Language.Get("ACHD_" + languageKey);
        }

        foreach (TextMesh item in textAchievementProgress)
        {
            item.gameObject.SetActive(true);
            // Progress is shown as given, without localization.
            item.text = progress;
        }      
    }
}
