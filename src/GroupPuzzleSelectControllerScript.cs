/*
 * Runs a puzzle-size selection screen on shared save data. Show widens a black backdrop over about
 * a second, then reveals a back button, five size buttons and a label. Hide sends "Hide" to the
 * buttons, hides the label, then narrows and deactivates the backdrop. A size press stores a
 * random unlocked jigsaw and its piece count in the save data, then messages groupGlobal to start
 * the puzzle game.
 */
using System.Collections;
using UnityEngine;

public class GroupPuzzleSelectControllerScript : MonoBehaviour {
    public Transform groupGlobal;
    public GameObject blackBackground, buttonBack, buttonSlide;
    public GameObject textPuzzleSize, buttonPuzzle4, buttonPuzzle9, buttonPuzzle16, buttonPuzzle25, buttonPuzzle36;
    /// <summary>
    /// Set in Awake from groupGlobal; it stays null if groupGlobal is unassigned.
    /// </summary>
    SaveDataScript saveDataScript;

    private void Awake() {
        if( groupGlobal == null )
            Debug.LogError("Need to set groupGlobal Object for GroupOptionsControllerScript");
        else
            saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
    }

    public IEnumerator Show() {
        blackBackground.SetActive(true);
        Vector3 scale = Vector3.one;
        float timer = 0.0f;
        // Timer is clamped at 1 so the last frame lands on full width.
        while(timer < 1.0f) {
            timer += Time.deltaTime;
            if(timer >= 1.0f)
                timer = 1.0f; 
            scale.x = GlobalScripts.EaseInOut(timer);
            blackBackground.transform.localScale = scale;
            yield return 0;
        }
        // The controls appear only after the backdrop reaches full width.
        buttonBack.SetActive(true);
        buttonPuzzle4.SetActive(true);
        buttonPuzzle9.SetActive(true);
        buttonPuzzle16.SetActive(true);
        buttonPuzzle25.SetActive(true);
        buttonPuzzle36.SetActive(true);
        textPuzzleSize.SetActive(true);
    }

    public IEnumerator Hide() {
        buttonBack.SendMessage("Hide");
        buttonPuzzle4.SendMessage("Hide");
        buttonPuzzle9.SendMessage("Hide");
        buttonPuzzle16.SendMessage("Hide");
        buttonPuzzle25.SendMessage("Hide");
        buttonPuzzle36.SendMessage("Hide");
        textPuzzleSize.SetActive(false);
        Vector3 scale = Vector3.one;
        float timer = 1.0f;
        while(timer > 0.0f) {
            // The 1.5 factor makes closing take about two-thirds of a second, against one second
            // for opening.
            timer -= Time.deltaTime * 1.5f;
            if(timer < 0.0f)
                timer = 0.0f;
            scale.x = GlobalScripts.EaseInOut(timer);
            blackBackground.transform.localScale = scale;
            yield return 0;
        }
        blackBackground.SetActive(false);
    }

    private IEnumerator PressedBack() {
        // Waits one frame before messaging groupGlobal.
        yield return null;
        groupGlobal.SendMessage("JumpToTitle", transform.name);
    }

    private void PressedPuzzle4() {
        PressedPuzzle(4);
    }

    private void PressedPuzzle9() {
        PressedPuzzle(9);
    }

    private void PressedPuzzle16() {
        PressedPuzzle(16);
    }

    private void PressedPuzzle25() {
        PressedPuzzle(25);
    }

    private void PressedPuzzle36() {
        PressedPuzzle(36);
    }

    private void PressedPuzzle(int puzzleSize) {
        // An empty list would make Random.Range(0, 0) return 0 and index out of range.
        if(saveDataScript.temporaryGameData.jigsawsUnlocked.Count == 0) {
            Debug.LogError("Player is attempting to replay a jigsaw, but they haven't unlocked ANY (be sure to hide the REPLAY PUZZLE button");
            return;
        }
        // Integer Random.Range excludes its maximum, so with 3 unlocked jigsaws the index is 0, 1
        // or 2.
        saveDataScript.temporaryGameData.puzzleGamePatchwork = saveDataScript.temporaryGameData.jigsawsUnlocked[UnityEngine.Random.Range(0, saveDataScript.temporaryGameData.jigsawsUnlocked.Count)];
        saveDataScript.temporaryGameData.puzzleGamePieces = puzzleSize;
        groupGlobal.SendMessage("JumpToPuzzleGame", transform.name);
    }

}
