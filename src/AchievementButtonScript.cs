/*
 * Displays one achievement as a tk2d sprite button. Awake caches the achievement's total and
 * language key from the save data. OnEnable recomputes completion and a progress string from the
 * saved progress, and a press forwards these to the achievements group controller.
 */
using UnityEngine;

public class AchievementButtonScript : MonoBehaviour {
	public Transform groupGlobal;
	public Transform groupAchievements;
	private GroupAchievementsControllerScript groupAchievementsControllerScript;
	public string achievementName;
	
	private SaveDataScript saveDataScript;
	private tk2dSprite sprite;
	private int spriteIdComplete;
	private int spriteIdNotComplete;
	
	private int total;
	private string languageKey;
	private string stringProgress;
	private bool complete;

	void Awake (){
		if (achievementName == string.Empty) {
			Debug.LogError ("Achievement name not set for achievement button " + transform.name);
		}
		if (groupGlobal == null) {
			Debug.LogError ("Group Global not set for achievement button " + transform.name);
		}
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
		groupAchievementsControllerScript = groupAchievements.GetComponent<GroupAchievementsControllerScript>();

		total = saveDataScript.achievementsDictionary [achievementName].total;
		languageKey = saveDataScript.achievementsDictionary [achievementName].languageKey;

		sprite = this.gameObject.GetComponent<tk2dSprite>();
		// The sprite assigned in the editor is used as the completed image.
		spriteIdComplete = sprite.spriteId;
		spriteIdNotComplete = sprite.GetSpriteIdByName("achievement-empty");
	}
	
	void OnEnable (){
		Debug.Log ("AchievementButtonScript::OnEnable:" + achievementName);
		// This runs on every enable, so the button picks up progress that was saved while it was
		// hidden.
		int progress = saveDataScript.GetAchievementProgress (achievementName);
		if (progress >= total) {
			sprite.spriteId = spriteIdComplete;
			complete = true;
		} else {
			sprite.spriteId = spriteIdNotComplete;
			complete = false;
		}
		
		// The string is empty for single-step or completed achievements. Above 1000 steps it is a
		// floored percentage: 1234 of 5000 gives 24%. Otherwise it is "progress/total", such as
		// 3/10.
		if (total == 1 || complete) {
			stringProgress = string.Empty;
		} else if (total > 1000) {
			stringProgress = Mathf.FloorToInt( 100 * (float)progress / total ).ToString() + "%";
		} else {
			stringProgress = progress.ToString () + "/" + total.ToString ();
		}
	}
	
	void PressedAchievementButton (){
		Debug.Log ("Achievement Button Pressed:" + achievementName);
		groupAchievementsControllerScript.PressedAchievementButton (this.gameObject, languageKey, stringProgress, complete);
	}
}
