/*
 * Animates the puzzle-piece counter. ShowPuzzleCount pops in a small badge with its count text,
 * ShowBigPuzzle grows a large piece, and CollectBigPuzzle flies that piece onto the badge before
 * refreshing the count. Each show and collect coroutine returns at once when SaveDataScript
 * reports the game complete. Awake reads saveDataScript from groupGlobal without a null check, so
 * groupGlobal must be assigned.
 */
using System.Collections;
using UnityEngine;

public class GroupPuzzleCountControllerScript : MonoBehaviour
{
    public Transform groupGlobal;
    public GameObject puzzleCountSprite;
    public TextMesh puzzleCountText;
    public GameObject puzzleCountBigSprite;
    private SaveDataScript saveDataScript;
    
    void Awake()
    {
        saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
    }
    
    public IEnumerator ShowPuzzleCount() {
        if (saveDataScript.GameComplete()) {
            yield break;
        }
        puzzleCountSprite.SetActive(true);
        // The text is filled in before the badge grows but stays hidden until growth ends, about
        // 0.2 seconds at five times frame speed.
        UpdatePuzzleCount();
        float scale = 0;
        while (scale < 1) {
            scale += Time.deltaTime * 5.0f;
            if (scale > 1.0f) {
                scale = 1.0f;
            }
            puzzleCountSprite.transform.localScale = new Vector3(scale, scale, 1.0f);
            yield return null;
        }
        puzzleCountText.gameObject.SetActive(true);
        yield return null;
    }
    
    public IEnumerator HidePuzzleCount() {
        puzzleCountText.gameObject.SetActive(false);
        float scale = 1.0f;
        while (scale > 0) {
            scale -= Time.deltaTime * 5.0f;
            if (scale < 0.0f) {
                scale = 0.0f;
            }
            puzzleCountSprite.transform.localScale = new Vector3(scale, scale, 1.0f);
            yield return null;
        }
        // The badge is deactivated at scale zero, so the next ShowPuzzleCount starts growing it
        // from nothing.
        puzzleCountSprite.gameObject.SetActive(false);
    }
    
    public void UpdatePuzzleCount() {
        if (saveDataScript.GameComplete()) {
            puzzleCountText.text = saveDataScript.gameData.puzzlePieces.ToString();
        } else {
            // Before completion the text shows pieces owned over the next unlock's requirement, so
            // 3 pieces toward a patchwork needing 5 reads "3/5". After completion it shows the
            // bare count.
            puzzleCountText.text = saveDataScript.gameData.puzzlePieces.ToString() + "/" + saveDataScript.nextPatchworkToUnlock.puzzlePieces;
        }
    }
    
    public IEnumerator ShowBigPuzzle() {
        if (saveDataScript.GameComplete()) {
            yield break;
        }
        puzzleCountBigSprite.SetActive(true);
        float scale = 0;
        while (scale < 1.0f) {
            // At three times frame speed the big piece reaches full size in about a third of a
            // second.
            scale += Time.deltaTime * 3.0f;
            if (scale > 1.0f) {
                scale = 1.0f;
            }
            puzzleCountBigSprite.transform.localScale = new Vector3(scale, scale, 1.0f);
            yield return null;
        }
    }
    
    public IEnumerator CollectBigPuzzle() {
        if (saveDataScript.GameComplete()) {
            yield break;
        }
        Vector3 oldPosition = puzzleCountBigSprite.transform.position;
        Vector3 newPosition = puzzleCountSprite.transform.position;
        Vector3 oldScale = puzzleCountBigSprite.transform.localScale;
        // The piece shrinks toward two thirds of its size while it flies onto the badge's world
        // position.
        Vector3 newScale = new Vector3(0.66f, 0.66f, 0.66f);
        float timer = 0;
        while (timer < 1.0f) {
            timer += Time.deltaTime * 1.5f;
            if (timer > 1.0f) {
                timer = 1.0f;
            }
            // The expression 1 - cos(t·π/2) eases in: at t = 0.5 it is about 0.29, so the piece
            // starts slowly and speeds up. It reaches the target when t hits 1, after about two
            // thirds of a second.
            float smoothTimer = (1.0f - Mathf.Cos(timer * Mathf.PI / 2.0f));
            puzzleCountBigSprite.transform.position = Vector3.Lerp(oldPosition, newPosition, smoothTimer);
            puzzleCountBigSprite.transform.localScale = Vector3.Lerp(oldScale, newScale, smoothTimer);
            yield return null;
        }
        puzzleCountBigSprite.gameObject.SetActive(false);
        // We must update puzzle count AFTER the big number is hidden, otherwise the animating
        // number will be jarringly changing from before to after count
        UpdatePuzzleCount();
        // Reset these positions so the globalControllerSpawned version doesn't need to be
        // repositioned on hide.
        puzzleCountBigSprite.transform.position = oldPosition;
        puzzleCountBigSprite.transform.localScale = oldScale;
    }
}
