/*
 * Plays rounds from the title and checks the printed screen and save data for finding objects,
 * mistakes, hints, camera gestures, going back, the success panel and achievement pop-ups.
 * StartRound and ObjectList are also used by other test classes. The names shown in the list are
 * clicked as object names, so each one must match an object in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
	// Play pressed and the round is running: tiles shown, the list filled, the buttons up.
	internal static void StartRound ()
	{
		Play.ToTitle ();
		Play.Click ("ButtonPlay", 8);
	}

	public static string[] ObjectList ()
	{
		return Enumerable.Range (0, 4).Select (i => Play.Find ("ObjectListText" + i).GetComponent<TextMesh> ().text).ToArray ();
	}

	internal static void FindAll ()
	{
		// The list is read once, before any click. A found object's slot is refilled with the next
		// name, so the loop works on this snapshot.
		foreach (string name in ObjectList ())
			Play.Click (name, 0.5f);
	}

	static string CameraLine () { return Play.Screen ().Split ('\n')[0]; }

	[Fact]
	public void RoundFindsObjectsCountsMistakesAndShowsHint ()
	{
		Play.ToTitle ();
		// After 2.5 seconds the title object is at the screen centre and the patchwork is still
		// fading in. The loop then waits in 0.01-second steps until ButtonBack exists.
		Play.Click ("ButtonPlay", 2.5f);
		string screen = Play.Screen ();
		Assert.Matches ("object-\\w+: mesh titleobject at \\(512, 384\\)", screen);
		Assert.Contains ("GroupGame/PatchworkMeshX4-15: mesh patchwork alpha 0.", screen);
		Assert.Contains ("sound: gameplay", screen);
		// The first find lands on the frame the buttons appear, still at scale 0.
		while (Play.Find ("ButtonBack") == null) Play.Run ("wait 0.01");
		screen = Play.Screen ();
		Assert.Contains ("GroupGame/PatchworkMeshX4-15: mesh patchwork at", screen);
		string[] list = ObjectList ();
		Assert.Equal (4, list.Distinct ().Count (n => n != ""));

		// The point is taken before the click because the found object is removed. The particle
		// must then appear exactly there.
		Vector3 at = Play.ScreenPoint (list[0]);
		Play.Click (list[0], 0.5f);
		screen = Play.Screen ();
		Assert.Contains ("sound: found", screen);
		Assert.Contains ("say: " + list[0] + " [en-US]", screen);
		Assert.Contains ("ObjectListText0: text \"" + list[1] + "\"", screen);
		Assert.DoesNotContain ("\"" + list[0] + "\"", screen);
		Assert.DoesNotContain ("GroupGame/" + list[0] + ":", screen);
		Assert.Contains ("FoundObjectParticle(Clone): particles", screen);
		Assert.Equal (at, Play.ScreenPoint ("FoundObjectParticle(Clone)"));
		Assert.Equal (1, Play.Save.gameData.achievements["ObjectsFound"]);

		// A click at (512, 700) hits no listed object. It shows the Mistake mesh and counts one
		// mistake.
		Play.Run ("click 512 700\nwait 0.3");
		screen = Play.Screen ();
		Assert.Contains ("GroupGame/Mistake: mesh alpha", screen);
		Assert.Contains ("sound: mistake", screen);
		Assert.Equal (1, Play.Save.temporaryGameData.mistakesMade);

		// The hint points at list[1], the first object not yet found, and ends within 1 pixel of
		// it.
		Vector3 target = Play.ScreenPoint (list[1]);
		Play.Click ("ButtonHint", 50);
		Assert.Contains ("GroupGame/Hint: mesh alpha 0.75 at", Play.Screen ());
		Assert.True (Vector2.Distance (target, Play.ScreenPoint ("Hint")) < 1);
		Assert.Equal (1, Play.Save.temporaryGameData.hintsUsed);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void CameraMovesByDoubleTapScrollDragPinchAndZoomButton ()
	{
		StartRound ();
		// A double click zooms in to 0.62 at the clicked point. ButtonZoom goes back to 3.68, one
		// scroll step gives 2.39, and the drag moves the centre by (0.62, 0.62).
		Play.Run ("click 600 500\nclick 600 500\nwait 1.5");
		Assert.Equal ("camera: size 0.62 at (0.84, 1.11) turned 0.0", CameraLine ());
		Play.Click ("ButtonZoom", 1.5f);
		Assert.StartsWith ("camera: size 3.68 at (0.00, 0.00)", CameraLine ());
		Play.Run ("scroll 1\nwait 0.5");
		Assert.StartsWith ("camera: size 2.39 at (0.00, 0.00)", CameraLine ());
		Play.Run ("down 500 400\nmove 450 350\nmove 400 300\nup\nwait 1");
		Assert.StartsWith ("camera: size 2.39 at (0.62, 0.62)", CameraLine ());
		// Two touches spread from 224 to 424 pixels apart and shrink the size to about 1.2. None
		// of these gestures counts as a mistake.
		Play.Run ("touch 0 400 384\ntouch 1 624 384\nwait 0.1\ntouch 0 300 384\ntouch 1 724 384\nwait 0.1");
		Assert.StartsWith ("camera: size 1.2", CameraLine ());
		Assert.Equal (0, Play.Save.temporaryGameData.mistakesMade);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void BackEndsTheRoundAndReturnsToTheTitle ()
	{
		StartRound ();
		Play.Click ("ButtonBack", 8);
		string screen = Play.Screen ();
		Assert.Contains ("camera: size 22.00", screen);
		Assert.Contains ("UnityTextPlay: text \"PLAY GAME\"", screen);
		Assert.Contains ("sound: theme", screen);
		Assert.DoesNotContain ("GroupGame", screen);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void SuccessShowsTheResultWinsAPieceAndOkLeadsOn ()
	{
		StartRound ();
		// Four finds with no hint earn EXCELLENT and the first piece. The piece is saved to game00
		// in PlayerPrefs, and NoHintsExcellent reaches 1.
		FindAll ();
		Play.Run ("wait 7");
		string screen = Play.Screen ();
		Assert.Contains ("sound: found-final", screen);
		Assert.Contains ("sound: success", screen);
		Assert.Contains ("SuccessTextItem1: text \"TIME TAKEN\"", screen);
		Assert.Matches ("SuccessTextItem2: text \"0:0\\d\"", screen);
		Assert.Contains ("SuccessTextItem3: text \"OBJECTS FOUND\"", screen);
		Assert.Contains ("SuccessTextItem4: text \"4\"", screen);
		Assert.Contains ("SuccessTextItem5: text \"EXCELLENT!\"", screen);
		Assert.Contains ("SuccessTextItem6: text \"YOU WON A PUZZLE PIECE!\"", screen);
		Assert.Contains ("PuzzleCountBigSprite: sprite puzzle-piece-big", screen);
		Assert.Contains ("\"puzzlePieces\":1,", PlayerPrefs.GetString ("game00"));
		Assert.Equal (1, Play.Save.gameData.achievements["NoHintsExcellent"]);
		Assert.Equal (3, Play.Save.gameData.tutorialCountdown);

		Play.Click ("ButtonOK", 12);
		screen = Play.Screen ();
		Assert.Contains ("ObjectList/ObjectListText3: text", screen);
		Assert.DoesNotContain ("GroupSuccess", screen);
		Assert.DoesNotContain (ObjectList ()[0], "APPLE FLOWER POT WATERING CAN SNAIL BIRD BUTTERFLY");

		// Starting from 3 pieces, one more win makes 4. OK then opens the puzzle game instead of
		// another round.
		Play.Save.gameData.puzzlePieces = 3;
		FindAll ();
		Play.Run ("wait 7");
		Play.Click ("ButtonOK", 10);
		screen = Play.Screen ();
		Assert.Contains ("GroupPuzzleGame/ButtonBack", screen);
		Assert.Contains ("sound: jigsaw", screen);
		Assert.Equal (4, Play.Save.gameData.puzzlePieces);
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void AchievementsScreenShowsEachButtonAndThePressedOnesText ()
	{
		Play.ToTitle ();
		Play.Save.gameData.achievements["ObjectsFound"] = 100;
		Play.Save.gameData.achievements["NoHintsExcellent"] = 3;
		Play.Click ("ButtonAchievements", 3);
		string screen = Play.Screen ();
		Assert.Contains ("ButtonAchievement0: sprite achievement-objects,", screen);
		Assert.Contains ("ButtonAchievement2: sprite achievement-empty,", screen);
		Assert.Contains ("ButtonAchievement8: sprite achievement-empty,", screen);
		Play.Click ("ButtonAchievement2", 0.5f);
		screen = Play.Screen ();
		Assert.Contains ("TextAchievementTitle: text \"SHARP EYES\"", screen);
		Assert.Contains ("TextAchievementDescription: text \"Win 10 excellent awards without a hint.\"", screen);
		Assert.Contains ("TextAchievementProgress: text \"3/10\"", screen);
		Play.Click ("ButtonOK", 3);
		Assert.Contains ("UnityTextPlay: text \"PLAY GAME\"", Play.Screen ());
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void AchievementCompletedInPlayPopsUpFor5SecondsOneAtATime ()
	{
		// The counts are set one step short of their goals. Four finds reach 100 objects and the
		// excellent award makes NoHintsExcellent 10, so two pop-ups queue. The second appears only
		// after the first has faded, and none remain 6.5 seconds later.
		StartRound ();
		Play.Save.gameData.achievements["ObjectsFound"] = 96;
		Play.Save.gameData.achievements["NoHintsExcellent"] = 9;
		FindAll ();
		string screen = Play.Screen ();
		Assert.Contains ("AchievementSprite: sprite achievement-objects at", screen);
		Assert.Contains ("sound: achievement-pop", screen);
		Play.Run ("wait 4.3");
		Assert.Contains ("AchievementSprite: sprite achievement-objects at", Play.Screen ());
		Play.Run ("wait 0.9");
		Assert.Equal (10, Play.Save.gameData.achievements["NoHintsExcellent"]);
		Assert.Contains ("AchievementSprite: sprite achievement-objects alpha", Play.Screen ());
		Play.Run ("wait 1");
		Assert.Contains ("AchievementSprite: sprite achievement-nohints at", Play.Screen ());
		Play.Run ("wait 6.5");
		Assert.DoesNotContain ("AchievementSprite", Play.Screen ());
		Assert.Empty (Engine.errors);
	}
}
