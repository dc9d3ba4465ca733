/*
 * Runs the end-of-round results panel. Show widens the background over about a second and fills
 * the text items with the time taken, a line about mistakes, hints or objects, and an award. It
 * then decides whether the round wins a puzzle piece, slides the items in and saves progress.
 * Finally it reports leaderboard and achievement values. Hide slides the items off, shrinks the
 * background and leaves the particle object on for one more second. PressedOK picks the next
 * screen. Awake fetches the SaveDataScript on groupGlobal, which Show and PressedOK read.
 */
using UnityEngine;
using System.Collections;

public class GroupSuccessControllerScript : MonoBehaviour
{
	public Transform groupGlobal;
	public GameObject successBackground;
	public GameObject successText;
	public TextMesh[] successTextItem;
	public GameObject puzzleCompletionParticle;
	public GameObject buttonOK;
	
	private SaveDataScript saveDataScript;
	/// <summary>
	/// Award level: 0 is the best and 2 the lowest. It picks both the award text and its entry in
	/// awardColor, so awardColor needs at least three colours.
	/// </summary>
	private int award = 0;
	
	public Color[] awardColor;
	
	private void Awake()
	{
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
	}
	
	public IEnumerator Show()
	{
		successBackground.SetActive(true);
		Vector3 scale = Vector3.one;
		float timer = 0.0f;
		// Clamping the timer to 1 makes sure the last frame sets the background to exactly full
		// width.
		while (timer < 1.0f)
		{
			timer += Time.deltaTime;
			if (timer >= 1.0f)
			{
				timer = 1.0f;
			}
			scale.x = GlobalScripts.EaseInOut(timer);
			successBackground.transform.localScale = scale;
			yield return 0;
		}
		successText.SetActive(true);
		successTextItem[1].text = Language.Get("TIMETAKEN");
		// The time taken is cut to whole seconds before formatting, so 125.7 seconds shows as
		// "2:05".
		System.TimeSpan ts = new System.TimeSpan(0, 0, (int)saveDataScript.temporaryGameData.gameTimeTaken);
		successTextItem[2].text = string.Format("{0}:{1:00}", Mathf.Floor((float)ts.TotalMinutes), ts.Seconds);
		// With 15 or more mistakes the time score is skipped. The round never wins a piece from
		// here and always gets the lowest award.
		if (saveDataScript.temporaryGameData.mistakesMade >= 15)
		{
			successTextItem[3].text = Language.Get("MISTAKESMADE");
			successTextItem[4].text = saveDataScript.temporaryGameData.mistakesMade.ToString();
			saveDataScript.temporaryGameData.winPuzzle = false;
			award = 2;
		}
		else
		{
			if (saveDataScript.temporaryGameData.hintsUsed > 0)
			{
				successTextItem[3].text = Language.Get("HINTSUSED");
				successTextItem[4].text = saveDataScript.temporaryGameData.hintsUsed.ToString();
			}
			else
			{
				successTextItem[3].text = Language.Get("OBJECTSFOUND");
				successTextItem[4].text = saveDataScript.temporaryGameData.objectsFound.ToString();
			}
			// Each hint used adds a 5-second penalty. For example, 100 s taken, 10 s hint time and
			// 2 hints make 120; with 4 objects found the average is 30, which gives award 1.
			float timescore = (saveDataScript.temporaryGameData.gameTimeTaken + saveDataScript.temporaryGameData.hintTime + (saveDataScript.temporaryGameData.hintsUsed * 5f));
			float averagetimescore = timescore / saveDataScript.temporaryGameData.objectsFound;
			if (averagetimescore < 30)
			{
				award = 0;
			}
			else if (averagetimescore < 45)
			{
				award = 1;
			}
			else
			{
				award = 2;
			}
			// Random.Range with int arguments returns 0 to 2. Award 0 therefore always wins, award
			// 1 wins two rolls in three, and award 2 wins one roll in three.
			saveDataScript.temporaryGameData.winPuzzle = ((Random.Range(0,3) + 2 - award) >= 2);
		}
		
		// The tutorial override comes before the GameComplete check, so a finished game stops
		// piece awards even during the tutorial.
		if (saveDataScript.gameData.tutorialCountdown > 0)
		{
			saveDataScript.temporaryGameData.winPuzzle = true;
		}

		if (saveDataScript.GameComplete())
		{
			saveDataScript.temporaryGameData.winPuzzle = false;
		}
		
		if (award == 0)
		{
			successTextItem[5].text = Language.Get("AWARD_EXCELLENT");
		}
		else if (award == 1)
		{
			successTextItem[5].text = Language.Get("AWARD_NICE");
		}
		else if (award == 2)
		{
			successTextItem[5].text = Language.Get("AWARD_OK");
		}
		successTextItem[5].GetComponent<Renderer>().material.color = awardColor[award];
		
		int i;
		// The loop slides in every item but the last, each one 0.3 s after the one before. It
		// leaves i at the last index, ready for the awaited slide below.
		for (i = 0; i < successTextItem.Length - 1; i++) 
		{
			successTextItem[i].gameObject.SetActive(true);
			StartCoroutine(successTextItem[i].GetComponent<SlideSuccessItemScript>().SlideOn(0.3f * i));
		}
		// Without a win the panel moves down and i steps back two. The awaited slide then reruns
		// item Length-3, which the loop already started, and the last item stays hidden.
		if (saveDataScript.temporaryGameData.winPuzzle == false)
		{
			successText.transform.localPosition = new Vector3(0,-0.33f,0);
			i-=2;
		}
		else
		{
			successText.transform.localPosition = Vector3.zero;
		}
		successTextItem[i].gameObject.SetActive(true);
		yield return StartCoroutine(successTextItem[i].GetComponent<SlideSuccessItemScript>().SlideOn(0.3f * i));	
		if (saveDataScript.temporaryGameData.winPuzzle == true)
		{
			puzzleCompletionParticle.SetActive(true);
			ParticleSystem ps = puzzleCompletionParticle.GetComponent<ParticleSystem>();
			// The particles keep looping until Hide turns looping off.
			ps.loop = true;
			ps.Clear();
			ps.Play();			
		}
		buttonOK.SetActive(true);	
		
		// Only a win changes or saves gameData. Pieces are added only while the game is unfinished
		// and are capped at 99. The leaderboard and achievements below are reported whatever the
		// result.
		if (saveDataScript.temporaryGameData.winPuzzle == true)
		{
			if(!saveDataScript.GameComplete()) 
			{
				saveDataScript.gameData.puzzlePieces++;
			}
			if (saveDataScript.gameData.tutorialCountdown > 0)
			{
				saveDataScript.gameData.tutorialCountdown--;
			}
			if (saveDataScript.gameData.puzzlePieces > 99)
			{
				saveDataScript.gameData.puzzlePieces = 99;
			}
			saveDataScript.SaveData();
			
		}
		saveDataScript.LeaderboardSet("ThingsFound", saveDataScript.gameData.achievements["ObjectsFound"]);
		if(award == 0 && saveDataScript.temporaryGameData.hintsUsed == 0)	
		{
			saveDataScript.AchievementProgress("NoHintsExcellent",1,true);
		}
		if(saveDataScript.temporaryGameData.gameMode == GameMode.Speed)	
		{
			saveDataScript.AchievementSet("SpeedStage", saveDataScript.temporaryGameData.objectsFound, true);
		}
		
	}
	
	public IEnumerator Hide()
	{
		// Hide is only sent to the OK button when the button is active.
		if (buttonOK.active)
		{
			buttonOK.SendMessage("Hide");
		}
		ParticleSystem ps = puzzleCompletionParticle.GetComponent<ParticleSystem>();
		ps.loop = false;
		int i;
		// All slide-offs run together, but only the last item's is awaited. Only the items before
		// the last are deactivated afterwards.
		for (i = 0; i < successTextItem.Length - 1; i++) 
		{
			StartCoroutine(successTextItem[i].GetComponent<SlideSuccessItemScript>().SlideOff());
		}	
		yield return StartCoroutine(successTextItem[i].GetComponent<SlideSuccessItemScript>().SlideOff());
		for (i = 0; i < successTextItem.Length - 1; i++) 
		{
			successTextItem[i].gameObject.SetActive(false);
		}	
		Vector3 scale = Vector3.one;
		float timer = 1.0f;
		// The background shrinks 1.5 times faster than it opened, taking about 0.67 s.
		while (timer > 0.0f)
		{
			timer -= Time.deltaTime * 1.5f;
			if (timer < 0.0f)
			{
				timer = 0.0f;
			}
			scale.x = GlobalScripts.EaseInOut(timer);
			successBackground.transform.localScale = scale;
			yield return 0;
		}
		successBackground.SetActive(false);
		successText.SetActive(false);
		// The particle object stays on for one second after looping stops, letting the particles
		// still alive finish.
		StartCoroutine(DeactivateParticles());
	}
	
	public IEnumerator DeactivateParticles()
	{
		yield return new WaitForSeconds(1.0f);
		puzzleCompletionParticle.SetActive(false);
	}
	
	private void PressedOK()
	{
		saveDataScript.ReportSingleAchievement("ObjectsFound", false);
		// A finished game, or too few pieces for the next patchwork, hides the OK button and jumps
		// to the main game. Otherwise it goes to the puzzle game and leaves the button alone.
		if (saveDataScript.GameComplete())
		{
			buttonOK.SendMessage("Hide");
			groupGlobal.SendMessage("JumpToGame", this.transform.name);
		}
		else if (saveDataScript.gameData.puzzlePieces < saveDataScript.nextPatchworkToUnlock.puzzlePieces)
		{
			buttonOK.SendMessage("Hide");
			groupGlobal.SendMessage("JumpToGame", this.transform.name);
		}
		else
		{
			groupGlobal.SendMessage("JumpToPuzzleGame", this.transform.name);
		}
	}
}
