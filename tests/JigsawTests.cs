/*
 * Plays jigsaws through the game's own screens: a test sets up save data, opens a jigsaw, solves
 * it with Solve's scripted drags and rotations, then checks the printed screen, the save JSON in
 * PlayerPrefs and that no engine errors were logged. The last test drives one
 * PuzzleGamePieceScript directly to check how rotation decides the solved state and which cell a
 * drop snaps to.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class JigsawTests
{
	// Drags each piece k of the open jigsaw to its cell in the picture turned turns[k % turns.Length] quarters, then
	// turns it (Rotate button, then right clicks) to match. Child k + 1 of GroupPuzzlePieces (after the finished picture)
	// is cut at column k / dim, row k % dim.
	static void Solve (params int[] turns)
	{
		Transform group = Play.Find ("GroupPuzzlePieces").transform;
		// The group holds the finished picture plus dim * dim pieces, so 5 children give dim 2 and
		// 10 give 3.
		int dim = (int)Math.Sqrt (group.childCount - 1);
		Camera gui = Play.Find ("GUI Camera").GetComponent<Camera> ();
		// Cell c sits at (2c - dim + 1) * 0.8 / dim in the group's space; with dim 2, cell 0 is at
		// -0.4 and cell 1 at 0.4. The invariant format keeps a decimal point in the script.
		Func<PosRot, string> at = c => {
			Vector3 p = gui.WorldToScreenPoint (group.TransformPoint (new Vector3 (2 * c.x - dim + 1, 2 * c.y - dim + 1, 0) * 0.8f / dim));
			return FormattableString.Invariant ($" {p.x} {p.y}\n");
		};
		for (int k = 0; k < dim * dim; k++) {
			PosRot home = new PosRot { x = k / dim, y = k % dim }, now = group.GetChild (k + 1).GetComponent<PuzzleGamePieceScript> ().currentPosRot;
			// Each quarter turn maps cell (x, y) to (y, dim - 1 - x); with dim 2, (0, 0) goes to
			// (0, 1), then to (1, 1).
			for (int r = 0; r < turns[k % turns.Length]; r++) home = new PosRot { x = home.y, y = dim - 1 - home.x };
			// The drag moves to the target eight times before it lets go, and then waits 0.6 s
			// before the next piece.
			if (!PosRot.SameLocation (now, home))
				Play.Run ("down" + at (now) + string.Concat (Enumerable.Repeat ("move" + at (home), 8)) + "up\nwait 0.6");
		}
		for (int k = 0; k < dim * dim; k++) {
			PuzzleGamePieceScript piece = group.GetChild (k + 1).GetComponent<PuzzleGamePieceScript> ();
			// The turns still needed are the wanted turns minus the current rot, mod 4; a piece at
			// rot 3 that needs 1 takes (1 - 3 + 4) % 4 = 2.
			for (int i = 0, n = (turns[k % turns.Length] - piece.currentPosRot.rot + 4) % 4; i < n; i++)
				if (i > 0) Play.Run ("rclick" + at (piece.currentPosRot) + "wait 0.3");
				else {
					// The first turn selects the piece with a click and presses ButtonRotate, and
					// each later turn is a right click on the piece.
					Play.Run ("click" + at (piece.currentPosRot));
					Play.Click ("ButtonRotate", 0.5f);
				}
		}
		// The long wait lets the game respond to the finished puzzle before the caller reads the
		// screen.
		Play.Run ("wait 6");
	}

	[Fact]
	public void JigsawUnlocksNextPatchworkSpendsPiecesAndPlaysIt ()
	{
		Play.ToTitle ();
		Play.Save.gameData.puzzlePieces = 4;
		Play.Click ("ButtonPlay", 4);
		string pieces = Play.Screen ();
		// Four pieces of a 2 by 2 jigsaw have uv corners of 0.00 or 0.50 on each axis, and at
		// least one piece starts turned.
		Assert.Equal (4, Regex.Matches (pieces, "PuzzleGamePiece\\(Clone\\): mesh puzzle at .* uv \\(0\\.[05]0, 0\\.[05]0\\)").Count);
		Assert.Matches ("PuzzleGamePiece\\(Clone\\): mesh puzzle .* turned (90|180|270)\\.0", pieces);
		Play.Click ("ButtonBack", 3);
		Assert.Contains ("UnityTextProgress: text \"SOLVE JIGSAW\"", Play.Screen ());
		Play.Click ("ButtonPlay", 4);
		// Pieces laid out for different picture turns (2, 0, 0, 2) leave the puzzle unsolved;
		// Solve (1) then puts every piece in the picture turned once, and that counts.
		Solve (2, 0, 0, 2);
		Assert.DoesNotContain ("TextCongratulations", Play.Screen ());
		Solve (1);
		string screen = Play.Screen ();
		Assert.Contains ("TextCongratulations2: text \"YOU UNLOCKED THE BEACH\"", screen);
		Assert.Matches ("JigsawFinalObject: mesh titleobject at .*\\)\n", screen);
		Assert.Contains ("AchievementSprite: sprite achievement-puzzle4", screen);
		// The save shows the four pieces spent, beach unlocked and the 4PiecePuzzle achievement
		// counted.
		Assert.Matches ("\"puzzlePieces\":0,.*\"beach\".*\"4PiecePuzzle\":1", PlayerPrefs.GetString ("game00"));
		Play.Click ("ButtonOK", 10);
		Assert.Matches ("ObjectListText0: text \"(SHELL|CRAB|BUCKET|STARFISH|UMBRELLA|BALL)\"", Play.Screen ());
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void FinalJigsawShowsTitleThroughPuzzleCameraAndEndsGame ()
	{
		Play.ToTitle ();
		Play.Save.Unlock ("beach");
		Play.Save.Unlock ("toys");
		Play.Save.gameData.puzzlePieces = 25;
		Play.Click ("ButtonPlay", 4);
		Camera puzzleCamera = Play.Find ("Puzzle Camera").GetComponent<Camera> ();
		// The final jigsaw's pieces show the Puzzle Camera's render target rather than an image.
		Assert.Same (puzzleCamera.targetTexture, Play.Find ("PuzzleGamePiece(Clone)").GetComponent<Renderer> ().sharedMaterial.mainTexture);
		Solve (0);
		string screen = Play.Screen ();
		Assert.Contains ("TextCongratulations2: text \"YOU COMPLETED EVERY PATCHWORK\"", screen);
		Assert.Contains ("AchievementSprite: sprite achievement-final", screen);
		Assert.Contains ("Fireworks: particles", screen);
		Assert.Contains ("GroupTitle/Logo: sprite logo", screen);
		// A dot product near 1 in size means the two rotations match; the absolute value is taken
		// because q and -q are the same rotation.
		Assert.True (Math.Abs (Quaternion.Dot (Camera.main.transform.rotation, puzzleCamera.transform.rotation)) > 0.9999f);
		Play.Click ("ButtonOK", 5);
		screen = Play.Screen ();
		Assert.Contains ("UnityTextPlay: text \"RANDOM\"", screen);
		Assert.DoesNotContain ("PuzzleCountText", screen);
		// Replaying the 4-piece jigsaw after the end must not bring back the final object.
		Play.Click ("ButtonReplayPuzzle", 1.5f);
		Play.Click ("ButtonPuzzle4", 4);
		Solve (0);
		Play.Click ("ButtonOK", 3);
		Assert.DoesNotContain ("JigsawFinalObject", Play.Screen ());
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void ReplayPuzzleTimesAJigsawOfAnUnlockedPatchwork ()
	{
		Play.ToTitle ();
		Play.Save.Unlock ("beach");
		// Saving and then restarting makes the title screen read the unlocked beach from storage.
		Play.Save.SaveData ();
		Play.Restart ();
		Play.Click ("ButtonReplayPuzzle", 1.5f);
		Play.Click ("ButtonBack", 3);
		Assert.Contains ("PuzzleCountText: text \"0/9\"", Play.Screen ());
		Play.Click ("ButtonReplayPuzzle", 1.5f);
		Play.Click ("ButtonPuzzle9", 4);
		string screen = Play.Screen ();
		Assert.Equal (9, Regex.Matches (screen, "PuzzleGamePiece\\(Clone\\): mesh puzzle").Count);
		Assert.Contains ("TextTimer: text \"0:00\"", screen);
		Solve (2);
		// A scripted solve must take between 0:01 and 0:19 on the timer.
		Assert.Matches ("TextCongratulations2: text \"YOUR TIME: 0:(0[1-9]|1\\d)\"", Play.Screen ());
		Assert.Matches ("\"puzzlePieces\":0,\"jigsawsReplayed\":1,.*\"ReplayJigsaw\":1", PlayerPrefs.GetString ("game00"));
		Play.Click ("ButtonOK", 3);
		Assert.Contains ("ButtonReplayPuzzle/Label: text \"REPLAY PUZZLE\"", Play.Screen ());
		Assert.Empty (Engine.errors);
	}

	[Fact]
	public void PieceIsSolvedInEachWholePictureTurnAndDropsSnapToNearCells ()
	{
		Engine.Reset ();
		GameObject go = new GameObject ("piece", typeof (MeshFilter), typeof (MeshRenderer));
		PuzzleGamePieceScript piece = go.AddComponent<PuzzleGamePieceScript> ();
		piece.Init (3, 0.8f, 1, 0, new Material (Shader.Find ("Unlit/Texture")));
		// The same piece, home (1, 0), in each picture turn: (1, 0) rot 0, (0, 1) rot 1, (1, 2)
		// rot 2 and (2, 1) rot 3, as given by Solve's quarter-turn map with dim 3.
		PosRot[] turns = { new PosRot { x = 1, y = 0 }, new PosRot { x = 0, y = 1, rot = 1 }, new PosRot { x = 1, y = 2, rot = 2 }, new PosRot { x = 2, y = 1, rot = 3 } };
		for (int r = 0; r < 4; r++) {
			piece.currentPosRot = turns[r];
			piece.UpdateInitialRotation ();
			// isInCorrectPosition gives the picture turn the piece is solved in, and -1 once its
			// rotation no longer matches that cell.
			Assert.Equal (r, piece.isInCorrectPosition);
			piece.currentPosRot.rot = (r + 1) % 4;
			piece.UpdateInitialRotation ();
			Assert.Equal (-1, piece.isInCorrectPosition);
		}
		// Each drop starts again from home (1, 0), waits 1 s, grabs the piece, calls Drag 20 times
		// with the same vector and returns the cell DragEnd reports.
		Func<float, float, PosRot> drop = (dx, dy) => {
			piece.currentPosRot = turns[0];
			piece.SpringBack ();
			Engine.Wait (1);
			Assert.True (piece.StartDrag (1, 0));
			for (int i = 0; i < 20; i++) piece.Drag (new Vector3 (dx, dy, 0));
			return piece.DragEnd ();
		};
		Assert.Equal (new PosRot { x = 2, y = 1 }, drop (0.4f, 0.4f));
		Assert.Equal (new PosRot { x = 0, y = 0 }, drop (-0.7f, 0.1f));
		Assert.Equal (new PosRot { x = 2, y = 0 }, drop (0.95f, 0));
		// A drag of 1.3 across ends back at the start cell (1, 0) rather than in a new cell.
		Assert.Equal (new PosRot { x = 1, y = 0 }, drop (1.3f, 0));
		Assert.False (piece.StartDrag (0, 0));
	}
}
