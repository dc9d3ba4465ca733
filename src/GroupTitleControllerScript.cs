/*
 * Runs the title screen. It fades the logo, shows and hides the menu buttons, and slides the
 * background of the active expansion. Button presses become messages to the groupGlobal object,
 * which decides where to jump. Every background call picks its ExpansionSet by indexing
 * listExpansionSet with the saved current expansion, so the list needs an entry for each expansion
 * number the save data can hold. saveDataScript is only fetched in Awake, so the show, hide and
 * press methods rely on Awake having run first.
 */
using UnityEngine;
using System.Collections;

public class GroupTitleControllerScript : MonoBehaviour
{
	//Public
	public Transform groupGlobal;
	public tk2dSprite logoSprite;
	public GameObject buttonPlay;
	public GameObject buttonOptions;
	public GameObject buttonAchievements;
	public GameObject buttonReplayPuzzle;
	public GameObject buttonLanguage;
	public GameObject buttonQuit;
	public GameObject buttonExpansion;
	public GameObject spriteExpansionAttention;
	public GameObject buttonReview;
	public GameObject fireworksParticleObject;
	public CameraDragScript cameraDragScript;

	[System.Serializable]
	public class ExpansionSet
	{
		/// <summary>
		/// Pairs an expansion's sliding title background with the tint handed to the camera drag
		/// script for it.
		/// </summary>
		public SlideTitleBackgroundScript slideTitleBackgroundScript;
		public Color colorTitleBackground;
	}
	public ExpansionSet[] listExpansionSet;
	//Private
	private SaveDataScript saveDataScript;
	private string patchworkName;
	private bool googlePlayRate = true;

	private ExpansionSet GetCurrentExpansionSet ()
	{
		// An index outside listExpansionSet throws, so the saved value must stay within the list's
		// length.
		return listExpansionSet [saveDataScript.globalData.currentExpansion];
	}

	public void SetExpansion (int expansionNumber)
	{
		// The camera gets the saved expansion's background and colour, while only the background
		// whose index equals expansionNumber is left active.
		cameraDragScript.SetTitleBackground (GetCurrentExpansionSet ().slideTitleBackgroundScript.titleBackground,
		                                     GetCurrentExpansionSet ().colorTitleBackground);

		for (int i = 0; i < listExpansionSet.Length; i++) {
			listExpansionSet [i].slideTitleBackgroundScript.gameObject.SetActive (i == expansionNumber);
		}

		tk2dSprite sprite = buttonExpansion.GetComponent<tk2dSprite> ();
		// The sprite index is 1 minus the number, so expansion 0 shows "button-expansion-1" and
		// expansion 1 shows "button-expansion-0".
		sprite.SetSprite ("button-expansion-" + (1 - expansionNumber));
	}

	void Awake ()
	{
		saveDataScript = groupGlobal.GetComponent<SaveDataScript> ();
	}

	public IEnumerator ShowLogo ()
	{
		// Returning when the logo is already active keeps a repeated call from restarting the fade
		// from transparent.
		if (logoSprite.gameObject.active) {
			yield break;
		}
		logoSprite.gameObject.SetActive (true);
		float time = 0;
		// Alpha follows elapsed seconds and is clamped at 1; frames of 0.4, 0.4 and 0.4 give alpha
		// 0.4, 0.8 and 1, ending the loop.
		while (time < 1) {
			time += Time.deltaTime;
			if (time > 1) {
				time = 1;
			}
			logoSprite.color = new Color (1, 1, 1, time);
			yield return null;
		}
	}
	public IEnumerator HideLogo ()
	{
		// This mirrors ShowLogo. The logo is deactivated only once alpha reaches 0, so ShowLogo's
		// active check lets the next fade run.
		float time = 1;
		while (time > 0) {
			time -= Time.deltaTime;
			if (time < 0) {
				time = 0;
			}
			logoSprite.color = new Color (1, 1, 1, time);
			yield return null;
		}
		logoSprite.gameObject.SetActive (false);
	}

	public IEnumerator ShowBackground ()
	{
		yield return StartCoroutine (GetCurrentExpansionSet ().slideTitleBackgroundScript.Show ());
	}
	public IEnumerator HideBackground ()
	{
		yield return StartCoroutine (GetCurrentExpansionSet ().slideTitleBackgroundScript.Hide ());
	}

	public void ShowButtons ()
	{
		buttonPlay.SetActive (true);
		buttonOptions.SetActive (true);
		buttonAchievements.SetActive (true);
		buttonLanguage.SetActive (true);
		buttonExpansion.SetActive (true);
		// The replay button appears only once at least one jigsaw is unlocked; HideButtons applies
		// the same test.
		if (saveDataScript.temporaryGameData.jigsawsUnlocked.Count > 0) {
			buttonReplayPuzzle.SetActive (true);
		}
		buttonQuit.SetActive (true);
		// The review button stays visible until PressedRate sets the rated flag.
		buttonReview.SetActive (!saveDataScript.globalData.rated);

		// The attention marker is hidden once the expansion button has been pressed two or more
		// times.
		if (saveDataScript.globalData.expansionButtonPresses >= 2) {
			spriteExpansionAttention.SetActive (false);
		}

		saveDataScript.UpdateProgressText ();
		buttonPlay.GetComponentInChildren<ButtonPlayerScript> ().UpdateText ();
	}
	public void HideButtons ()
	{
		// These send "Hide" instead of deactivating, leaving the hiding to components on each
		// button; the review button is not included here.
		buttonPlay.SendMessage ("Hide");
		buttonOptions.SendMessage ("Hide");
		buttonAchievements.SendMessage ("Hide");
		buttonLanguage.SendMessage ("Hide");
		buttonExpansion.SendMessage ("Hide");
		if (saveDataScript.temporaryGameData.jigsawsUnlocked.Count > 0) {
			buttonReplayPuzzle.SendMessage ("Hide");
		}
		buttonQuit.SendMessage ("Hide");
	}

	public IEnumerator NewPatchwork (string newPatchworkName, float speed)
	{
		patchworkName = newPatchworkName;
		yield return StartCoroutine (GetCurrentExpansionSet ().slideTitleBackgroundScript.SlideTo (patchworkName, speed));
	}
	public IEnumerator NoPatchwork (float speed)
	{
		yield return StartCoroutine (GetCurrentExpansionSet ().slideTitleBackgroundScript.SlideBack (speed));
	}

	// Buttons
	public void PressedPlay ()
	{
		if (fireworksParticleObject.active) {
			fireworksParticleObject.GetComponent<FireworksParticleScript> ().StopParticles ();
		}
		// Checks run in order: without the expansion purchased, go to the buy screen; a finished
		// game goes to the game; too few pieces for the next patchwork also goes to the game;
		// otherwise enough pieces exist and the puzzle opens.
		if (!saveDataScript.gameData.expansionPurchased) {
			groupGlobal.SendMessage ("JumpToBuyExpansion", transform.name);
		} else if (saveDataScript.GameComplete ()) {
			groupGlobal.SendMessage ("JumpToGame", transform.name);
		} else if (saveDataScript.gameData.puzzlePieces < saveDataScript.nextPatchworkToUnlock.puzzlePieces) {
			groupGlobal.SendMessage ("JumpToGame", transform.name);
		} else {
			groupGlobal.SendMessage ("JumpToPuzzleGame", transform.name);
		}
	}
	public void PressedOptions ()
	{
		groupGlobal.SendMessage ("JumpToOptions", transform.name);
	}
	public void PressedAchievements ()
	{
		groupGlobal.SendMessage ("JumpToAchievements", transform.name);
	}
	public void PressedLanguage ()
	{
		groupGlobal.SendMessage ("JumpToLanguage", transform.name);
	}
	public void PressedQuit ()
	{
		Application.Quit ();
	}
	public void PressedExpansion ()
	{
		// The press count is saved before switching, so the count that hides the attention marker
		// survives the reload.
		saveDataScript.globalData.expansionButtonPresses += 1;
		saveDataScript.SaveData ();
		saveDataScript.SwitchExpansion ();
		StartCoroutine (EnumeratorReloadGameScene ());
	}

	private IEnumerator EnumeratorReloadGameScene ()
	{
		// After a 0.35 second pause, GameScene is reloaded so it rebuilds with the switched
		// expansion.
		yield return new WaitForSeconds (0.35f);
		UnityEngine.SceneManagement.SceneManager.LoadScene ("GameScene");
	}

	public void PressedRate ()
	{
		// Saving the rated flag before leaving keeps the review button hidden on later visits.
		saveDataScript.globalData.rated = true;
		saveDataScript.SaveData ();
		buttonReview.SendMessage ("Hide");

		Application.OpenURL ("market://details?id=com.brisano.littlethings2");
	}

	public void PressedReplayPuzzle ()
	{
		groupGlobal.SendMessage ("JumpToPuzzleGameSelect", transform.name);
	}
}
