/*
 * Checks the rules behind the success panel, the achievement progress text and the camera limits.
 * Each test sets save data or sends input directly, then reads back printed texts and save fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundRulesTests
{
	static string Text (string name) { return Play.Find (name).GetComponent<TextMesh> ().text; }

	// The success panel for a round with these results: lines 3 to 5 (count, value, award).
	static string Success (float time, int hints, float hintTime, int mistakes, int countdown)
	{
		// Writes the results into the live temporary data before Show reads them, with
		// objectsFound fixed at 4. The panel gets 4 seconds to fill in before its three texts are
		// joined with '|'.
		SaveDataScript.TemporaryGameData t = Play.Save.temporaryGameData;
		t.gameTimeTaken = time;
		t.objectsFound = 4;
		t.hintsUsed = hints;
		t.hintTime = hintTime;
		t.mistakesMade = mistakes;
		Play.Save.gameData.tutorialCountdown = countdown;
		Play.Find ("GroupSuccess").SendMessage ("Show");
		Play.Run ("wait 4");
		return string.Join ("|", new[] { 3, 4, 5 }.Select (i => Text ("SuccessTextItem" + i)));
	}

	[Fact]
	public void SuccessAwardAndPuzzlePieceRules ()
	{
		Play.ToTitle ();
		SaveDataScript.GameData g = Play.Save.gameData;
		g.achievements["ObjectsFound"] = 4;
		// All calls share one save, so pieces add up. 14 mistakes still earns EXCELLENT and a
		// piece, while 15 mistakes gives OK and no piece.
		Assert.Equal ("OBJECTS FOUND|4|EXCELLENT!", Success (119, 0, 0, 14, 0));
		Assert.Equal (1, g.puzzlePieces);
		Assert.Equal ("HINTS USED|2|NICE!", Success (100, 2, 10, 0, 1));
		Assert.Equal (2, g.puzzlePieces);
		Assert.Equal (0, g.tutorialCountdown);
		Assert.Equal ("HINTS USED|1|OK", Success (175, 1, 0, 0, 1));
		Assert.Equal (3, g.puzzlePieces);
		Assert.Equal ("MISTAKES MADE|15|OK", Success (10, 0, 0, 15, 0));
		Assert.Equal (3, g.puzzlePieces);
		Assert.False (Play.Save.temporaryGameData.winPuzzle);
		// At 99 pieces no piece is added. With no patchwork left to unlock, winPuzzle stays false
		// and a countdown of 1 is not lowered.
		g.puzzlePieces = 99;
		Success (10, 0, 0, 0, 0);
		Assert.Equal (99, g.puzzlePieces);
		Play.Save.nextPatchworkToUnlock = null;
		Success (10, 0, 0, 0, 1);
		Assert.False (Play.Save.temporaryGameData.winPuzzle);
		Assert.Equal (1, g.tutorialCountdown);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void AchievementButtonProgressText ()
	{
		Play.ToTitle ();
		Play.Save.gameData.achievements["ObjectsFound"] = 100;
		Play.Save.gameData.achievements["TimePlayed"] = 3599;
		Play.Click ("ButtonAchievements", 3);
		Play.Click ("ButtonAchievement1", 0.5f);
		Assert.Equal ("99%", Text ("TextAchievementProgress"));
		Play.Click ("ButtonAchievement0", 0.5f);
		Assert.Equal ("", Text ("TextAchievementProgress"));
		Assert.Equal ("You found 100 objects!", Text ("TextAchievementDescription"));
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void CameraClampsItsSizeAndItsEdgesToThePatchwork ()
	{
		// Scroll 10 reaches the smallest size and scroll -30 the largest. A drag past the edge
		// stops at -3.20, and after SetPatchworkSize the limit moves to (6.40, 1.60).
		RoundTests.StartRound ();
		Play.Run ("scroll 10");
		Assert.StartsWith ("camera: size 0.62 at (0.00, 0.00)", Play.Screen ());
		Play.Run ("scroll -30\nwait 0.5");
		Assert.StartsWith ("camera: size 3.68 at (0.00, 0.00)", Play.Screen ());
		Play.Run ("down 100 100\nmove 500 400\nmove 900 700\nup\nwait 1");
		Assert.StartsWith ("camera: size 3.68 at (-3.20, -3.20)", Play.Screen ());
		Camera.main.GetComponent<CameraDragScript> ().SetPatchworkSize (new Vector2 (8192, 2048));
		Play.Run ("scroll -10\ndown 850 600\nmove 500 400\nmove 100 100\nup\nwait 1");
		Assert.StartsWith ("camera: size 5.52 at (6.40, 1.60)", Play.Screen ());
		Assert.Empty (Engine.errors);
	}
}
