/*
 * Screen-flow controller: Awake caches each screen group's controller, then private JumpTo*
 * coroutines move between screens. Other objects reach these by name through SendMessage, passing
 * the sending group's name as caller so each jump knows what to tear down first. The jumps order
 * hide and show coroutines, camera messages, music changes and the static gamePauseEvent. The
 * event is raised with true when the game screen is left and with false only at the end of
 * JumpToGame. Patchwork choice reads the unlock order of the expansion set in global save data.
 * Purchase callbacks update that data and raise a popup.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class FlowControllerScript : MonoBehaviour
{
    /// <summary>
    /// One patchwork's unlock entry, edited in the inspector. NewRandomPatchwork and the expansion
    /// checks match entries by patchworkName.
    /// </summary>
    [System.Serializable]
    public class PatchworkUnlockInfo
    {
        public string patchworkName;
        public int puzzlePieces;
        public int toFind;
        public Vector2 size;
        public Color[] color;
    }

    [System.Serializable]
    public class PatchworkUnlockOrder
    {
        public PatchworkUnlockInfo[] patchworkUnlockOrder;
    }

    public PatchworkUnlockOrder[] patchworkUnlockOrderPerExpansion;

    /// <summary>
    /// Indexes by globalData.currentExpansion, so every expansion number passed to SetExpansion
    /// needs an entry in patchworkUnlockOrderPerExpansion, or this throws.
    /// </summary>
    public PatchworkUnlockOrder CurrentPatchworkUnlockOrder()
    {
        return patchworkUnlockOrderPerExpansion[saveDataScript.globalData.currentExpansion];
    }

    public GameObject groupSuccessObject;
    private GroupSuccessControllerScript groupSuccessControllerScript;

    public GameObject groupGameObject;
    private GroupGameControllerScript groupGameControllerScript;

    public GameObject groupTitleObject;
    private GroupTitleControllerScript groupTitleControllerScript;

    public GameObject groupOptionsObject;
    private GroupOptionsControllerScript groupOptionsControllerScript;

    public GameObject groupLanguageObject;
    private GroupLanguageControllerScript groupLanguageControllerScript;

    public GameObject groupCreditsObject;
    private GroupCreditsControllerScript groupCreditsControllerScript;

    public GameObject groupAchievementsObject;
    private GroupAchievementsControllerScript groupAchievementsControllerScript;

    public GameObject groupPuzzleCountObject;
    private GroupPuzzleCountControllerScript groupPuzzleCountControllerScript;

    public GameObject groupPuzzleGameObject;
    private GroupPuzzleGameControllerScript groupPuzzleGameControllerScript;

    public GameObject groupPuzzleSelectObject;
    private GroupPuzzleSelectControllerScript groupPuzzleSelectControllerScript;

    public GameObject groupBuyExpansionObject;
    private GroupBuyExpansionControllerScript groupBuyExpansionControllerScript;

    public GameObject groupPopupObject;
    private GroupPopupControllerScript groupPopupControllerScript;

    public FlashScreenScript flashScreenObject;
    
    public GameObject loadingText;

    private SaveDataScript saveDataScript;
    public AudioSource musicSource;
    private MusicScript musicSourceScript;

    public float gameTimePatchwork;

    /// <summary>
    /// Name of the most recently shown patchwork. NewRandomPatchwork avoids repeating it, and the
    /// "init" title jump clears it.
    /// </summary>
    public string lastPlayedPatchwork = string.Empty;

    #region Delegates
    /// <summary>
    /// Subscribers get true when JumpToTitle from the game or JumpToSuccess starts, and false as
    /// the last step of JumpToGame. The null checks make having no subscribers harmless.
    /// </summary>
    public delegate void GamePauseHandlerDelegate(bool pause);
    public static event GamePauseHandlerDelegate gamePauseEvent;
    #endregion

    void Awake()
    {
        // Turns off Unity's logger for the whole app, so the Debug.Log and LogError calls in this
        // class print nothing.
        Debug.unityLogger.logEnabled = false;

        musicSourceScript = musicSource.GetComponent<MusicScript>();

        // Each group object must carry its controller component, since the jumps use these
        // references without null checks.
        groupGameControllerScript = groupGameObject.GetComponent<GroupGameControllerScript>();
        groupSuccessControllerScript = groupSuccessObject.GetComponent<GroupSuccessControllerScript>();
        groupTitleControllerScript = groupTitleObject.GetComponent<GroupTitleControllerScript>();
        groupOptionsControllerScript = groupOptionsObject.GetComponent<GroupOptionsControllerScript>();
        groupLanguageControllerScript = groupLanguageObject.GetComponent<GroupLanguageControllerScript>();
        groupCreditsControllerScript = groupCreditsObject.GetComponent<GroupCreditsControllerScript>();
        groupAchievementsControllerScript = groupAchievementsObject.GetComponent<GroupAchievementsControllerScript>();
        groupPuzzleCountControllerScript = groupPuzzleCountObject.GetComponent<GroupPuzzleCountControllerScript>();
        groupPuzzleGameControllerScript = groupPuzzleGameObject.GetComponent<GroupPuzzleGameControllerScript>();
        groupPuzzleSelectControllerScript = groupPuzzleSelectObject.GetComponent<GroupPuzzleSelectControllerScript>();
        groupBuyExpansionControllerScript = groupBuyExpansionObject.GetComponent<GroupBuyExpansionControllerScript>();
        groupPopupControllerScript = groupPopupObject.GetComponent<GroupPopupControllerScript>();

        saveDataScript = gameObject.GetComponent<SaveDataScript>();
        
        advertCounter = 0;
    }

    void Start()
    {
        // The game opens on the title through the "init" path, which runs the opening zoom and
        // theme music.
        StartCoroutine(JumpToTitle("init"));
    }

    #region Delegate functions
    public static void OnReceivedInterstitial()
    {
        Debug.Log("OnReceivedInterstitial");
    }

    public static void OnInterstitialFail(string error)
    {
        Debug.Log("OnInterstitialFail:" + error);
    }
    #endregion

    /// <summary>
    /// Besides updating the title screen, this changes which unlock order
    /// CurrentPatchworkUnlockOrder returns, and so which names NewRandomPatchwork accepts.
    /// </summary>
    public void SetExpansion(int expansion)
    {
        saveDataScript.globalData.currentExpansion = expansion;
        groupTitleControllerScript.SetExpansion(expansion);
    }

    void Flash()
    {
        if (flashScreenObject != null)
            flashScreenObject.Flash();
    }

    IEnumerator NewRandomPatchwork(bool zoomOutIn)
    {
        // Randomize patchwork from the unlocked list
        string newPatchworkName;
        // With no other playable patchwork unlocked, the last one played is picked again.
        int playable = saveDataScript.gameData.patchworksUnlocked.FindAll(n => n != "final" && System.Array.Exists(CurrentPatchworkUnlockOrder().patchworkUnlockOrder, item => item.patchworkName == n)).Count;
        do
        {
            // With 4 unlocked names, Range returns 0 to 4 and 4 is mapped to index 3, so the last
            // unlocked name is drawn twice as often as each of the others.
            int p = Random.Range(0, saveDataScript.gameData.patchworksUnlocked.Count + 1);
            if (p == saveDataScript.gameData.patchworksUnlocked.Count)
                p = saveDataScript.gameData.patchworksUnlocked.Count - 1;
            
            newPatchworkName = saveDataScript.gameData.patchworksUnlocked[p];

            PatchworkUnlockInfo pui = null;
            foreach (PatchworkUnlockInfo item in CurrentPatchworkUnlockOrder().patchworkUnlockOrder)
            {
                if (newPatchworkName == item.patchworkName)
                {
                    pui = item;
                    break;
                }
            }
            // A name missing from the current expansion's order is turned into an empty string,
            // which the loop condition rejects, forcing another draw.
            if (pui == null)
            {
                Debug.LogError("***MAJOR ERROR - newPatchworkName '" + newPatchworkName + "' in NOT in the current expansion's patchworkUnlockOrder.");
                newPatchworkName = string.Empty;
            }
        }
        while ((newPatchworkName == lastPlayedPatchwork && playable > 1) || newPatchworkName == "final" || newPatchworkName == string.Empty);

        // Reaching here means the name is in the current order, is not "final", and differs from
        // the last played one unless playable is 1 or less.
        lastPlayedPatchwork = newPatchworkName;
        groupGameControllerScript.NewPatchwork(newPatchworkName);

        // Need to wait for a frame so the Game group can reorder the sprites controllerPatchwork.NewPatchwork()
        yield return null;

        // After a success screen the game zooms out and back in and passes 0.25 to the title's
        // NewPatchwork. From the title it only zooms out and passes 0.50.
        if (zoomOutIn) {
            groupGameControllerScript.ZoomOutInSlow();
            yield return StartCoroutine(groupTitleControllerScript.NewPatchwork(newPatchworkName, 0.25f));
        }
        else {
            groupGameControllerScript.ZoomOutSlow();
            yield return StartCoroutine(groupTitleControllerScript.NewPatchwork(newPatchworkName, 0.50f));
        }

     
    }

    /// <summary>
    /// Shows a named patchwork instead of a random one, without the one-frame wait
    /// NewRandomPatchwork uses. Setting lastPlayedPatchwork makes the next random pick avoid it.
    /// </summary>
    IEnumerator NewPatchworkPostJigsaw(string newPatchworkName)
    {
        groupGameControllerScript.NewPatchwork(newPatchworkName);
        lastPlayedPatchwork = newPatchworkName;
        groupGameControllerScript.ZoomOutSlow();
        yield return StartCoroutine(groupTitleControllerScript.NewPatchwork(newPatchworkName, 0.50f));
    }

    /// <summary>
    /// The popup finishes hiding before the buy-expansion screen rechecks the purchase.
    /// </summary>
    IEnumerator ClosePopup()
    {
        yield return StartCoroutine(groupPopupControllerScript.Hide());

        groupBuyExpansionControllerScript.CheckForExpansionPurchased();            
    }

    /// <summary>
    /// The caller picks which screen to tear down. Every branch, and any unmatched name, then shows
    /// the title logo, buttons and puzzle count.
    /// </summary>
    IEnumerator JumpToTitle(string caller)
    {
        // Opening sequence: zoom, theme music after 1 s, background started 1.3 s later without
        // waiting, and the logo after one more second, 3.3 s in all.
        if (caller == "init") {
            Camera.main.transform.SendMessage("ZoomTitleSlow");
            yield return new WaitForSeconds(1.0f);
            musicSourceScript.PlayThemeMusic();
            yield return new WaitForSeconds(1.3f);
            StartCoroutine(groupTitleControllerScript.ShowBackground());
            yield return new WaitForSeconds (1);
                        
            lastPlayedPatchwork = string.Empty;
        }
        else if (caller == "GroupGame") {
            // Leaving the game: music fades, gameplay pauses and buttons hide, then the title
            // background covers the view before the patchwork is hidden. Rotation and the title
            // zoom resume only after the patchwork is hidden.
            Camera.main.transform.SendMessage("ZoomOut");
            musicSourceScript.StopMusic(0.55f);

            if (gamePauseEvent != null)
                gamePauseEvent(true);

            groupGameControllerScript.HideButtons();
            
            yield return StartCoroutine(groupTitleControllerScript.ShowBackground());
            yield return StartCoroutine(groupGameControllerScript.HidePatchwork());
            
            musicSourceScript.PlayThemeMusic();
            Camera.main.transform.SendMessage("RotateStart");
            Camera.main.transform.SendMessage("ZoomTitle");
            
            yield return StartCoroutine(groupTitleControllerScript.NoPatchwork(0.50f));
        }
        else if (caller == "GroupOptions") {
            yield return StartCoroutine(groupOptionsControllerScript.Hide());
        }
        else if (caller == "GroupLanguage") {
            yield return StartCoroutine(groupLanguageControllerScript.Hide());
        }
        else if (caller == "GroupPuzzleGame") {
            // The theme restarts before the jigsaw screen hides. A solved jigsaw arrives as
            // "GroupPuzzleGameSolved" and uses HideSolved instead.
            musicSourceScript.PlayThemeMusic();
            
            yield return StartCoroutine(groupPuzzleGameControllerScript.Hide());
        }
		else if (caller == "GroupPuzzleGameSolved") {
            musicSourceScript.PlayThemeMusic();

            yield return StartCoroutine(groupPuzzleGameControllerScript.HideSolved());
        }
        else if (caller == "GroupCredits") {
            yield return StartCoroutine(groupCreditsControllerScript.Hide());
        }
        else if (caller == "GroupAchievements") {
            yield return StartCoroutine(groupAchievementsControllerScript.Hide());
        }
        else if (caller == "GroupPuzzleSelect") {
            yield return StartCoroutine(groupPuzzleSelectControllerScript.Hide());
        }
        else if (caller == "GroupBuyExpansion")
        {
            yield return StartCoroutine(groupBuyExpansionControllerScript.Hide());
        }

        yield return StartCoroutine(groupTitleControllerScript.ShowLogo());

        groupTitleControllerScript.ShowButtons();
        StartCoroutine(groupPuzzleCountControllerScript.ShowPuzzleCount());
    }

    /// <summary>
    /// Ignores caller. It pauses the game, holds for one second, then zooms out with success music
    /// while the puzzle count and success panel appear. The big puzzle is shown only when
    /// temporaryGameData.winPuzzle is set.
    /// </summary>
    IEnumerator JumpToSuccess(string caller)
    {
        musicSourceScript.StopMusic(1.05f);

        if (gamePauseEvent != null)
            gamePauseEvent(true);

        groupGameControllerScript.HideButtons();
        
        yield return new WaitForSeconds(1.0f);

        Camera.main.transform.SendMessage("ZoomOut");
        
        musicSourceScript.PlaySuccessMusic();
        
        StartCoroutine(groupPuzzleCountControllerScript.ShowPuzzleCount());
        yield return StartCoroutine(groupSuccessControllerScript.Show());
        
        if (saveDataScript.temporaryGameData.winPuzzle)
        {
            StartCoroutine(groupPuzzleCountControllerScript.ShowBigPuzzle());
        }
        
        yield return null;
    }

    /// <summary>
    /// The options panel finishes showing before the logo starts hiding.
    /// </summary>
    IEnumerator JumpToOptions(string caller)
    {
        // clear the puzzle count
        StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());

        groupTitleControllerScript.HideButtons();                 
        
        yield return StartCoroutine(groupOptionsControllerScript.Show());
        
        StartCoroutine(groupTitleControllerScript.HideLogo());
    }

    /// <summary>
    /// Credits are reached from options, so the options panel is hidden first.
    /// </summary>
    IEnumerator JumpToCredits(string caller)
    {
        yield return StartCoroutine(groupOptionsControllerScript.Hide());
        yield return StartCoroutine(groupCreditsControllerScript.Show());
    }

    IEnumerator JumpToAchievements(string caller)
    {
        // clear the puzzle count
        StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());

        groupTitleControllerScript.HideButtons();

        // Unlike options, the achievements panel waits for the logo to finish hiding, and its Show
        // is not awaited.
        yield return StartCoroutine(groupTitleControllerScript.HideLogo());

        StartCoroutine(groupAchievementsControllerScript.Show());
    }

    IEnumerator JumpToLanguage(string caller)
    {
        // Coming from options replaces the options panel. From anywhere else, the title's buttons,
        // logo and puzzle count are cleared first.
        if (caller == "GroupOptions")
        {
            yield return StartCoroutine(groupOptionsControllerScript.Hide());
        }
        else
        {
            // clear the puzzle count
            StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());

            groupTitleControllerScript.HideButtons();

            yield return StartCoroutine(groupTitleControllerScript.HideLogo());
        }

        StartCoroutine(groupLanguageControllerScript.Show());
    }

    IEnumerator JumpToPuzzleGame(string caller)
    {
        // Title and success open the next patchwork to unlock with its piece count and false.
        // Puzzle select opens the patchwork and pieces it stored, with true. Any other caller
        // skips to the jigsaw music.
        if (caller == "GroupTitle")
        {
            musicSourceScript.StopMusic(0.4f);

            groupTitleControllerScript.HideButtons();
            StartCoroutine(groupTitleControllerScript.HideLogo());
            
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(groupPuzzleGameControllerScript.Show(saveDataScript.nextPatchworkToUnlock.patchworkName, saveDataScript.nextPatchworkToUnlock.puzzlePieces, false));
        }
        else if (caller == "GroupSuccess")
        {
            // The big puzzle is collected before the success panel hides. The game patchwork is
            // then covered and hidden, and the title restored, before the jigsaw opens.
            if (saveDataScript.temporaryGameData.winPuzzle)
                yield return StartCoroutine(groupPuzzleCountControllerScript.CollectBigPuzzle());

            yield return StartCoroutine(groupSuccessControllerScript.Hide());
            
            ShowAdvert();

            yield return StartCoroutine(groupTitleControllerScript.ShowBackground());
            yield return StartCoroutine(groupGameControllerScript.HidePatchwork());
            
            Camera.main.transform.SendMessage("RotateStart");
            Camera.main.transform.SendMessage("ZoomTitle");
            
            yield return StartCoroutine(groupTitleControllerScript.NoPatchwork(0.50f));
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(groupPuzzleGameControllerScript.Show(saveDataScript.nextPatchworkToUnlock.patchworkName, saveDataScript.nextPatchworkToUnlock.puzzlePieces, false));
        }
        else if (caller == "GroupPuzzleSelect") {
            musicSourceScript.StopMusic(0.4f);

            yield return StartCoroutine(groupPuzzleSelectControllerScript.Hide());
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(groupPuzzleGameControllerScript.Show(saveDataScript.temporaryGameData.puzzleGamePatchwork, saveDataScript.temporaryGameData.puzzleGamePieces, true));
        }
        
        musicSourceScript.PlayJigsawMusic();

        // clear the puzzle count
        StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
    }

    IEnumerator JumpToPuzzleGameSelect(string caller)
    {
        // Title buttons go first and the logo hides in parallel, with a 0.1 s pause before the
        // selection screen shows. The puzzle count is cleared only after that.
        groupTitleControllerScript.HideButtons();
        StartCoroutine(groupTitleControllerScript.HideLogo());

        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(groupPuzzleSelectControllerScript.Show());

        // clear the puzzle count
        StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
    }

    IEnumerator JumpToBuyExpansion(string caller)
    {
        // clear the puzzle count
        StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());

        groupTitleControllerScript.HideButtons();

        yield return StartCoroutine(groupBuyExpansionControllerScript.Show());

        StartCoroutine(groupTitleControllerScript.HideLogo());

    }

    IEnumerator JumpToPopup(string message)
    {
        Debug.Log("JumpToPopup");
        // Only shows the popup; ClosePopup hides it.
        yield return StartCoroutine(groupPopupControllerScript.Show(message));
    }

    void ShowAdvert()
    {
    }

    IEnumerator JumpToGame(string caller)
    {

        // Runs in three phases. First it tears down the caller's screen. Next it picks the
        // patchwork: random from title or success, the last unlocked one after a jigsaw. Finally
        // it loads and reveals the patchwork, shows the buttons and unpauses.
        musicSourceScript.StopMusic(0.52f);

        if (caller == "GroupSuccess")
        {
            if (saveDataScript.temporaryGameData.winPuzzle)
                yield return  StartCoroutine(groupPuzzleCountControllerScript.CollectBigPuzzle());

            yield return StartCoroutine(groupSuccessControllerScript.Hide());
            // On this path the puzzle count's hide is awaited, while the title path starts it
            // without waiting.
            yield return StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());

            ShowAdvert();
            yield return StartCoroutine(groupTitleControllerScript.ShowBackground());
            yield return StartCoroutine(groupGameControllerScript.HidePatchwork());
        }
        else if (caller == "GroupTitle")
        {
            // Stops the title camera rotation before gameplay.
            Camera.main.transform.SendMessage("RotateStop");

            groupTitleControllerScript.HideButtons();
            
            StartCoroutine(groupPuzzleCountControllerScript.HidePuzzleCount());
            StartCoroutine(groupTitleControllerScript.HideLogo());
        }
        else if (caller == "GroupPuzzleGame")
        {
            yield return StartCoroutine(groupPuzzleGameControllerScript.HideSolved());
            Camera.main.transform.SendMessage("RotateStop");
        }

        groupGameControllerScript.Show();
        
        if (caller == "GroupTitle")
        {
            yield return StartCoroutine(NewRandomPatchwork(false));
        }
        else if (caller == "GroupSuccess")
        {
            yield return StartCoroutine(NewRandomPatchwork(true));
        }
        else if (caller == "GroupPuzzleGame")
        {
            yield return StartCoroutine(NewPatchworkPostJigsaw(saveDataScript.lastUnlockedPatchworkName));
        }
		
		// The loading text is shown and one frame is yielded, giving it a frame to be drawn before
		// LoadPatchwork starts.
		loadingText.SetActive(true);
		
        yield return null;
    
        yield return StartCoroutine(groupGameControllerScript.LoadPatchwork());
		
		loadingText.SetActive(false);
		
        // Standard mode gets gameplay music; every other mode, Speed included, gets puzzle music.
        if (saveDataScript.temporaryGameData.gameMode == GameMode.Standard)
        {
            musicSourceScript.PlayGameplayMusic();
        }
        else
        {
            musicSourceScript.PlayPuzzleMusic();
        }

        yield return null;

        yield return StartCoroutine(groupGameControllerScript.ShowPatchwork());

        // Only Speed mode shows the timer, after the patchwork is visible.
        if (saveDataScript.temporaryGameData.gameMode == GameMode.Speed)
            groupGameControllerScript.ShowTimer();

        yield return StartCoroutine(groupTitleControllerScript.HideBackground());

        groupGameControllerScript.ShowButtons();

        // Unpausing is the final step, after the background is hidden and the buttons are shown.
        if (gamePauseEvent != null)
            gamePauseEvent(false);
    }

    #region inapp purchases functions

    /// <summary>
    /// A product matching the current expansion marks it purchased, saves once and shows the
    /// unlocked popup. Repeating the purchase shows nothing. Any other product goes to
    /// VerifyExpansionPurchase, and the popup appears only if that returns true.
    /// </summary>
    public void PurchaseCompleted(string productId)
    {
        Debug.Log("FlowControllerScript::PurchaseCompleted:" + productId);

        if (productId == saveDataScript.globalData.GetCurrentExpansionProductId())
        {
            Debug.Log("Product code matches the current expansion");

            if (!saveDataScript.gameData.expansionPurchased)
            {
                saveDataScript.gameData.expansionPurchased = true;
                saveDataScript.SaveData();

                StartCoroutine(JumpToPopup(Language.Get("EXPANSION UNLOCKED")));
            }
            else
            {
                Debug.Log("But the expansion was already unlocked - do not display message");
            }
        }
        else
        {
            Debug.LogError("Product code DOES NOT MATCH the current expansion");

            // determine if the product code is ANY of the expansions
            if (saveDataScript.VerifyExpansionPurchase(productId))
            {
                StartCoroutine(JumpToPopup(Language.Get("EXPANSION UNLOCKED")));
            }
        }
    }

    public void PurchaseFailed(string failureReason)
    {
        Debug.Log("FlowControllerScript::PurchaseFailed");
        // The store's reason goes on its own line in brackets under the localized failure text.
        string message = Language.Get("PURCHASE FAILED") + "\n(" + failureReason + ")";

        StartCoroutine(JumpToPopup(message));
    }

    public void PurchaseVerified(string productId)
    {
        Debug.Log("FlowControllerScript::PurchaseVerified:" + productId);

        // Verification updates save data silently; the returned result is not used.
        saveDataScript.VerifyExpansionPurchase(productId);
    }

    #endregion

    int advertCounter;
}
