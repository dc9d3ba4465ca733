/*
 * Checks saving and loading: writing to the prefs and cloud files, restoring after a restart,
 * merging when the cloud file changes, migrating older data, the expansion switch and the
 * expansion purchase. Read and Write treat each file as a flat JSON object of string keys to
 * string values, where each value is itself JSON text.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SaveTests
{
	static Dictionary<string, string> Read (string file)
	{
		return JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (file));
	}

	static void Write (string file, params string[] keyValues)
	{
		// Merges into what the file already holds; arguments come in key, value pairs, and a later
		// pair overwrites an earlier one with the same key.
		Dictionary<string, string> d = File.Exists (file) ? Read (file) : new Dictionary<string, string> ();
		for (int i = 0; i < keyValues.Length; i += 2) d[keyValues[i]] = keyValues[i + 1];
		File.WriteAllText (file, JsonConvert.SerializeObject (d));
	}

	// The title comes up from these PlayerPrefs.
	static void StartWith (params string[] keyValues)
	{
		// The first Start only picks the temp file names. The host is stopped and the file deleted
		// so that the second start reads only the given pairs.
		Play.Start ();
		Host.Stop ();
		File.Delete (Play.prefs);
		Write (Play.prefs, keyValues);
		Play.Start (keepFiles: true);
		Play.Run ("wait 6");
	}

	static void ClickPopupOK (float seconds)
	{
		// The child lookup under GroupPopup picks the popup's own OK button, whereas Play.Find
		// would return the first object of that name anywhere.
		Vector3 p = Play.Find ("GUI Camera").GetComponent<Camera> ().WorldToScreenPoint (Play.Find ("GroupPopup").transform.Find ("ButtonOK").position);
		Play.Run (System.FormattableString.Invariant ($"click {p.x} {p.y}\nwait {seconds}"));
	}

	[Fact]
	public void ExpansionButtonSwitchesGameAndLosesAttentionMarkAfterTwoPresses ()
	{
		Play.ToTitle ();
		Play.Click ("ButtonExpansion", 7);
		string screen = Play.Screen ();
		Assert.Contains ("ButtonExpansion: sprite button-expansion-0", screen);
		Assert.Contains ("ExpansionAttention: sprite attention", screen);
		Assert.Contains ("TitleBackground1/Background: mesh", screen);
		Assert.Contains ("UnityTextPlay: text \"PLAY EXPANSION\"", screen);
		Assert.Equal (0.6f, Camera.main.backgroundColor.g, 1);
		// The reloaded scene's duplicate goes; the store that holds the queued cloud writes stays.
		Assert.True (CloudPlayerPrefs.instance);
		Play.Click ("ButtonExpansion", 7);
		screen = Play.Screen ();
		Assert.Contains ("ButtonExpansion: sprite button-expansion-1", screen);
		Assert.DoesNotContain ("ExpansionAttention", screen);
		Assert.Contains ("TitleBackground0/Background: mesh", screen);
		Assert.Contains ("UnityTextPlay: text \"PLAY GAME\"", screen);
		Assert.Equal (0.8f, Camera.main.backgroundColor.g, 1);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void BuyScreenShowsPriceFailsUnpaidAndUnlocksOnCompletedPurchase ()
	{
		Play.ToTitle ();
		Play.Click ("ButtonExpansion", 7);
		// The first purchase attempt is declined. CompletePurchaseForTest then unlocks the
		// expansion and writes expansionPurchased to game01 in the cloud file.
		Play.Click ("ButtonPlay", 2);
		Assert.Contains ("ButtonBuyExpansion/Label: text \"$1.99\"", Play.Screen ());
		Play.Click ("ButtonBuyExpansion", 1);
		Assert.Contains ("PopupText: text \"PURCHASE FAILED\\n(PaymentDeclined)\"", Play.Screen ());
		ClickPopupOK (1);
		string screen = Play.Screen ();
		Assert.DoesNotContain ("PopupText", screen);
		Assert.Contains ("ButtonBuyExpansion/Label", screen);
		UnityPurchasing.CompletePurchaseForTest ("expansion1");
		Play.Run ("wait 1");
		Assert.Contains ("PopupText: text \"EXPANSION UNLOCKED!\\nENJOY THE NEW PATCHWORKS\"", Play.Screen ());
		ClickPopupOK (4);
		screen = Play.Screen ();
		Assert.DoesNotContain ("ButtonBuyExpansion", screen);
		Assert.Contains ("UnityTextPlay: text \"PLAY GAME\"", screen);
		Assert.Contains ("\"expansionPurchased\":true", Read (Play.cloud)["game01"]);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void ProgressAndSettingsAreSavedToPrefsAndCloudRestoredAndMergedFromCloud ()
	{
		Play.ToTitle ();
		Play.Save.gameData.puzzlePieces = 3;
		Play.Save.globalData.music = false;
		// After pause both files hold the pieces and the music setting. After Restart the title
		// shows the later value 5, plays no theme, and the cloud holds 5.
		Play.Run ("pause");
		foreach (string file in new[] { Play.prefs, Play.cloud }) {
			Assert.Contains ("\"puzzlePieces\":3,", Read (file)["game00"]);
			Assert.Contains ("\"music\":false", Read (file)["global"]);
		}
		Play.Save.gameData.puzzlePieces = 5;
		Play.Restart ();
		string screen = Play.Screen ();
		Assert.Contains ("PuzzleCountText: text \"5/4\"", screen);
		Assert.DoesNotContain ("sound: theme", screen);
		Assert.Contains ("\"puzzlePieces\":5,", Read (Play.cloud)["game00"]);

		// A cloud game with more play time replaces the local one once cloudchanged runs. After
		// options and back, the title shows 6/9 and the replay button.
		Write (Play.cloud, "game00", "{\"puzzlePieces\":6,\"totalTimePlayed\":9000,\"expansionPurchased\":true,\"patchworksUnlocked\":[\"garden\",\"kitchen\",\"beach\"]}");
		Play.Run ("cloudchanged");
		Play.Click ("ButtonOptions", 2);
		Play.Click ("ButtonOK", 3);
		screen = Play.Screen ();
		Assert.Contains ("PuzzleCountText: text \"6/9\"", screen);
		Assert.Contains ("ButtonReplayPuzzle", screen);
		Assert.Contains ("\"puzzlePieces\":6,", PlayerPrefs.GetString ("game00"));
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void ProgressTextCountsOneMorePuzzlePieceInTheSingular ()
	{
		Play.ToTitle ();
		SaveDataScript save = Play.Save;
		save.gameData.puzzlePieces = 24;
		save.gameData.patchworksUnlocked = new List<string> { "garden", "kitchen", "beach", "toys" };
		save.UpdateProgressText ();
		Assert.Equal ("PLAY GAME/1 MORE PUZZLE PIECE", save.playerProgress.play + "/" + save.playerProgress.progress);
	}

	[Fact]
	public void LoadReinitsUnknownVersionAndMigratesVersion10Players ()
	{
		// Version 3.0 is unknown, so the data is reset to version 2.0 with no pieces and expansion
		// 0.
		StartWith ("global", "{\"dataVersion\":\"3.0\",\"currentExpansion\":1}", "game00", "{\"puzzlePieces\":7}");
		Assert.Equal (0, Play.Save.gameData.puzzlePieces);
		Assert.Equal ("2.0", Play.Save.globalData.dataVersion);
		Assert.Equal (0, Play.Save.globalData.currentExpansion);

		// Version 1.0 data is migrated. player0's pieces and play time are kept (plus the seconds
		// since start), player2's patchworks are appended, and game01 is reset to 0 pieces.
		StartWith ("global", "{\"dataVersion\":\"1.0\",\"currentPlayer\":2}",
			"player0", "{\"puzzlePieces\":7,\"totalTimePlayed\":100,\"patchworksUnlocked\":[\"garden\",\"beach\"]}",
			"player2", "{\"puzzlePieces\":2,\"totalTimePlayed\":50,\"patchworksUnlocked\":[\"kitchen\",\"toys\"]}",
			"game01", "{\"puzzlePieces\":3,\"expansionPurchased\":true}");
		SaveDataScript.GameData game = Play.Save.gameData;
		Assert.Equal (7, game.puzzlePieces);
		Assert.InRange (game.totalTimePlayed, 100, 110);
		Assert.Equal (new[] { "garden", "beach", "kitchen", "toys" }, game.patchworksUnlocked);
		Assert.Equal (0, game.tutorialCountdown);
		Assert.Equal ("2.0", Play.Save.globalData.dataVersion);
		Assert.Contains ("\"puzzlePieces\":0,", PlayerPrefs.GetString ("game01"));
		Assert.Contains ("PuzzleCountText: text \"7/25\"", Play.Screen ());
	}

	[Fact]
	public void CloudMergeIgnoresInvalidCloudAndKeepsLongerLocalPlay ()
	{
		Play.ToTitle ();
		Play.Save.gameData.puzzlePieces = 2;
		Play.Save.SaveData ();
		// A cloud version of 1.0 is ignored despite its longer play time. Valid 2.0 data with less
		// play time keeps the local game but still applies its global settings.
		Write (Play.cloud, "global", "{\"dataVersion\":\"1.0\"}", "game00", "{\"puzzlePieces\":9,\"totalTimePlayed\":9000}");
		Play.Run ("cloudchanged");
		Assert.Equal (2, Play.Save.gameData.puzzlePieces);
		Write (Play.cloud, "global", "{\"dataVersion\":\"2.0\",\"music\":false}", "game00", "{\"puzzlePieces\":9,\"totalTimePlayed\":1}");
		Play.Run ("cloudchanged");
		Assert.Equal (2, Play.Save.gameData.puzzlePieces);
		Assert.False (Play.Save.globalData.music);
		// After the expansion switch reloads the scene, a change still reaches the live game.
		Play.Click ("ButtonExpansion", 3);
		// Valid global data with no game data for its expansion keeps the local game.
		Write (Play.cloud, "global", "{\"dataVersion\":\"2.0\",\"currentExpansion\":1}");
		Play.Run ("cloudchanged");
		// Once game01 appears with more play time, it replaces the local game.
		Write (Play.cloud, "global", "{\"dataVersion\":\"2.0\",\"currentExpansion\":1}", "game01", "{\"puzzlePieces\":3,\"totalTimePlayed\":9000}");
		Play.Run ("cloudchanged");
		Assert.Equal (3, Play.Save.gameData.puzzlePieces);
		Assert.Empty (Engine.errors);
	}
}
