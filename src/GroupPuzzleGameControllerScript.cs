/*
 * Runs one jigsaw round: Show builds a square grid of piece objects textured either from a PNG
 * asset or, for "final", from a live camera render, shuffles them until unsolved, then animates
 * them in. Update turns mouse or touch input into drag, swap and rotate actions on the pieces.
 * After each move IsSolved checks whether all pieces agree on one correct orientation, and a match
 * starts Solved. Solved rotates the board, shows messages, records achievements and save data, and
 * enables OK. Input is accepted only while buttonCaptureCount is 0, which Show sets at the end and
 * Awake, Hide and Solved set back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GroupPuzzleGameControllerScript : MonoBehaviour 
{
	public Transform groupGlobal;
	public Transform groupTitle;
    public Camera guiCamera;
    public Transform puzzleGamePiecePrefab;
    public Transform puzzleCountSprite;

    public Transform groupPuzzlePieces;
    public AudioSource musicSource;

    public Camera puzzleCamera;
    private RenderTexture puzzleCameraTexture;
    public Material jigsawMaterial;
    public GameObject jigsawFinalObject;
    public GameObject highlightPiece;
    public GameObject buttonBack;
    public GameObject buttonRotate;
    public GameObject buttonOK;
    public GameObject buttonSkipPuzzle;
	public GameObject fireworksParticleObject;

    public TextMesh textCongratulations1;
    public TextMesh textCongratulations1Shadow;
    public TextMesh textCongratulations2;
    public TextMesh textCongratulations2Shadow;
    private float puzzleTimer = 0;
    private int puzzleTimerInt = 0;
    public TextMesh textTimer;
    public TextMesh textTimerShadow;

    /// <summary>
    /// One script per piece, filled row by row in Show; every drag, swap and solved check walks
    /// this array.
    /// </summary>
    private PuzzleGamePieceScript[] puzzlePieceGameScripts;
    private PuzzleGamePieceScript currentPuzzlePiece;
    /// <summary>
    /// Half-width of the board in world units; the grid spans -screenSize to +screenSize on both
    /// axes, and Update's cell maths depends on it.
    /// </summary>
    public float screenSize = 0.8f;
    private SaveDataScript saveDataScript;

    /// <summary>
    /// Plane facing the Z axis through this controller, used to turn screen rays into board
    /// positions.
    /// </summary>
    private Plane dragPlane;

    private string puzzlePatchworkName;
    private int puzzlePieces;
    private bool boolReplay;
    /// <summary>
    /// Side length of the square grid, the truncated square root of puzzlePieces, so 9 pieces give
    /// a 3x3 grid.
    /// </summary>
    private int dim;
    private Vector3 dragOrigin;
    /// <summary>
    /// 0 means Update handles input; any other value ignores it while pieces animate in, the solved
    /// sequence runs or the screen hides.
    /// </summary>
    private int buttonCaptureCount = 1;
    /// <summary>
    /// Last result of IsSolved: -1 while unsolved, otherwise the shared value the pieces report,
    /// which Solved turns into a rotation in quarter turns.
    /// </summary>
    private int isSolved;
    private bool showingRotate=false;
    /// <summary>
    /// Becomes true on the first touch and stays true, after which Update no longer reads the mouse
    /// position.
    /// </summary>
    private bool touched = false;

    void Awake()
    {
        saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
        Vector3 planeNormal = new Vector3(0.0f, 0.0f, 1.0f);
        Vector3 pointOnPlane = transform.position;
        // Unity's Plane takes a normal and a point, so the plane passes through the controller's
        // own position.
        dragPlane = new Plane(planeNormal, pointOnPlane);
        currentPuzzlePiece = null;
        // Starts blocked so no input is read before Show has laid out the pieces.
        buttonCaptureCount = 1;
	}

	/// <summary>
	/// Coroutine: the caller must run it with StartCoroutine, and input stays disabled until it
	/// reaches its end.
	/// </summary>
	public IEnumerator Show(string inPatchworkName, int inPuzzlePieces, bool replay)
    {
        puzzlePieces = inPuzzlePieces;
		puzzlePatchworkName = inPatchworkName;
        boolReplay = replay;
        dim = (int)Mathf.Sqrt(puzzlePieces);
        puzzlePieceGameScripts = new PuzzleGamePieceScript[puzzlePieces];

        // The "final" puzzle takes its image from puzzleCamera rendering into a square
        // RenderTexture, at 512 or 1024 depending on GlobalScripts.StandardDefinition.
        if (puzzlePatchworkName == "final") 
		{
			this.puzzleCamera.gameObject.SetActive (true);
			if (GlobalScripts.StandardDefinition ()) 
			{
				puzzleCameraTexture = new RenderTexture (512, 512, 0);
			} else 
			{
				puzzleCameraTexture = new RenderTexture (1024, 1024, 0);
			}
			// Naming the texture "puzzle" lets Hide find and destroy it later.
			puzzleCameraTexture.name = "puzzle";
			puzzleCamera.targetTexture = puzzleCameraTexture;
			puzzleCamera.rect = new Rect (0f, 0f, 1f, 1f);
			jigsawMaterial.mainTexture = puzzleCameraTexture;
		} else
        {
            // The 4x4 size is a placeholder; LoadImage resizes the texture to match the PNG bytes.
            Texture2D jigsawTexture2D = new Texture2D(4, 4, TextureFormat.RGB24, false);
            // The PNG is stored as a TextAsset, so its raw bytes are read and the asset is
            // unloaded right after decoding.
            TextAsset imageFileTextAsset = (TextAsset)Resources.Load("JigsawPNG/jigsaw-" + puzzlePatchworkName + ".png", typeof(TextAsset));
            jigsawTexture2D.LoadImage(imageFileTextAsset.bytes);
			jigsawTexture2D.name = "puzzle";
			Resources.UnloadAsset (imageFileTextAsset);
			imageFileTextAsset = null;
            jigsawMaterial.mainTexture = jigsawTexture2D;
        }

        groupPuzzlePieces.localRotation = Quaternion.identity;
        groupPuzzlePieces.gameObject.SetActive(true);

        // pp is the flat index, so the piece at row i, column j lands at i*dim+j in the array.
        int pp = 0;
        for (int i = 0; i < dim; i++)
        {
            for (int j = 0; j < dim; j++)
            {
                Transform puzzlePiece = Instantiate(puzzleGamePiecePrefab);
                puzzlePiece.parent = groupPuzzlePieces;
                puzzlePieceGameScripts[pp] = puzzlePiece.gameObject.GetComponent<PuzzleGamePieceScript>();
                puzzlePieceGameScripts[pp].guiCamera = guiCamera;
                puzzlePieceGameScripts[pp].highlightPiece = highlightPiece;
                puzzlePieceGameScripts[pp].Init(dim, screenSize, i, j, jigsawMaterial);
                // Each piece starts at the counter sprite with zero scale, hidden until its
                // SpringBack in the loop below.
                puzzlePiece.transform.position = puzzleCountSprite.position;
                puzzlePiece.transform.localScale = Vector3.zero;
                pp++;
            }
        }
        isSolved = 0;

        // The shuffle repeats until IsSolved returns -1, so the player never starts on an already
        // solved board.
        while ( isSolved != -1 )
        {
            // Makes twice as many random swaps of board positions as there are pieces, for example
            // 18 swaps for 9 pieces. r1 and r2 may be equal, which leaves the board unchanged.
            for (int i=0;i<puzzlePieces*2;i++)
            {
                int r1 = Random.Range(0, puzzlePieces);
                int r2 = Random.Range(0, puzzlePieces);
                PosRot tempPosRot = puzzlePieceGameScripts[r1].currentPosRot;
                puzzlePieceGameScripts[r1].currentPosRot = puzzlePieceGameScripts[r2].currentPosRot;
                puzzlePieceGameScripts[r2].currentPosRot = tempPosRot;

            }
            for (int i =0;i<puzzlePieces;i++)
            {
                // Each piece gets a random quarter-turn rotation, 0 to 3, applied as its starting
                // orientation.
                puzzlePieceGameScripts[i].currentPosRot.rot = Random.Range(0, 4);
                puzzlePieceGameScripts[i].UpdateInitialRotation();
            }

            isSolved = IsSolved();
        }

        // Waits one frame after setup before the pieces start animating in.
        yield return null;

        // Pieces fly in from the top row down and left to right within each row. The per-piece
        // wait of 2.5/puzzlePieces keeps the total near 2.5 seconds, for example about 0.16 s each
        // for 16 pieces.
        for (int i = dim-1; i >= 0; i--)
        {
            for (int j = 0; j < dim; j++)
            {
                foreach(PuzzleGamePieceScript puzzlePiece in puzzlePieceGameScripts)
                {
                    if (puzzlePiece.currentPosRot.x == j && puzzlePiece.currentPosRot.y == i)
                    {
                        puzzlePiece.SpringBack();
                        yield return new WaitForSeconds(2.5f/puzzlePieces);
                        break;
                    }
                }
            }
        }

        highlightPiece.GetComponent<PuzzleGameHighlightScript>().Init(dim,screenSize);
        yield return null;
        // Input is enabled only after every piece has sprung into place and the highlight is set
        // up.
        buttonCaptureCount = 0;
        buttonBack.SetActive(true);
        showingRotate = false;
        if (boolReplay)
        {
            puzzleTimer = 0;
            textTimer.gameObject.SetActive(true);
            textTimerShadow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Pieces are hidden one per frame and destroyed 5 seconds later, giving their Hide coroutines
    /// time to finish.
    /// </summary>
    public IEnumerator Hide()
    {
        buttonCaptureCount = 1;
        buttonBack.SendMessage("Hide");
        if (showingRotate)
        {
            buttonRotate.SendMessage("Hide");
        }
        if (boolReplay)
        {
            textTimer.gameObject.SetActive(false);
            textTimerShadow.gameObject.SetActive(false);
        }
        // The highlight is moved back under this controller before the pieces are destroyed, then
        // switched off.
        highlightPiece.transform.parent = transform;
        highlightPiece.active = false;
		foreach(PuzzleGamePieceScript puzzlePiece in puzzlePieceGameScripts)
		{
			StartCoroutine(puzzlePiece.Hide());
			Destroy (puzzlePiece.gameObject, 5);
			yield return null;
		}
		
		yield return new WaitForSeconds (1);
		// Textures named "puzzle" are destroyed here: the jigsaw's Texture2D or the final's RenderTexture.
		Texture[] textureList = FindObjectsOfType (typeof(Texture)) as Texture[];
		foreach(Texture texture in textureList)
		{
			if (texture.name == "puzzle")
			{
                Debug.Log("Destroying Texture2D for Jigsaw");
				Destroy (texture, 1);
			}
		}

		// The camera and material let go of the texture so the scheduled Destroy leaves nothing
		// referring to it.
		puzzleCamera.targetTexture = null;
		jigsawMaterial.mainTexture = null;
		this.puzzleCamera.gameObject.SetActive (false);
    }

	/// <summary>
	/// For a normal jigsaw the completed-image object fades from full color to zero over about one
	/// second, and then its texture is released. The "final" puzzle has no such object, so it just
	/// waits one frame.
	/// </summary>
	public IEnumerator HideSolved()
	{
		buttonOK.SendMessage("Hide");
		textCongratulations1.gameObject.SetActive (false);
		textCongratulations1Shadow.gameObject.SetActive (false);
		textCongratulations2.gameObject.SetActive (false);
		textCongratulations2Shadow.gameObject.SetActive (false);

		if (puzzlePatchworkName != "final")
		{
			Material mat = jigsawFinalObject.GetComponent<MeshRenderer>().material;

			float timer = 1.0f;
			while (timer > 0)
			{
				timer -= Time.deltaTime;

				if (timer < 0) 
				{
					timer = 0;
				}
				mat.color = new Vector4(timer, timer, timer, timer);

				yield return null;
			}

			jigsawFinalObject.GetComponent<TitleObjectScript>().DestroyTexture();
			jigsawFinalObject.active = false;
		} else
		{
			yield return null;
		}
	}

	/// <summary>
	/// Runs after IsSolved finds a match, or directly from PressedSkipPuzzle. It blocks input first
	/// so no further moves change the board during the animation.
	/// </summary>
	public IEnumerator Solved()
    {
        buttonCaptureCount = 1;

        musicSource.GetComponent<MusicScript>().PlaySuccessPuzzleMusic();
		if (puzzlePatchworkName == "final" && !boolReplay) 
		{
			fireworksParticleObject.active = true;
		}

		buttonBack.SendMessage("Hide");
        if (buttonRotate.active)
        {
            buttonRotate.SendMessage("Hide");
        }
        highlightPiece.transform.parent = transform;
        highlightPiece.active = false;


        Material mat = null;
        if (puzzlePatchworkName != "final")
        {
            jigsawFinalObject.GetComponent<TitleObjectScript>().objectName = puzzlePatchworkName;
            jigsawFinalObject.active = true;
            // The completed image is turned (4 - isSolved) quarter turns, so when isSolved is 1 it
            // sits at 270 degrees while the pieces below turn 90 degrees.
            jigsawFinalObject.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, (4 - isSolved) * 90));
            mat = jigsawFinalObject.GetComponent<MeshRenderer>().material;
        }
        else
        {
			// For the final puzzle the camera and title logo animate on their own coroutines
			// alongside the board rotation.
			StartCoroutine(puzzleCamera.gameObject.GetComponent<RotatePuzzleCameraScript>().MatchBackgroundRotation() );
            StartCoroutine(groupTitle.gameObject.GetComponent<GroupTitleControllerScript>().ShowLogo());
		}
			
		Quaternion newRotation = Quaternion.Euler (new Vector3 (0, 0, isSolved * 90));

        float timer = 0.0f;
        // The step of 0.27 per second makes this loop take about 3.7 seconds. The rotation uses
        // the eased value, while the image fade uses the linear timer.
        while (timer < 1.0)
        {
            timer += Time.deltaTime * 0.27f;
            if (timer > 1.0f)
            {
                timer = 1.0f;
            }
			float smoothTimer = GlobalScripts.EaseInOut(timer);

            if (puzzlePatchworkName != "final")
            {
                mat.color = new Vector4(timer, timer, timer, timer);
            }
            groupPuzzlePieces.localRotation = Quaternion.Lerp(Quaternion.identity, newRotation , smoothTimer);

            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

		// The pieces are destroyed at once after the flash; the completed image or the camera
		// render is what stays on screen.
		groupGlobal.SendMessage ("Flash");
        foreach (PuzzleGamePieceScript puzzlePiece in puzzlePieceGameScripts)
        {
            Destroy(puzzlePiece.gameObject);
        }

        if (boolReplay)
        {
            textCongratulations1.text = textCongratulations1Shadow.text = Language.Get("JIGSAWCOMPLETED");
            // puzzleTimerInt holds whole seconds, so 125 seconds shows as "2:05" in place of XXX.
            System.TimeSpan timeSpan = new System.TimeSpan(0, 0, puzzleTimerInt);
            textCongratulations2.text = textCongratulations2Shadow.text = Language.Get("JIGSAWREPLAYED").Replace("XXX",  string.Format("{0}:{1:00}", Mathf.Floor((float)timeSpan.TotalMinutes), timeSpan.Seconds));
            textTimer.gameObject.SetActive(false);
            textTimerShadow.gameObject.SetActive(false);
        }
		else if (puzzlePatchworkName == "final") 
		{
            textCongratulations1.text = textCongratulations1Shadow.text = Language.Get("GAMECOMPLETED");
            textCongratulations2.text = textCongratulations2Shadow.text = Language.Get("GAMECOMPLETED2");
        }
        else
        {
            textCongratulations1.text = textCongratulations1Shadow.text = Language.Get("JIGSAWCOMPLETED");
            textCongratulations2.text = textCongratulations2Shadow.text = Language.Get("JIGSAWCOMPLETED2").Replace("XXX", Language.Get("THE_"+puzzlePatchworkName.ToUpper()));
        }

        textCongratulations1.gameObject.SetActive(true);
        textCongratulations1Shadow.gameObject.SetActive(true);
        textCongratulations2.gameObject.SetActive(true);
        textCongratulations2Shadow.gameObject.SetActive(true);

		// The piece-count checks come first, so FinalPuzzle is recorded only when the final
		// puzzle's count is not 4, 9 or 16.
		if (puzzlePieces == 4) 
		{
			saveDataScript.AchievementProgress ("4PiecePuzzle", 1,true);
		}else if (puzzlePieces == 9)
		{
			saveDataScript.AchievementProgress ("9PiecePuzzle", 1,true);
		}else if (puzzlePieces == 16)
		{
			saveDataScript.AchievementProgress ("16PiecePuzzle", 1,true);
		}else if (puzzlePatchworkName == "final")
		{
			saveDataScript.AchievementProgress ("FinalPuzzle", 1,true);
		}


        // A first solve spends the collected pieces, unlocks the patchwork and remembers it for
        // PressedOK. A replay only counts toward the replay achievement.
        if (!boolReplay)
        {
            saveDataScript.lastUnlockedPatchworkName = puzzlePatchworkName;
            saveDataScript.gameData.puzzlePieces -= puzzlePieces;
            saveDataScript.Unlock(puzzlePatchworkName);
            saveDataScript.SaveData();
        } else
        {
            saveDataScript.gameData.jigsawsReplayed++;
            saveDataScript.AchievementSet("ReplayJigsaw",saveDataScript.gameData.jigsawsReplayed,true);
            saveDataScript.SaveData();
        }
		Resources.UnloadUnusedAssets ();

		buttonOK.SetActive (true);
		
	}

	/// <summary>
	/// Reached by message from the back button, passing this object's name so the global controller
	/// knows which screen to leave.
	/// </summary>
	private void PressedBack()
	{
		groupGlobal.SendMessage("JumpToTitle",transform.name);
	}

	private void PressedOK()
	{
		// After a replay or after unlocking "final", the player goes to the title screen;
		// otherwise play goes back to the game.
		if (boolReplay || saveDataScript.lastUnlockedPatchworkName =="final")
		{
			groupGlobal.SendMessage("JumpToTitle","GroupPuzzleGameSolved");
		}
		else
		{
			groupGlobal.SendMessage("JumpToGame", transform.name);
		}
	}

    /// <summary>
    /// Starts the solved sequence without checking the board.
    /// </summary>
    private void PressedSkipPuzzle()
    {
        StartCoroutine(Solved());
    }

	void Update()
    {
        if (buttonCaptureCount == 0)
        {
            // Vector3.zero serves as "no pointer this frame", so the checks below skip drag and
            // pick actions on it.
            Vector3 mousePosition = Vector3.zero;

            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                float enter = 0.0f;
                
                // The first touch is used when present. Because touched is sticky, later frames
                // without a touch still skip the mouse branch.
                if (Input.touchCount > 0)
				{
                    touched = true;
					Ray ray = guiCamera.ScreenPointToRay(Input.GetTouch(0).position);
					dragPlane.Raycast(ray, out enter);
					mousePosition = ray.GetPoint(enter);
                }
                if (!touched)
                {
                    Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
                    dragPlane.Raycast(ray, out enter);
                    mousePosition = ray.GetPoint(enter);
                }
            }

            if (Input.GetMouseButtonDown(0) && mousePosition != Vector3.zero)
            {
                // Maps the plane point to a grid cell. With screenSize 0.8 and dim 3, x = 0 gives
                // floor(0.8*3/1.6) = 1, the middle column, and x = -0.8 gives column 0.
                int posX = Mathf.FloorToInt((mousePosition.x + screenSize) * dim / (screenSize * 2.0f));
                int posY = Mathf.FloorToInt((mousePosition.y + screenSize) * dim / (screenSize * 2.0f));

                if (posX >= 0 && posX < dim && posY >= 0 && posY < dim)
                {
                    foreach (PuzzleGamePieceScript puzzlePiece in puzzlePieceGameScripts)
                    {
                        // StartDrag reports whether this piece occupies the cell; the first piece
                        // that does becomes the dragged one.
                        if (puzzlePiece.StartDrag(posX, posY))
                        {
                            // The drag offset is measured from where the press began, not from the
                            // piece's centre.
                            dragOrigin = mousePosition;
                            currentPuzzlePiece = puzzlePiece;
                            currentPuzzlePiece.Highlight(true);
                            if (!showingRotate)
                            {
                                buttonRotate.SetActive(true);
                            }
                            showingRotate = true;
                            break;
                        }
                    }
                }
            }

            if (Input.GetMouseButton(0) && currentPuzzlePiece != null && mousePosition != Vector3.zero)
            {
                currentPuzzlePiece.Drag(mousePosition - dragOrigin);
            }

            // On release the piece either returns home, when dropped on its own cell, or trades
            // cells with the piece found at the drop cell. Only x and y are exchanged, so each
            // piece keeps its own rotation.
            if (Input.GetMouseButtonUp(0) && currentPuzzlePiece != null)
            {
                PosRot oldPosRot = currentPuzzlePiece.currentPosRot;
                PosRot placedPosRot = currentPuzzlePiece.DragEnd();
                if (PosRot.SameLocation(oldPosRot, placedPosRot))
                {
                    currentPuzzlePiece.SpringBack();
                }
                else
                {
                    foreach (PuzzleGamePieceScript otherPuzzlePiece in puzzlePieceGameScripts)
                    {
                        if (PosRot.SameLocation(otherPuzzlePiece.currentPosRot, placedPosRot))
                        {
                            otherPuzzlePiece.currentPosRot.x = oldPosRot.x;
                            otherPuzzlePiece.currentPosRot.y = oldPosRot.y;
                            currentPuzzlePiece.currentPosRot.x = placedPosRot.x;
                            currentPuzzlePiece.currentPosRot.y = placedPosRot.y;
                            otherPuzzlePiece.SpringBack();
                            currentPuzzlePiece.SpringBack();
                            break;
                        }
                    }
                }
                // Every completed drop rechecks the board, so a winning swap starts Solved at
                // once.
                isSolved = IsSolved();
                if (isSolved != -1)
                {
                    StartCoroutine(Solved());
                }

            }

            // A right click picks the piece under the pointer only while the left button is up,
            // then rotates the current piece. That may be the one picked earlier by a left press.
            if (Input.GetMouseButtonDown(1))
            {
                if (!Input.GetMouseButton(0) && mousePosition != Vector3.zero)
                {
                    int posX = Mathf.FloorToInt((mousePosition.x + screenSize) * dim / (screenSize * 2.0f));
                    int posY = Mathf.FloorToInt((mousePosition.y + screenSize) * dim / (screenSize * 2.0f));

                    if (posX >= 0 && posX < dim && posY >= 0 && posY < dim)
                    {
                        foreach (PuzzleGamePieceScript puzzlePiece in puzzlePieceGameScripts)
                        {

                            if (puzzlePiece.IsHover(posX, posY))
                            {
                                currentPuzzlePiece = puzzlePiece;
                                currentPuzzlePiece.Highlight(true);

                                break;
                            }
                        }
                    }
                }

                PressedRotate();
            }

            if (boolReplay)
            {
                puzzleTimer += Time.deltaTime;
                // This condition holds on almost every frame, because the timer almost always has
                // a fractional part, so the label refreshes continuously. puzzleTimerInt keeps the
                // whole seconds that Solved later displays.
                if ((int)puzzleTimer != puzzleTimer)
                {
                    puzzleTimerInt = (int)puzzleTimer;
                    System.TimeSpan timeSpan = new System.TimeSpan(0, 0, puzzleTimerInt);
                    textTimer.text = textTimerShadow.text = string.Format("{0}:{1:00}", Mathf.Floor((float)timeSpan.TotalMinutes), timeSpan.Seconds);
                }
            }
                
        }
    }

    /// <summary>
    /// While the left button is held, the solved check is left to the release handling in Update.
    /// Otherwise a rotation that completes the board ends the piece's drag, settles it and starts
    /// Solved.
    /// </summary>
    void PressedRotate()
    {
        if (currentPuzzlePiece == null) 
        {
            return;
        }
        currentPuzzlePiece.Rotate();

        if (!Input.GetMouseButton(0))
        {
            isSolved = IsSolved();
            if (isSolved != -1)
            {
                currentPuzzlePiece.DragEnd();
                currentPuzzlePiece.SpringBack();
                StartCoroutine(Solved());
            }
        }

    }

    /// <summary>
    /// Returns the isInCorrectPosition value shared by every piece, or -1 as soon as any piece
    /// reports -1 or two pieces disagree. For example, values 2, 2, 2 give 2, while 2, 2, 0 give
    /// -1. An empty array also gives -1.
    /// </summary>
    int IsSolved()
    {
        int nSolved = -1;
        foreach (PuzzleGamePieceScript puzzlePiece in puzzlePieceGameScripts)
        {
            if (puzzlePiece.isInCorrectPosition == -1)
            {
                return -1;
            }
            if (nSolved == -1)
            {
                nSolved = puzzlePiece.isInCorrectPosition;
            }
            else if (nSolved != puzzlePiece.isInCorrectPosition)
            {
                return -1;
            }
        }
        return nSolved;
    }

}
