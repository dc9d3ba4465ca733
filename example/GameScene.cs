// Builds GameScene in code as Unity would load it: every object the scripts name, wired; the engine then wakes
// them in the order they were created, so what another's Awake or Start needs is created first.
using System.Linq;
using UnityEngine;

static class GameScene
{
	/// <summary>
	/// Default width and height of a button's box collider, in the GUI camera's units; most buttons
	/// below use them.
	/// </summary>
	const float W = 0.45f, H = 0.16f;
	/// <summary>
	/// gui, guiCamera and fontManager are set partway through Build and read by the helpers: gui by
	/// Group, guiCamera by Anchor, fontManager by Text. Each is assigned before its helper is first
	/// called (GUI camera before the first Group and Anchor, FontManager before the first Text), so
	/// moving those calls earlier would leave them null.
	/// </summary>
	static Transform gui;
	static Camera guiCamera;
	static FontManager fontManager;

	public static void Build ()
	{
		// Cameras
		GameObject main = Obj ("Main Camera", null, 0, 0, true, -10);
		// The tag lets Camera.main find this camera; Program's CameraOf falls back to it for
		// objects with no camera above them.
		main.tag = "MainCamera";
		// This background colour is the same as the first expansion set's colorTitleBackground
		// further down.
		Cam (main, 3.2f).backgroundColor = new Color (0.55f, 0.8f, 0.95f);
		// One TouchTracker is shared: both the drag script and the title rotation script get the
		// same reference.
		TouchTracker touch = main.AddComponent<TouchTracker> ();
		main.AddComponent<ClickInputScript> ();
		CameraDragScript drag = main.AddComponent<CameraDragScript> ();
		drag.touchTracker = touch;
		main.AddComponent<RotateTitleScript> ().touchTracker = touch;
		main.AddComponent<SetTargetFramerateScript> ();
		// GUI camera at z -100 with orthographic size 1, so it sees two units of height; the GUI
		// groups below sit between y -1 and 1.
		GameObject guiObject = Obj ("GUI Camera", null, 0, 0, true, -100);
		guiCamera = Cam (guiObject, 1);
		gui = guiObject.transform;
		// The puzzle camera has size 22, and its rotate script is given the main camera's
		// transform.
		GameObject puzzleCameraObject = Obj ("Puzzle Camera", null, 0, 0, true, -10);
		Camera puzzleCamera = Cam (puzzleCameraObject, 22);
		puzzleCameraObject.AddComponent<RotatePuzzleCameraScript> ().mainCamera = main.transform;

		// Global
		GameObject cloud = Obj ("CloudPlayerPrefs", null);
		// CloudPlayerPrefs is its own root, under this name, because Program's cloudchanged
		// command looks it up with GameObject.Find ("CloudPlayerPrefs").
		cloud.AddComponent<CloudPlayerPrefs> ();
		GameObject global = Obj ("GroupGlobal", null);
		Transform g = global.transform;
		FlowControllerScript flow = global.AddComponent<FlowControllerScript> ();
		SaveDataScript save = global.AddComponent<SaveDataScript> ();
		fontManager = global.AddComponent<FontManager> ();
		// The order Latin, Arabic, CJK, Cyrillic matters: later lines pick fonts by index 0 to 3
		// from this array.
		fontManager.fontList = "Latin Arabic CJK Cyrillic".Split (' ').Select (n => new Font (n)).ToArray ();
		// There is one unlock order per expansion, and each Info carries a name, a piece count and
		// an RGB colour; in the first order the counts run 0, 0, 4, 9, 25.
		flow.patchworkUnlockOrderPerExpansion = new[] {
			Order (Info ("garden", 0, 0.4f, 0.6f, 0.3f), Info ("kitchen", 0, 0.9f, 0.8f, 0.6f), Info ("beach", 4, 0.95f, 0.85f, 0.55f), Info ("toys", 9, 0.8f, 0.3f, 0.3f), Info ("final", 25, 0.3f, 0.3f, 0.5f)),
			Order (Info ("circus", 0, 0.9f, 0.3f, 0.4f), Info ("farm", 0, 0.6f, 0.75f, 0.35f), Info ("space", 4, 0.1f, 0.1f, 0.25f), Info ("ocean", 9, 0.2f, 0.45f, 0.8f))
		};
		// Each string is split on spaces into name, language key, sprite suffix and total. For
		// example, "ObjectsFound OBJECTS objects 100" gives spriteName "achievement-objects" and
		// total 100. A fourth word that is not a number makes int.Parse throw, and fewer than four
		// words throws IndexOutOfRangeException.
		save.achievements = new[] { "ObjectsFound OBJECTS objects 100", "TimePlayed TIMEPLAYED time 3600", "NoHintsExcellent NOHINTS nohints 10", "SpeedStage SPEED speed 20", "4PiecePuzzle PUZZLE4 puzzle4 1", "9PiecePuzzle PUZZLE9 puzzle9 1", "16PiecePuzzle PUZZLE16 puzzle16 1", "FinalPuzzle FINAL final 1", "ReplayJigsaw REPLAY replay 5" }
			.Select (a => a.Split (' ')).Select (a => new SaveDataScript.AchievementInfo { name = a[0], languageKey = a[1], spriteName = "achievement-" + a[2], total = int.Parse (a[3]) }).ToArray ();
		save.playerProgress = new SaveDataScript.PlayerProgress ();

		GameObject music = Obj ("Music", null);
		// This AudioSource is handed on to the flow controller, the options controller and the
		// jigsaw controller, so all three drive the same music source.
		AudioSource musicSource = music.AddComponent<AudioSource> ();
		MusicScript musicScript = music.AddComponent<MusicScript> ();
		musicScript.groupGlobal = g;
		musicScript.themeMusic = Clip ("theme");
		musicScript.gameplayMusic = Clip ("gameplay");
		musicScript.puzzleMusic = Clip ("puzzle");
		musicScript.jigsawMusic = Clip ("jigsaw");
		musicScript.successMusic = Clip ("success");
		musicScript.successPuzzleMusic = Clip ("success-puzzle");
		GameObject oneShotObject = Obj ("AudioOneShot", null);
		oneShotObject.AddComponent<AudioSource> ();
		AudioOneShot oneShot = oneShotObject.AddComponent<AudioOneShot> ();
		oneShot.groupGlobal = g;
		oneShot.buttonDown = Clip ("button-down");
		oneShot.buttonPressed = Clip ("button-pressed");
		oneShot.achievementPop = Clip ("achievement-pop");
		oneShot.popupMessage = Clip ("popup-message");
		GameObject purchase = Obj ("PurchaseController", null);
		purchase.AddComponent<PurchaseController> ();
		GameObject flash = Obj ("FlashScreen", null);
		flow.flashScreenObject = flash.AddComponent<FlashScreenScript> ();
		flow.musicSource = musicSource;
		// The loading text is made inactive under the GUI camera; its z is then reset to 10,
		// because Text places every text at z -0.01.
		TextMesh loading = Text ("LoadingText", gui, 0, 0, "LOADING", false);
		loading.transform.localPosition = new Vector3 (0, 0, 10);
		flow.loadingText = loading.gameObject;

		// Every group except GroupGame is a child of the GUI camera at z 10. The popup sits at z
		// 9, nearer the GUI camera than the rest. GroupGame is a world root and stays inactive
		// until the final activation loop.
		GameObject title = Group ("GroupTitle"), game = Obj ("GroupGame", null), success = Group ("GroupSuccess"), options = Group ("GroupOptions"),
			language = Group ("GroupLanguage"), credits = Group ("GroupCredits"), achievements = Group ("GroupAchievements"), pop = Group ("GroupAchievementPop"),
			count = Group ("GroupPuzzleCount"), puzzle = Group ("GroupPuzzleGame"), select = Group ("GroupPuzzleSelect"), buy = Group ("GroupBuyExpansion"), popup = Group ("GroupPopup", 9);
		flow.groupTitleObject = title;
		flow.groupGameObject = game;
		flow.groupSuccessObject = success;
		flow.groupOptionsObject = options;
		flow.groupLanguageObject = language;
		flow.groupCreditsObject = credits;
		flow.groupAchievementsObject = achievements;
		flow.groupPuzzleCountObject = count;
		flow.groupPuzzleGameObject = puzzle;
		flow.groupPuzzleSelectObject = select;
		flow.groupBuyExpansionObject = buy;
		flow.groupPopupObject = popup;
		// The save script gets the achievement pop group's transform, not a controller component.
		save.groupAchievementPopController = pop.transform;
		// Particles only sets x and y, so the local position is set again to give the fireworks z
		// 9, just in front of the groups at z 10.
		GameObject fireworks = Particles ("Fireworks", gui, 0, 0.3f);
		fireworks.transform.localPosition = new Vector3 (0, 0.3f, 9);
		fireworks.AddComponent<FireworksParticleScript> ();

		// Title
		SlideTitleBackgroundScript slide0 = TitleBackground ("TitleBackground0", "garden kitchen beach toys");
		// Each background gets four patchwork names. The first set's names match the first four
		// entries of the first unlock order, and the second set's match the second order.
		SlideTitleBackgroundScript slide1 = TitleBackground ("TitleBackground1", "circus farm space ocean");
		// The drag script only gets the first set's background mesh.
		drag.titleBackground = slide0.titleBackground;
		GroupTitleControllerScript tc = title.AddComponent<GroupTitleControllerScript> ();
		tc.groupGlobal = g;
		tc.cameraDragScript = drag;
		tc.fireworksParticleObject = fireworks;
		// The expansion sets are listed in the same order as the unlock orders, one set per
		// expansion.
		tc.listExpansionSet = new[] {
			new GroupTitleControllerScript.ExpansionSet { slideTitleBackgroundScript = slide0, colorTitleBackground = new Color (0.55f, 0.8f, 0.95f) },
			new GroupTitleControllerScript.ExpansionSet { slideTitleBackgroundScript = slide1, colorTitleBackground = new Color (0.75f, 0.6f, 0.9f) }
		};
		// The logo is inactive. The review button is parented to it, so that button moves and
		// hides together with the logo.
		tc.logoSprite = Sprite (Obj ("Logo", title.transform, 0, 0.55f, false), "logo");
		// The review button is the only title button passed active true, but it still stays hidden
		// while the logo is inactive.
		tc.buttonReview = Button ("ButtonReview", tc.logoSprite.transform, -1, 0.3f, 0.35f, 0.14f, "button-rate", title, "PressedRate", "RATE", true);
		// The key is null, so no label is added; the play button's two texts come from
		// ButtonPlayerScript's textPlay and textProgress instead.
		tc.buttonPlay = Button ("ButtonPlay", title.transform, 0, -0.15f, 0.7f, 0.3f, "button-play", title, "PressedPlay", null);
		ButtonPlayerScript player = tc.buttonPlay.AddComponent<ButtonPlayerScript> ();
		player.globalObject = g;
		// An empty key still adds a LocalizeUnityText; only a null key leaves the TextMesh without
		// one.
		player.textPlay = Text ("UnityTextPlay", tc.buttonPlay.transform, 0, 0.05f, "");
		player.textProgress = Text ("UnityTextProgress", tc.buttonPlay.transform, 0, -0.07f, "", true, 0.6f);
		// Four buttons in a row at x -0.75, -0.25, 0.25 and 0.75: a spacing of 0.5 with width W =
		// 0.45 leaves gaps of 0.05.
		tc.buttonOptions = Button ("ButtonOptions", title.transform, -0.75f, -0.6f, W, H, "button", title, "PressedOptions", "OPTIONS");
		tc.buttonAchievements = Button ("ButtonAchievements", title.transform, -0.25f, -0.6f, W, H, "button", title, "PressedAchievements", "ACHIEVEMENTS");
		tc.buttonReplayPuzzle = Button ("ButtonReplayPuzzle", title.transform, 0.25f, -0.6f, W, H, "button", title, "PressedReplayPuzzle", "REPLAY PUZZLE");
		tc.buttonLanguage = Button ("ButtonLanguage", title.transform, 0.75f, -0.6f, W, H, "button", title, "PressedLanguage", "LANGUAGE");
		tc.buttonQuit = Button ("ButtonQuit", title.transform, 1.1f, -0.85f, 0.35f, 0.14f, "button", title, "PressedQuit", "QUIT");
		// Two comma-separated names become a two-entry spriteNames array through Sprite.
		tc.buttonExpansion = Button ("ButtonExpansion", title.transform, -1.1f, -0.8f, 0.3f, 0.3f, "button-expansion-0,button-expansion-1", title, "PressedExpansion", null);
		// The attention badge sits at z -0.01, just in front of the expansion button it is
		// attached to.
		tc.spriteExpansionAttention = Sprite (Obj ("ExpansionAttention", tc.buttonExpansion.transform, 0.12f, 0.12f, true, -0.01f), "attention").gameObject;

		// Puzzle count
		GroupPuzzleCountControllerScript pc = count.AddComponent<GroupPuzzleCountControllerScript> ();
		pc.groupGlobal = g;
		// The count text is a child of the small piece sprite, so it shows and hides together with
		// it.
		pc.puzzleCountSprite = Sprite (Obj ("PuzzleCountSprite", count.transform, 1.1f, 0.8f, false), "puzzle-piece").gameObject;
		pc.puzzleCountText = Text ("PuzzleCountText", pc.puzzleCountSprite.transform, 0, 0, "", false);
		pc.puzzleCountBigSprite = Sprite (Obj ("PuzzleCountBigSprite", count.transform, 0, -0.55f, false), "puzzle-piece-big").gameObject;
		pc.puzzleCountBigSprite.AddComponent<RotatePuzzlePiece> ();

		// Game: the patchwork in the world, its buttons and list under the GUI camera
		GroupGameControllerScript gc = game.AddComponent<GroupGameControllerScript> ();
		// Both game controller scripts sit on the one GroupGame root.
		PatchworkInstantiateScript pi = game.AddComponent<PatchworkInstantiateScript> ();
		pi.groupGlobal = g;
		// Sixteen inactive, clear mesh objects are made; each gets its index 0 to 15 as the id of
		// its PatchworkMeshX4Script.
		pi.patchworkMeshX4Objects = new GameObject[16];
		for (int id = 0; id < 16; id++) {
			pi.patchworkMeshX4Objects[id] = Mesh ("PatchworkMeshX4-" + id, game.transform, 0, 0, Color.clear, false);
			pi.patchworkMeshX4Objects[id].AddComponent<PatchworkMeshX4Script> ().id = id;
		}
		// Hint and mistake meshes sit at z -0.5, nearer the main camera (at z -10) than the
		// patchwork meshes at z 0.
		gc.hintObject = Mesh ("Hint", game.transform, 0, 0, Color.white, false, -0.5f);
		gc.hintObject.AddComponent<HintScript> ();
		gc.mistakeObject = Mesh ("Mistake", game.transform, 0, 0, Color.red, false, -0.5f);
		gc.mistakeObject.AddComponent<AudioSource> ().clip = Clip ("mistake");
		gc.mistakeObject.AddComponent<MistakeScript> ().groupGlobal = g;
		gc.foundObjectParticle = Particles ("FoundObjectParticle", game.transform, 0, 0);
		// This particle system plays on awake by default, but with loop off it plays through once.
		gc.foundObjectParticle.GetComponent<ParticleSystem> ().loop = false;
		GameObject speech = Obj ("Speech", game.transform);
		speech.AddComponent<AudioSource> ();
		pi.speechScript = speech.AddComponent<SpeechScript> ();
		pi.speechScript.groupGlobal = g;
		GameObject found = Obj ("FoundObjectAudio", game.transform);
		found.AddComponent<AudioSource> ();
		FoundObjectAudioScript foundAudio = pi.foundObjectAudioScript = found.AddComponent<FoundObjectAudioScript> ();
		foundAudio.groupGlobal = g;
		foundAudio.found = new[] { Clip ("found") };
		foundAudio.foundFinal = Clip ("found-final");
		// The game's buttons live under the GUI camera in GroupGameGUI, not under GroupGame, so
		// the GUI camera shows them while the patchwork stays in the world.
		Transform gameGui = Obj ("GroupGameGUI", gui, 0, 0, true, 10).transform;
		// The button is built at 0,0; Anchor then adds a ScreenAnchorScript with the GUI camera,
		// upper-left, and the offset (0.3, -0.1). Back buttons are the ones passed escape true.
		gc.buttonBack = Anchor (Button ("ButtonBack", gameGui, 0, 0, W, H, "button-back", game, "PressedBack", "BACK", false, true), ScreenAnchorScript.Anchor.UpperLeft, 0.3f, -0.1f);
		gc.buttonHint = Anchor (Button ("ButtonHint", gameGui, 0, 0, W, H, "button-hint", game, "PressedHint", "HINT"), ScreenAnchorScript.Anchor.UpperRight, -0.3f, -0.1f);
		// The zoom button's target is the main camera object, not the game group, so the Zoom
		// message is aimed at that camera's scripts.
		gc.buttonZoom = Anchor (Button ("ButtonZoom", gameGui, 0, 0, W, H, "button-zoom", main, "Zoom", "ZOOM"), ScreenAnchorScript.Anchor.LowerRight, -0.3f, 0.1f);
		gc.buttonCheat = Button ("ButtonCheat", gameGui, 0, 0.6f, W, H, "button", game, "PressedCheat", null);
		gc.objectList = Obj ("ObjectList", gameGui, 0, -0.85f, false);
		// Four list texts at x = -0.9 + 0.6 * i, that is -0.9, -0.3, 0.3 and 0.9.
		pi.objectListText = Enumerable.Range (0, 4).Select (i => Text ("ObjectListText" + i, gc.objectList.transform, -0.9f + 0.6f * i, 0, "")).ToArray ();
		pi.timerText = Text ("Timer", gameGui, 0, 0.88f, "", false);
		// The timer text and gc.timer are the same object.
		gc.timer = pi.timerText.gameObject;

		// Success
		GroupSuccessControllerScript sc = success.AddComponent<GroupSuccessControllerScript> ();
		sc.groupGlobal = g;
		// The success background sits at z 0.1, behind the item texts at z -0.01.
		sc.successBackground = Mesh ("SuccessBackground", success.transform, 0, 0, new Color (0, 0, 0, 0.7f), false, 0.1f);
		sc.successBackground.AddComponent<SuccessMeshScript> ().width = 1.1f;
		sc.successText = Obj ("SuccessText", success.transform, 0, 0, false);
		// successKeys, successX and successY must each keep seven entries to match Range (0, 7).
		// Items 1 to 4 form a two-by-two block at x ±0.4 and y 0.45 and 0.25; only items 0 and 6
		// have keys.
		string[] successKeys = { "WELL DONE", "", "", "", "", "", "PUZZLE PIECE WON" };
		float[] successX = { 0, -0.4f, 0.4f, -0.4f, 0.4f, 0, 0 }, successY = { 0.7f, 0.45f, 0.45f, 0.25f, 0.25f, 0, -0.3f };
		sc.successTextItem = Enumerable.Range (0, 7).Select (i => Slide (Text ("SuccessTextItem" + i, sc.successText.transform, successX[i], successY[i], successKeys[i], false))).ToArray ();
		sc.puzzleCompletionParticle = Particles ("PuzzleCompletionParticle", success.transform, 0, 0, false);
		sc.buttonOK = Button ("ButtonOK", success.transform, 0, -0.8f, W, H, "button-ok", success, "PressedOK", "OK");
		// There are three award colours, listed in order.
		sc.awardColor = new[] { new Color (1, 0.84f, 0), new Color (0.75f, 0.75f, 0.8f), new Color (0.8f, 0.5f, 0.2f) };

		// Options
		GroupOptionsControllerScript oc = options.AddComponent<GroupOptionsControllerScript> ();
		oc.groupGlobal = g;
		oc.musicSource = musicSource;
		// Strip returns an inactive mesh at z 0.1 whose HorizontalMeshScript gets the height, here
		// 0.95.
		oc.blackBackground = Strip ("BlackBackground", options.transform, 0.95f, new Color (0, 0, 0, 0.8f));
		// buttonSlide holds every options control except the OK button, which stays directly on
		// the options group.
		oc.buttonSlide = Obj ("ButtonSlide", options.transform, 0, 0.32f);
		Transform slide = oc.buttonSlide.transform;
		// The key is null, so the language button has no label of its own; textLanguage on the
		// next line is its label.
		oc.buttonLanguage = Button ("ButtonLanguage", slide, 0, 0.15f, 0.8f, H, "button", options, "PressedLanguage", null);
		oc.textLanguage = Text ("TextLanguage", oc.buttonLanguage.transform, 0, 0, "");
		oc.textMusic = Text ("TextMusic", slide, -0.35f, -0.15f, "MUSIC", false).gameObject;
		oc.buttonMusic = Button ("ButtonMusic", slide, 0.35f, -0.15f, W, H, "button", options, "PressedMusic", null);
		oc.buttonMusicTextMesh = Text ("Label", oc.buttonMusic.transform, 0, 0, "");
		oc.textSoundFX = Text ("TextSoundFX", slide, -0.35f, -0.45f, "SOUND FX", false).gameObject;
		oc.buttonSoundFX = Button ("ButtonSoundFX", slide, 0.35f, -0.45f, W, H, "button", options, "PressedSoundFX", null);
		oc.buttonSoundFXTextMesh = Text ("Label", oc.buttonSoundFX.transform, 0, 0, "");
		oc.buttonCredits = Button ("ButtonCredits", slide, 0, -0.75f, W, H, "button", options, "PressedCredits", "CREDITS");
		oc.buttonReset = Button ("ButtonReset", slide, -0.8f, -0.75f, W, H, "button", options, "PressedReset", "RESET");
		oc.buttonGivePuzzle = Button ("ButtonGivePuzzle", slide, 0.8f, -0.75f, W, H, "button", options, "PressedGivePuzzle", "GIVE PUZZLE");
		oc.buttonTestMigration = Button ("ButtonTestMigration", slide, 0.8f, -1.0f, W, H, "button", options, "PressedTestMigration", "TEST MIGRATION");
		// The OK button is made with escape true, like the back buttons.
		oc.buttonOK = Button ("ButtonOK", options.transform, 0, -0.8f, W, H, "button-ok", options, "PressedOK", "OK", false, true);

		// Language
		GroupLanguageControllerScript lc = language.AddComponent<GroupLanguageControllerScript> ();
		lc.groupGlobal = g;
		lc.textHeader = Text ("TextHeader", language.transform, 0, 0.8f, "SELECT LANGUAGE", false).gameObject;
		// codes and names must line up index by index and each keep 20 entries, matching the 20
		// buttons built below.
		string[] codes = "EN FR ES DE IT NL ZH JA KO RU PL PT SV DA HU SR AR RO CS BG".Split (' ');
		string[] names = "English|Français|Español|Deutsch|Italiano|Nederlands|中文|日本語|한국어|Русский|Polski|Português|Svenska|Dansk|Magyar|Српски|العربية|Română|Čeština|Български".Split ('|');
		lc.buttonLanguage = new GameObject[20];
		for (int i = 0; i < 20; i++) {
			// A grid of four columns: x = -0.9 + 0.6 * (i % 4), y = 0.5 - 0.25 * (i / 4). For
			// example, i = 6 (ZH) gives x 0.3, y 0.25, and i = 19 lands on the bottom row at y
			// -0.5. The message sent is the language code itself.
			lc.buttonLanguage[i] = Button ("Button" + codes[i], language.transform, -0.9f + 0.6f * (i % 4), 0.5f - 0.25f * (i / 4), 0.5f, 0.2f, "button-language", language, codes[i], null);
			TextMesh label = Text ("Label", lc.buttonLanguage[i].transform, 0, 0, "STATIC");
			// The font index comes from substring tests on space-separated code lists: ZH, JA and
			// KO pick 2 (CJK), AR picks 1 (Arabic), RU, SR and BG pick 3 (Cyrillic), and every
			// other code picks 0.
			label.font = fontManager.fontList["ZH JA KO".Contains (codes[i]) ? 2 : codes[i] == "AR" ? 1 : "RU SR BG".Contains (codes[i]) ? 3 : 0];
			// A TextMesh draws with its renderer's material, so the material is taken from the
			// font just chosen.
			label.GetComponent<Renderer> ().material = label.font.material;
			// Only the Arabic name goes to Fix3dTextCS; every other name is set as the label's
			// staticText.
			if (codes[i] == "AR")
				label.gameObject.AddComponent<Fix3dTextCS> ().text = names[i];
			else
				label.GetComponent<LocalizeUnityText> ().staticText = names[i];
		}

		// Credits
		GroupCreditsControllerScript cc = credits.AddComponent<GroupCreditsControllerScript> ();
		cc.groupGlobal = g;
		// Same kind of background as the success screen, but with width 1.4 instead of 1.1.
		cc.creditsBackground = Mesh ("CreditsBackground", credits.transform, 0, 0, new Color (0, 0, 0, 0.8f), false, 0.1f);
		cc.creditsBackground.AddComponent<SuccessMeshScript> ().width = 1.4f;
		// Five items keyed CREDITS1 to CREDITS5, placed under the background at y 0.6, 0.3, 0,
		// -0.3 and -0.6.
		cc.creditsTextItem = Enumerable.Range (0, 5).Select (i => Slide (Text ("CreditsTextItem" + i, cc.creditsBackground.transform, 0, 0.6f - 0.3f * i, "CREDITS" + (i + 1), false))).ToArray ();
		// Passing false means this particle system does not play on awake.
		cc.puzzleCompletionParticle = Particles ("PuzzleCompletionParticle", credits.transform, 0, 0, false);
		cc.buttonOK = Button ("ButtonOK", credits.transform, 0, -0.85f, W, H, "button-ok", credits, "PressedOK", "OK", false, true);

		// Achievements
		GroupAchievementsControllerScript ac = achievements.AddComponent<GroupAchievementsControllerScript> ();
		ac.groupGlobal = g;
		// There is one button per achievement, so nine here; the length follows save.achievements.
		ac.buttonAchievement = new GameObject[save.achievements.Length];
		for (int i = 0; i < ac.buttonAchievement.Length; i++) {
			// A grid of three columns: x = -0.95 + 0.35 * (i % 3), y = 0.45 - 0.35 * (i / 3), so i
			// = 8 gives (-0.25, -0.25). Each button gets the achievement's own sprite, then
			// achievement-empty. The target is passed as null here.
			GameObject b = ac.buttonAchievement[i] = Button ("ButtonAchievement" + i, achievements.transform, -0.95f + 0.35f * (i % 3), 0.45f - 0.35f * (i / 3), 0.3f, 0.3f, save.achievements[i].spriteName + ",achievement-empty", null, "PressedAchievementButton", null);
			// The target is set to the button itself on this line, because the button does not
			// exist yet when Button is called.
			b.GetComponent<ButtonScript> ().targetObject = b;
			AchievementButtonScript abs = b.AddComponent<AchievementButtonScript> ();
			abs.groupGlobal = g;
			abs.groupAchievements = achievements.transform;
			abs.achievementName = save.achievements[i].name;
		}
		// The title, description and progress fields are arrays, each filled with a single text
		// here.
		ac.textAchievementTitle = new[] { Text ("TextAchievementTitle", achievements.transform, 0.6f, 0.4f, "", false) };
		ac.textAchievementDescription = new[] { Text ("TextAchievementDescription", achievements.transform, 0.6f, 0.1f, "", false, 0.6f) };
		ac.textAchievementProgress = new[] { Text ("TextAchievementProgress", achievements.transform, 0.6f, -0.2f, "", false) };
		ac.buttonOK = Button ("ButtonOK", achievements.transform, 0, -0.8f, W, H, "button-ok", achievements, "PressedOK", "OK", false, true);
		ac.buttonLeaderboard = Button ("ButtonLeaderboard", achievements.transform, 0.8f, -0.8f, W, H, "button", achievements, "PressedLeaderboard", "LEADERBOARD");

		// Achievement pop-up
		GroupAchievementPopControllerScript apc = pop.AddComponent<GroupAchievementPopControllerScript> ();
		apc.groupGlobal = g;
		// The sprite list is joined from all achievements, in the same order as save.achievements.
		apc.achievementSprite = Sprite (Obj ("AchievementSprite", pop.transform, 0, 0.7f, false), string.Join (",", save.achievements.Select (a => a.spriteName)));
		// This particle system does not play on awake.
		apc.achievementParticle = Particles ("AchievementParticle", apc.achievementSprite.transform, 0, 0, false).GetComponent<ParticleSystem> ();

		// Jigsaw
		GroupPuzzleGameControllerScript pg = puzzle.AddComponent<GroupPuzzleGameControllerScript> ();
		pg.groupGlobal = g;
		pg.groupTitle = title.transform;
		pg.guiCamera = guiCamera;
		pg.puzzleCamera = puzzleCamera;
		pg.musicSource = musicSource;
		pg.puzzleCountSprite = pc.puzzleCountSprite.transform;
		pg.fireworksParticleObject = fireworks;
		pg.jigsawMaterial = new Material (Shader.Find ("Unlit/Texture"));
		pg.groupPuzzlePieces = Obj ("GroupPuzzlePieces", puzzle.transform).transform;
		// The final jigsaw image is an inactive mesh under the piece group at z -0.2. Its quad
		// size is whatever pg.screenSize holds when this line runs.
		pg.jigsawFinalObject = Mesh ("JigsawFinalObject", pg.groupPuzzlePieces, 0, 0, Color.clear, false, -0.2f);
		pg.jigsawFinalObject.AddComponent<CreateQuadMesh> ().size = pg.screenSize;
		pg.jigsawFinalObject.AddComponent<TitleObjectScript> ();
		pg.highlightPiece = Mesh ("HighlightPiece", puzzle.transform, 0, 0, new Color (1, 1, 0.5f, 0.5f), false);
		pg.highlightPiece.AddComponent<PuzzleGameHighlightScript> ();
		pg.buttonBack = Anchor (Button ("ButtonBack", puzzle.transform, 0, 0, W, H, "button-back", puzzle, "PressedBack", "BACK", false, true), ScreenAnchorScript.Anchor.UpperLeft, 0.3f, -0.1f);
		pg.buttonRotate = Button ("ButtonRotate", puzzle.transform, 1.1f, -0.8f, W, H, "button-rotate", puzzle, "PressedRotate", "ROTATE");
		pg.buttonOK = Button ("ButtonOK", puzzle.transform, 1.1f, -0.5f, W, H, "button-ok", puzzle, "PressedOK", "OK");
		pg.buttonSkipPuzzle = Button ("ButtonSkipPuzzle", puzzle.transform, 1.1f, 0, W, H, "button", puzzle, "PressedSkipPuzzle", "SKIP PUZZLE");
		// Each shadow text is offset by (0.01, -0.01) from its main text and created just before
		// it. Shadow needs a text built with a non-null key, because it reads that text's
		// LocalizeUnityText.
		pg.textCongratulations1Shadow = Shadow (Text ("TextCongratulations1Shadow", puzzle.transform, 0.01f, 0.89f, "", false));
		pg.textCongratulations1 = Text ("TextCongratulations1", puzzle.transform, 0, 0.9f, "", false);
		pg.textCongratulations2Shadow = Shadow (Text ("TextCongratulations2Shadow", puzzle.transform, 0.01f, -0.91f, "", false, 0.7f));
		pg.textCongratulations2 = Text ("TextCongratulations2", puzzle.transform, 0, -0.9f, "", false, 0.7f);
		pg.textTimerShadow = Shadow (Text ("TextTimerShadow", puzzle.transform, 1.11f, 0.59f, "", false));
		pg.textTimer = Text ("TextTimer", puzzle.transform, 1.1f, 0.6f, "", false);
		// The piece template is a root marked through Engine.MarkPrefab, then activated on the
		// spot, so it is left out of the final activation loop.
		GameObject piece = Obj ("PuzzleGamePiece", null);
		Engine.MarkPrefab (piece);
		piece.SetActive (true);
		piece.AddComponent<MeshFilter> ();
		piece.AddComponent<MeshRenderer> ();
		pg.puzzleGamePiecePrefab = piece.AddComponent<PuzzleGamePieceScript> ().transform;

		// Jigsaw replay selection
		GroupPuzzleSelectControllerScript ps = select.AddComponent<GroupPuzzleSelectControllerScript> ();
		ps.groupGlobal = g;
		ps.blackBackground = Strip ("BlackBackground", select.transform, 0.6f, new Color (0, 0, 0, 0.8f));
		ps.buttonBack = Anchor (Button ("ButtonBack", select.transform, 0, 0, W, H, "button-back", select, "PressedBack", "BACK", false, true), ScreenAnchorScript.Anchor.UpperLeft, 0.3f, -0.1f);
		ps.buttonSlide = Obj ("ButtonSlide", select.transform);
		ps.textPuzzleSize = Text ("TextPuzzleSize", ps.buttonSlide.transform, 0, 0.35f, "PUZZLE SIZE", false).gameObject;
		// Five size buttons at x = -0.8 + 0.4 * i, that is -0.8, -0.4, 0, 0.4 and 0.8. Each sends
		// "PressedPuzzle" followed by the size, for example PressedPuzzle16.
		GameObject[] sizes = new[] { 4, 9, 16, 25, 36 }.Select ((n, i) => {
			GameObject b = Button ("ButtonPuzzle" + n, ps.buttonSlide.transform, -0.8f + 0.4f * i, 0, 0.3f, 0.2f, "button-puzzle", select, "PressedPuzzle" + n, null);
			// The key is null, so this label gets no LocalizeUnityText; a LocalizedTextMesh keyed
			// by the number and the Latin font (index 0) are used instead.
			TextMesh label = Text ("Label", b.transform, 0, 0, null);
			label.font = fontManager.fontList[0];
			label.GetComponent<Renderer> ().material = label.font.material;
			label.gameObject.AddComponent<LocalizedTextMesh> ().keyValue = n.ToString ();
			return b;
		}).ToArray ();
		// The sizes array keeps the order 4, 9, 16, 25, 36, which these assignments rely on.
		ps.buttonPuzzle4 = sizes[0];
		ps.buttonPuzzle9 = sizes[1];
		ps.buttonPuzzle16 = sizes[2];
		ps.buttonPuzzle25 = sizes[3];
		ps.buttonPuzzle36 = sizes[4];

		// Buy expansion
		GroupBuyExpansionControllerScript bc = buy.AddComponent<GroupBuyExpansionControllerScript> ();
		bc.groupGlobal = g;
		bc.blackBackground = Strip ("BlackBackground", buy.transform, 0.95f, new Color (0, 0, 0, 0.8f));
		bc.spriteExpansion1 = Sprite (Obj ("SpriteExpansion1", buy.transform, 0, 0.5f, false), "expansion-1").gameObject;
		bc.textBuyTop = Text ("TextBuyTop", buy.transform, 0, 0.2f, "BUY TOP", false).gameObject;
		bc.textBuyBottom = Text ("TextBuyBottom", buy.transform, 0, 0.05f, "BUY BOTTOM", false, 0.7f).gameObject;
		bc.buttonBuyExpansion = Button ("ButtonBuyExpansion", buy.transform, 0, -0.3f, 0.6f, 0.2f, "button-buy", buy, "PressedBuyExpansion", null);
		bc.textButtonBuyExpansion = Text ("Label", bc.buttonBuyExpansion.transform, 0, 0, "");
		// The padlock is a child of the buy button at z -0.01, offset to its right.
		bc.spritePadlock = Sprite (Obj ("SpritePadlock", bc.buttonBuyExpansion.transform, 0.22f, 0, false, -0.01f), "padlock").gameObject;
		bc.buttonOK = Button ("ButtonOK", buy.transform, 0, -0.75f, W, H, "button-ok", buy, "PressedOK", "OK", false, true);
		bc.buttonRestorePurchases = Button ("ButtonRestorePurchases", buy.transform, 0.85f, -0.75f, W, H, "button", buy, "PressedRestorePurchases", "RESTORE PURCHASES");

		// Popup
		GroupPopupControllerScript pp = popup.AddComponent<GroupPopupControllerScript> ();
		pp.groupGlobal = g;
		// A full-height translucent strip is built first, then a narrower opaque strip of height
		// 0.35.
		pp.transparentBackground = Strip ("TransparentBackground", popup.transform, 1, new Color (0, 0, 0, 0.4f));
		pp.blackBackground = Strip ("BlackBackground", popup.transform, 0.35f, Color.black);
		pp.popupTextMesh = Text ("PopupText", popup.transform, 0, 0.1f, "", false);
		pp.buttonOK = Button ("ButtonOK", popup.transform, 0, -0.18f, W, H, "button-ok", popup, "PressedOK", "OK");
		// The popup's OK button is given priority 1; every other button keeps ButtonScript's
		// default priority.
		pp.buttonOK.GetComponent<ButtonScript> ().priority = 1;

		// Obj leaves every root inactive, so nothing has woken up to now. This loop activates the
		// roots in the listed order, and activating the GUI camera also wakes each of its active
		// groups. The Puzzle Camera root is not in the list and stays inactive here.
		foreach (GameObject go in new[] { main, cloud, global, music, oneShotObject, purchase, flash, guiObject, game, slide0.gameObject, slide1.gameObject })
			go.SetActive (true);
	}

	/// <summary>
	/// The object is created inactive. With a parent, SetParent (parent, false) keeps its local
	/// values and only then is active applied; with no parent the object stays inactive whatever
	/// active says. The position is set last, as a local position.
	/// </summary>
	static GameObject Obj (string name, Transform parent, float x = 0, float y = 0, bool active = true, float z = 0)
	{
		GameObject go = new GameObject (name);
		go.SetActive (false);
		if (parent != null) {
			go.transform.SetParent (parent, false);
			go.SetActive (active);
		}
		go.transform.localPosition = new Vector3 (x, y, z);
		return go;
	}

	/// <summary>
	/// A group is a child of the GUI camera, at z 10 unless another z is given.
	/// </summary>
	static GameObject Group (string name, float z = 10) { return Obj (name, gui, 0, 0, true, z); }

	static Camera Cam (GameObject go, float size)
	{
		Camera c = go.AddComponent<Camera> ();
		c.orthographicSize = size;
		return c;
	}

	/// <summary>
	/// Makes a one-sample, one-channel, 44100 Hz clip named after its argument.
	/// </summary>
	static AudioClip Clip (string name) { return AudioClip.Create (name, 1, 1, 44100, false); }

	/// <summary>
	/// The MeshFilter gets no mesh here. The renderer gets its own Unlit/Transparent material
	/// tinted with the given colour.
	/// </summary>
	static GameObject Mesh (string name, Transform parent, float x, float y, Color color, bool active = true, float z = 0)
	{
		GameObject go = Obj (name, parent, x, y, active, z);
		go.AddComponent<MeshFilter> ();
		go.AddComponent<MeshRenderer> ().material = new Material (Shader.Find ("Unlit/Transparent")) { color = color };
		return go;
	}

	/// <summary>
	/// A strip is always inactive, centred on its parent, and at z 0.1.
	/// </summary>
	static GameObject Strip (string name, Transform parent, float height, Color color)
	{
		GameObject go = Mesh (name, parent, 0, 0, color, false, 0.1f);
		go.AddComponent<HorizontalMeshScript> ().height = height;
		return go;
	}

	// Particles that the code starts with its own Play () don't play on awake.
	static GameObject Particles (string name, Transform parent, float x, float y, bool playOnAwake = true)
	{
		// Particle objects are always created inactive, whatever playOnAwake is set to.
		GameObject go = Obj (name, parent, x, y, false);
		go.AddComponent<ParticleSystem> ().playOnAwake = playOnAwake;
		return go;
	}

	static tk2dSprite Sprite (GameObject go, string names)
	{
		tk2dSprite s = go.AddComponent<tk2dSprite> ();
		// The names string is split on commas, so one sprite name gives a one-entry array.
		s.spriteNames = names.Split (',');
		return s;
	}

	/// <summary>
	/// Texts sit at z -0.01, just in front of their parent. A null key gives a plain TextMesh; any
	/// other key, including "", adds a LocalizeUnityText with the shared fontManager, the key, an
	/// empty staticText and the size.
	/// </summary>
	static TextMesh Text (string name, Transform parent, float x, float y, string key, bool active = true, float size = 1)
	{
		GameObject go = Obj (name, parent, x, y, active, -0.01f);
		TextMesh t = go.AddComponent<TextMesh> ();
		go.AddComponent<MeshRenderer> ();
		if (key != null) {
			LocalizeUnityText l = go.AddComponent<LocalizeUnityText> ();
			l.fontManager = fontManager;
			l.localizationKey = key;
			l.staticText = "";
			l.size = size;
		}
		return t;
	}

	static TextMesh Slide (TextMesh t)
	{
		t.gameObject.AddComponent<SlideSuccessItemScript> ();
		return t;
	}

	/// <summary>
	/// t must have been made with a non-null key; otherwise GetComponent returns null and this line
	/// throws.
	/// </summary>
	static TextMesh Shadow (TextMesh t)
	{
		t.GetComponent<LocalizeUnityText> ().textColor = LocalizeUnityText.TextColor.SHADOW;
		return t;
	}

	/// <summary>
	/// Buttons are inactive unless active is true. The collider is w by h with depth 0.25, and the
	/// colour is NOCOLOUR. A label is added only when key is not null.
	/// </summary>
	static GameObject Button (string name, Transform parent, float x, float y, float w, float h, string sprite, GameObject target, string message, string key, bool active = false, bool escape = false)
	{
		GameObject go = Obj (name, parent, x, y, active);
		Sprite (go, sprite);
		go.AddComponent<BoxCollider> ().size = new Vector3 (w, h, 0.25f);
		ButtonScript b = go.AddComponent<ButtonScript> ();
		b.targetObject = target;
		b.buttonPressedMessageName = message;
		b.buttonColor = ButtonScript.ButtonColor.NOCOLOUR;
		b.escapeButton = escape;
		if (key != null)
			Text ("Label", go.transform, 0, 0, key);
		return go;
	}

	/// <summary>
	/// The anchor always uses the GUI camera, so it only suits objects shown by that camera.
	/// </summary>
	static GameObject Anchor (GameObject go, ScreenAnchorScript.Anchor anchor, float x, float y)
	{
		ScreenAnchorScript s = go.AddComponent<ScreenAnchorScript> ();
		s.overrideCamera = guiCamera;
		s.anchor = anchor;
		s.worldOffset = new Vector2 (x, y);
		return go;
	}

	static SlideTitleBackgroundScript TitleBackground (string name, string patchworks)
	{
		// The background root sits at z 1 and, like every root from Obj, stays inactive until
		// Build's final loop.
		GameObject go = Obj (name, null, 0, 0, true, 1);
		SlideTitleBackgroundScript s = go.AddComponent<SlideTitleBackgroundScript> ();
		s.titleBackground = Mesh ("Background", go.transform, 0, 0, Color.white);
		// A 40-unit quad behind the patchwork objects placed over it.
		s.titleBackground.AddComponent<CreateQuadMesh> ().size = 40;
		// Placement per index: for example, index 0 sits at (-14, 9), turned 15 degrees, at scale
		// 0.5. There are only four entries, so more than four names throws
		// IndexOutOfRangeException.
		float[] x = { -14, 12, -11, 13 }, y = { 9, 10, -10, -9 }, angle = { 15, -20, -8, 25 }, scale = { 0.5f, 0.6f, 0.7f, 0.45f };
		string[] names = patchworks.Split (' ');
		for (int i = 0; i < names.Length; i++) {
			// The patchwork objects are inactive and sit at z -0.1, in front of the background.
			GameObject o = Mesh ("object-" + names[i], go.transform, x[i], y[i], Color.white, false, -0.1f);
			o.transform.localRotation = Quaternion.Euler (0, 0, angle[i]);
			o.transform.localScale = Vector3.one * scale[i];
			o.AddComponent<CreateQuadMesh> ().size = 3.2f;
			o.AddComponent<TitleObjectScript> ();
		}
		return s;
	}

	static FlowControllerScript.PatchworkUnlockOrder Order (params FlowControllerScript.PatchworkUnlockInfo[] infos)
	{
		return new FlowControllerScript.PatchworkUnlockOrder { patchworkUnlockOrder = infos };
	}

	static FlowControllerScript.PatchworkUnlockInfo Info (string name, int pieces, float r, float g, float b)
	{
		// Every Info gets toFind 4, a size of 4096 by 4096 and a single colour.
		return new FlowControllerScript.PatchworkUnlockInfo { patchworkName = name, puzzlePieces = pieces, toFind = 4, size = new Vector2 (4096, 4096), color = new[] { new Color (r, g, b) } };
	}
}
