/*
 * Keeps the player's persistent state as JSON strings in CloudPlayerPrefs: one "global" record
 * holds settings and the selected expansion, and each expansion has a game record keyed from
 * currentExpansion. Awake loads the global record first, because it selects the game key, and then
 * the game data. Loading game data unlocks free patchworks and works out the next patchwork to
 * unlock. Achievement counters live in gameData and are checked against the achievements list to
 * show a popup once per completion. Data is saved on quit and pause, and MergeCloud adopts cloud
 * data when it has more play time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using Newtonsoft.Json;

public class SaveDataScript : MonoBehaviour {
    [Serializable]
	public class GlobalDataV10 {
		public int currentPlayer;
		public bool rated;
		public string dataVersion = "1.0";
	}

	[Serializable]
	public class GlobalData {
		public int currentExpansion;
		public bool rated;
		public int expansionButtonPresses;
		public string dataVersion = "2.0";
		public bool music = true;
		public bool sfx = true;

		/// <summary>
		/// Built from the expansion number; e.g. expansion 1 gives "expansion1".
		/// </summary>
		public string GetCurrentExpansionProductId() {
			return "expansion" + currentExpansion;
		}
	}
	[Serializable]
	public class PlayerV10 {
		public bool active;
		public int puzzlePieces;
		public float totalTimePlayed;
		public bool music = true;
		public bool sfx = true;
		public List<string> patchworksUnlocked = new List<string>();
		public Dictionary<string,int> achievements = new Dictionary<string,int>();
		public int tutorialCountdown = 4;
	}

	[Serializable]
	public class GameData {
		public int puzzlePieces;
		public int jigsawsReplayed;
		public float totalTimePlayed;
		public bool expansionPurchased;
		public List<string> patchworksUnlocked = new List<string>();
		public Dictionary<string,int> achievements = new Dictionary<string,int>();
		public int tutorialCountdown = 4;
	}

    [Serializable]
	public class TemporaryGameData {
		public int mistakesMade;
		public float gameTimeTaken;
		public int hintsUsed;
		public float hintTime;
		public int objectsFound;
		public bool winPuzzle;
		public GameMode gameMode;
		public string puzzleGamePatchwork;
		public int puzzleGamePieces;
		/// <summary>
		/// Rebuilt from gameData by UpdateNextPuzzleInfo rather than written by the save methods.
		/// </summary>
		public List<string> jigsawsUnlocked = new List<string>();
	}

    [Serializable]
	public class AchievementInfo {
		public string name;
		public string gameCenterId;
		public string languageKey;
		public string spriteName;
		public int total;
		/// <summary>
		/// Set once a completed achievement has been handled, so its popup appears at most once;
		/// SwitchPlayer clears it.
		/// </summary>
		public bool reportedFinal;
	}
	[Serializable]
	public class PlayerProgress{
		public string play;
		public string progress;
	}

	public Transform groupAchievementPopController;
	private GroupAchievementPopControllerScript groupAchievementPopControllerScript;
	public AchievementInfo[] achievements;
	public Dictionary<string,AchievementInfo> achievementsDictionary;

	public GlobalData globalData;
	public TemporaryGameData temporaryGameData;
	public GameData gameData;

	public PlayerProgress playerProgress;
	private int playerCount = 1;

	public FlowControllerScript.PatchworkUnlockInfo nextPatchworkToUnlock;
	public string lastUnlockedPatchworkName;

	/// <summary>
	/// Counts FixedUpdate steps between TimePlayed reports.
	/// </summary>
	private int timePlayedReportInterval;
	private FlowControllerScript flowControllerScript;

	private GlobalData DeserializeGlobal( string jsonString)
	{
		return JsonConvert.DeserializeObject<GlobalData>(jsonString);
	}

	private string SerializeGlobal(GlobalData dataToSerialize)
	{
		return JsonConvert.SerializeObject(dataToSerialize);
	}

	private GameData DeserializeGameData( string jsonString)
	{
		return JsonConvert.DeserializeObject<GameData>(jsonString);
	}

	private string SerializeGameData(GameData dataToSerialize)
	{
		return JsonConvert.SerializeObject(dataToSerialize);
	}

	/// <summary>
	/// Logs an error and returns 0 on failure, so "0" and unparseable input give the same result.
	/// </summary>
	public static int StringToInt(string intString) {
		int result;
		if (int.TryParse(intString, out result)) {
			return result;
		}
		Debug.LogError("StringToInt failed");
		return 0;
	}

	/// <summary>
	/// Two-digit key per expansion: 0 gives "game00", 1 gives "game01".
	/// </summary>
	private string GetPlayerPrefsKeyForCurrentGame() {
		return "game" + globalData.currentExpansion.ToString("00");
	}

	private void Awake() {
		// Order matters: LoadGameData and UpdateProgressText need the flow controller, and the
		// global record must load before game data because it selects the game key.
		flowControllerScript = gameObject.GetComponent<FlowControllerScript>();
		groupAchievementPopControllerScript = groupAchievementPopController.gameObject.GetComponent<GroupAchievementPopControllerScript>();
		LoadGlobal();
		LoadGameData();

		UpdateProgressText();

		achievementsDictionary = new Dictionary<string, AchievementInfo>();
		foreach (AchievementInfo achievement in achievements) {
			// Add throws if two achievements share a name.
			achievementsDictionary.Add(achievement.name, achievement);
		}
	}


	void Start() {
		// On successful sign-in, every stored achievement is re-checked with force, which marks
		// completed ones as reported without popups.
		Social.localUser.Authenticate(ProcessAuthentication);
		flowControllerScript.SetExpansion(globalData.currentExpansion);
	}

	void ProcessAuthentication(bool success) {
		if (success) {
			Debug.Log ("SocialAPI Authenticated.");
			ReportAllAchievements();
		} else
			Debug.Log ("SocialAPI Authentication failed");
	}


	private void OnApplicationQuit() {
		SaveData();
	}

    /// <summary>
    /// Saves only when the app is pausing; resuming does nothing.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        if (!pause)
            return;
		SaveData();
    }

	/// <summary>
	/// Play time grows by the fixed timestep each physics step; every 60 steps the whole seconds
	/// are reported, and AchievementSet never lowers the stored value.
	/// </summary>
	private void FixedUpdate() {
		gameData.totalTimePlayed += Time.fixedDeltaTime;
		timePlayedReportInterval++;
		if (timePlayedReportInterval >= 60) {
			timePlayedReportInterval = 0;
			AchievementSet("TimePlayed", (int)gameData.totalTimePlayed, true);
		}
	}


	public void UpdateProgressText() {
		int totalPatchworks = flowControllerScript.CurrentPatchworkUnlockOrder().patchworkUnlockOrder.Length;
		int unlockedCount = gameData.patchworksUnlocked.Count;
		int patchworksLeft = totalPatchworks - unlockedCount;
		// Three cases: expansion not owned, nothing left to unlock, or pieces still needed.
		if (gameData.expansionPurchased == false) {
			playerProgress.play = Language.Get("PLAY EXPANSION");
			playerProgress.progress = Language.Get("TOUCH TO PLAY");
		}else if (patchworksLeft == 0) {
			playerProgress.play = Language.Get("RANDOM");
			playerProgress.progress = Language.Get("KEEP PLAYING");
		}else {
			playerProgress.play = Language.Get("PLAY GAME");
			// Starts at minus the pieces held and adds the cost of each locked patchwork that
			// costs pieces, giving pieces still required. E.g. locked costs 5 and 10 with 3 held
			// give 12, shown through the "999" placeholder as 12 more pieces.
			int totalPuzzle = -gameData.puzzlePieces;
			foreach (FlowControllerScript.PatchworkUnlockInfo patchworkUnlockInfo in flowControllerScript.CurrentPatchworkUnlockOrder().patchworkUnlockOrder) {
				if (patchworkUnlockInfo.puzzlePieces != 0 && !gameData.patchworksUnlocked.Contains(patchworkUnlockInfo.patchworkName)) {
					totalPuzzle += patchworkUnlockInfo.puzzlePieces;
				}
			}

			FlowControllerScript.PatchworkUnlockInfo nextPatchworkUnlockInfo = null;
			foreach (FlowControllerScript.PatchworkUnlockInfo patchworkUnlockInfo in flowControllerScript.CurrentPatchworkUnlockOrder().patchworkUnlockOrder) {
				if (!gameData.patchworksUnlocked.Contains(patchworkUnlockInfo.patchworkName)) {
					nextPatchworkUnlockInfo = patchworkUnlockInfo;
					break;
				}
			}
			if (totalPuzzle <= 0) {
				playerProgress.progress = Language.Get("SOLVE JIGSAW");
			}else if (nextPatchworkUnlockInfo != null && gameData.puzzlePieces >= nextPatchworkUnlockInfo.puzzlePieces) {
				playerProgress.progress = Language.Get("SOLVE JIGSAW");
			}else if (totalPuzzle == 1) {
				playerProgress.progress = Language.Get("1 MORE PUZZLE PIECE");
			}else {
				playerProgress.progress = Language.Get("999 MORE PUZZLE PIECES").Replace("999", totalPuzzle.ToString());
			}
		}
	}

	/// <summary>
	/// Returns true only when this call set the purchase flag, and false when it was already set.
	/// The originally selected expansion's game data is reloaded before returning.
	/// </summary>
	public bool VerifyExpansionPurchase(string expansionId) {
		bool expansionPurchased = false;
		Debug.Log("VerifyExpansionPurchase:: Checking to see if " + expansionId + " is already unlocked.");
		int originalExpansion = globalData.currentExpansion;
		globalData.currentExpansion = 1; // NB- there's only one expansion, whereas testing that expansionId could overwrite the correct value
		LoadGameData();// Load state for the expansion we're testing
		if (gameData.expansionPurchased == false ) {
			Debug.Log("VerifyExpansionPurchase:: " + expansionId + " has NOT already been unlocked. Restoring.");
			gameData.expansionPurchased = true;
			// SaveData runs while currentExpansion is 1, so the flag is written under "game01".
			SaveData();
			expansionPurchased = true;
		}
		globalData.currentExpansion = originalExpansion;
		LoadGameData();
		return expansionPurchased;
	}

	public void SwitchPlayer(int player) {
		// Saves and reloads under the same key; clearing reportedFinal lets the forced report
		// below re-mark completed achievements without popups.
		SaveGameData();
		SaveGlobalData();
		LoadGameData();
		foreach (AchievementInfo ai in achievements) {
			ai.reportedFinal = false;
		}
		ReportAllAchievements();
	}

	public void DeleteAllAndReboot() {
		DeleteAll();
		SceneManager.LoadScene("GameScene");
	}

	/// <summary>
	/// Resets and saves both expansion records; InitGlobalData then builds fresh global data at
	/// expansion 0, re-initialising "game00" and saving the global record.
	/// </summary>
	private void DeleteAll() {
		globalData.currentExpansion = 0;
		InitGameData();
		SaveGameData();
		globalData.currentExpansion = 1;
		InitGameData();
		SaveGameData();
		InitGlobalData();
	}

	public void SaveData() {
		SaveGlobalData();
		SaveGameData();
        CloudPlayerPrefs.SaveData();
	}

	public void TestSaveDataMigration() {
		MigrateDataFromV1();
		SceneManager.LoadScene("GameScene");
	}
		
	/// <summary>
	/// Merges the old "player0" to "player3" records into fresh expansion-0 data. It takes the
	/// union of unlocked patchworks and the largest piece count and play time, and skips records
	/// that deserialize to null. The tutorial countdown is then cleared.
	/// </summary>
	private void MigrateDataFromV1() {
		Debug.Log("MIGRATING SAVE DATA from V1");
		DeleteAll();
        for (int i = 0; i < 4; i++)
        {
            string oldPlayerDataJson = CloudPlayerPrefs.GetString("player" + i);
            Debug.Log("oldPlayerDataJson:" + oldPlayerDataJson);
            PlayerV10 oldPlayerData = JsonConvert.DeserializeObject<PlayerV10>(oldPlayerDataJson);
            Debug.Log("oldPlayerData:" + oldPlayerData);
            if (oldPlayerData != null)
            {
                foreach (string pw in oldPlayerData.patchworksUnlocked)
                {
                    if (!gameData.patchworksUnlocked.Contains(pw))
                    {
                        gameData.patchworksUnlocked.Add(pw);
                    }
                }
                if (oldPlayerData.puzzlePieces > gameData.puzzlePieces)
                {
                    gameData.puzzlePieces = oldPlayerData.puzzlePieces;
                }

                if (oldPlayerData.totalTimePlayed > gameData.totalTimePlayed)
                {
                    gameData.totalTimePlayed = oldPlayerData.totalTimePlayed;
                }
            }
        }
		gameData.tutorialCountdown = 0;
		Debug.Log("gameData.patchworksUnlocked="+gameData.patchworksUnlocked.Count);
        SaveGameData();
    }

	private void LoadGlobal() {
		string jsonString = CloudPlayerPrefs.GetString("global");
		// No stored record, so everything starts fresh.
		if (jsonString == string.Empty) {
			Debug.Log("***Unable to LoadGlobal - Initialising instead");
			InitGlobalData();
		}else
		{
			globalData = DeserializeGlobal(jsonString);
			// Version "1.0" goes through migration, which replaces globalData, so the check below
			// is skipped. Any version other than "2.0" is discarded and reinitialised, which also
			// resets "game00".
			if (globalData.dataVersion == "1.0") {
				MigrateDataFromV1();
				return;
			}
			if (globalData.dataVersion != "2.0") {
				InitGlobalData();
			}
		}
	}

	private void InitGlobalData() {
		globalData = new GlobalData();
		InitGameData();
		SaveGlobalData();
	}

	private void SaveGlobalData() {
		string contents = SerializeGlobal(globalData);
		CloudPlayerPrefs.SetString("global", contents);
	}

	public void SwitchExpansion() {
		SaveGameData();
		// Game data is saved first so it lands under the old expansion's key before the toggle
		// between 0 and 1.
		if (globalData.currentExpansion == 0) {
			globalData.currentExpansion = 1;
		}else
		{
			globalData.currentExpansion = 0;
		}
		SaveGlobalData();	
	}
		
	private void LoadGameData() {
		string jsonString = CloudPlayerPrefs.GetString(GetPlayerPrefsKeyForCurrentGame());
		if (jsonString == string.Empty) {
			Debug.Log("***Unable to LoadGameData - Initialising instead");
			InitGameData();
		}else
		{
			gameData = DeserializeGameData(jsonString);
			// LoadGameData marks expansion 0 as purchased whatever was saved.
			if (globalData.currentExpansion == 0) {
				gameData.expansionPurchased = true;
			}
			temporaryGameData = new TemporaryGameData();
		}
		// Patchworks that cost zero pieces are unlocked automatically before the next-unlock info
		// is rebuilt.
		foreach (FlowControllerScript.PatchworkUnlockInfo patchworkUnlockInfo in flowControllerScript.CurrentPatchworkUnlockOrder().patchworkUnlockOrder) {
			if (patchworkUnlockInfo.puzzlePieces == 0 && !gameData.patchworksUnlocked.Contains(patchworkUnlockInfo.patchworkName)) {
				gameData.patchworksUnlocked.Add(patchworkUnlockInfo.patchworkName);
			}
		}
		UpdateNextPuzzleInfo();
	}

	/// <summary>
	/// The next patchwork is the first locked one in unlock order, or null when all are unlocked;
	/// jigsawsUnlocked lists unlocked patchworks that cost pieces.
	/// </summary>
	private void UpdateNextPuzzleInfo() {
		Debug.Log("UpdateNextPuzzleInfo");
		nextPatchworkToUnlock = null;
		foreach (FlowControllerScript.PatchworkUnlockInfo patchworkUnlockInfo in flowControllerScript.CurrentPatchworkUnlockOrder().patchworkUnlockOrder) {
			if (!gameData.patchworksUnlocked.Contains(patchworkUnlockInfo.patchworkName)) {
				Debug.Log("Found a patchwork to unlock:"+patchworkUnlockInfo.patchworkName);
				nextPatchworkToUnlock = patchworkUnlockInfo;
				Debug.Log("nextPatchworkToUnlock:"+nextPatchworkToUnlock.patchworkName);
				break;
			}
		}

		temporaryGameData.jigsawsUnlocked.Clear();
		foreach (FlowControllerScript.PatchworkUnlockInfo patchworkUnlockInfo in flowControllerScript.CurrentPatchworkUnlockOrder().patchworkUnlockOrder) {
			if (patchworkUnlockInfo.puzzlePieces != 0 && gameData.patchworksUnlocked.Contains(patchworkUnlockInfo.patchworkName)) {
				Debug.Log("Found an unlocked patchwork:"+patchworkUnlockInfo.patchworkName);
				temporaryGameData.jigsawsUnlocked.Add(patchworkUnlockInfo.patchworkName);
			}
		}
	}

	/// <summary>
	/// Duplicate names are ignored; next-unlock info is refreshed either way.
	/// </summary>
	public void Unlock(string patchworkName) {
		if (!gameData.patchworksUnlocked.Contains(patchworkName)) {
			gameData.patchworksUnlocked.Add(patchworkName);
		}
		UpdateNextPuzzleInfo();
	}

	public void LeaderboardSet(string leaderboardName, int score) {
		Debug.Log("LeaderboardSet:"+leaderboardName+ " score:"+score);
	}

	public int GetAchievementProgress(string achievementName) {
		if (gameData.achievements.ContainsKey(achievementName)) {
			return gameData.achievements[achievementName];
		}else {
			return 0;
		}
	}

	/// <summary>
	/// Adds counter to the stored value, creating it on first use; e.g. 3 plus the default 1 gives
	/// 4.
	/// </summary>
	public void AchievementProgress(string achievementName, int counter = 1, bool report = true) {
		if (gameData.achievements.ContainsKey(achievementName)) {
			gameData.achievements[achievementName]+= counter;
		}else {
			gameData.achievements.Add(achievementName, counter);
		}

		if (report) {
			ReportSingleAchievement(achievementName);
		}
	}

	/// <summary>
	/// Keeps the maximum: a stored 50 with newValue 40 stays 50, though the report still runs.
	/// </summary>
	public void AchievementSet(string achievementName, int newValue, bool report = true) {
		if (gameData.achievements.ContainsKey(achievementName)) {
			int currentValue = gameData.achievements[achievementName];
			if (newValue > currentValue) {
				gameData.achievements[achievementName] = newValue;
			}
		}else {
			gameData.achievements.Add(achievementName, newValue);
		}
		if (report) {
			ReportSingleAchievement(achievementName);
		}
	}

	/// <summary>
	/// Acts only for known names with a positive total once progress reaches it, and that name must
	/// then be present in gameData.achievements. Unforced calls show the popup once and set
	/// reportedFinal, while forced calls set it silently. E.g. with total 10, reaching 10 pops once
	/// and later calls do nothing.
	/// </summary>
	public void ReportSingleAchievement(string achievementName, bool force = false) {
		Debug.Log("ReportSingleAchievement:"+achievementName);
		if (!achievementsDictionary.ContainsKey(achievementName)) {
			return;
		}
		AchievementInfo achievementInfo = achievementsDictionary[achievementName];
		if (achievementInfo.total > 0) {
			if (gameData.achievements[achievementName] >= achievementInfo.total) {
				if (force || !achievementInfo.reportedFinal) {
					if (!force) {
						groupAchievementPopControllerScript.PopAchievement(achievementName);
					}
					achievementInfo.reportedFinal = true;
				}else {
					return;
				}
			}
		}
	}

	private void ReportAllAchievements() {
		Debug.Log("ReportAllAchievements");
		foreach (KeyValuePair<string, int> kvp in gameData.achievements) {
			ReportSingleAchievement(kvp.Key, true);
		}
	}

	public void HandleReport (bool success) {
		Debug.Log("Achievement/Leaderboard Reported status="+success);
	}

	/// <summary>
	/// The base game (expansion 0) starts purchased and the expansion starts unpurchased; new data
	/// is saved at once under the current key.
	/// </summary>
	private void InitGameData() {
		Debug.Log("InitGameData");
		gameData = new GameData();
		temporaryGameData = new TemporaryGameData();
		if (globalData.currentExpansion == 0) {
			gameData.expansionPurchased = true;
		}else {
			gameData.expansionPurchased = false;
		}
		SaveGameData();
	}

	private void SaveGameData () {
		string contents = SerializeGameData(gameData);
		Debug.Log("SaveGameData for expansion:"+GetPlayerPrefsKeyForCurrentGame()+"  "+contents);
		CloudPlayerPrefs.SetString(GetPlayerPrefsKeyForCurrentGame(), contents);
	}

	/// <summary>
	/// Cloud global data is adopted only when it parses with version "2.0". The local game record
	/// for the cloud's selected expansion is then replaced only if the cloud copy has strictly more
	/// play time. E.g. local 300 s and cloud 500 s takes the cloud copy; equal times keep local.
	/// </summary>
	public void MergeCloud() {
		string cloudGlobalDataString = CloudPlayerPrefs.GetCloudString("global");
		GlobalData cloudGlobalData = DeserializeGlobal(cloudGlobalDataString);
		if (cloudGlobalData == null || cloudGlobalData.dataVersion != "2.0") {
			Debug.Log("MergeCloud::cloud data is not valid so cannot do anything with it");
			return;
		}
		Debug.Log("MergeCloud::cloud data is valid - continuing merge");
		// Saved before globalData changes, so progress goes under the key of the expansion
		// selected until now.
		SaveGameData();
		globalData = cloudGlobalData;
		SaveGlobalData();
		LoadGameData();

		string cloudGameDataString = CloudPlayerPrefs.GetCloudString(GetPlayerPrefsKeyForCurrentGame());
		GameData cloudGameData = DeserializeGameData(cloudGameDataString);
		if (cloudGameData != null && cloudGameData.totalTimePlayed > gameData.totalTimePlayed) {
			Debug.Log("MergeCloud::CLOUD data has been played for longer - taking from cloud");
			gameData = cloudGameData;
			UpdateNextPuzzleInfo();
			SaveGameData();
		}else {
			Debug.Log("MergeCloud::local data has been played for longer - keeping local");
		}

		UpdateProgressText();
	}

	/// <summary>
	/// True when nothing is left to unlock or the next patchwork costs no pieces.
	/// </summary>
	public bool GameComplete() {
		return nextPatchworkToUnlock == null || nextPatchworkToUnlock.puzzlePieces == 0;
	}

}
