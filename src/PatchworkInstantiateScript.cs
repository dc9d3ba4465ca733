/*
 * NewPatchwork must run before LoadPatchwork. It resets the round's counters in the shared
 * temporary data and reads the patchwork's size, colour and object count. It then draws that many
 * distinct lines from a text resource and makes a child with a box collider for each one. Taps
 * come through a static click event and count only once gameActive is set and the pause event has
 * cleared paused. A round ends on the last find or on back: the objects are cleared and
 * groupGlobal is sent a jump message.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Runs a round: picks the patchwork's hidden objects, turns taps into finds or mistakes, shows
/// hints, times the round and fills the object list.
/// </summary>
public class PatchworkInstantiateScript : MonoBehaviour {

	public Transform groupGlobal;
	public GameObject[] patchworkMeshX4Objects;
	public PatchworkMeshX4Script[] patchworkMeshX4Scripts;
	public TextMesh[] objectListText;
	public TextMesh timerText;
	public SpeechScript speechScript;
	public FoundObjectAudioScript foundObjectAudioScript;
	public bool gameActive;

	private SaveDataScript saveDataScript;
	private FlowControllerScript flowControllerScript;
	private GroupGameControllerScript groupGameControllerScript;
	private string patchworkName;
	private List<GameObject> hiddenObjects = new List<GameObject>();
	private List<GameObject> particles = new List<GameObject>();
	private GameObject hintTarget;
	// Input and timers wait for FlowControllerScript's unpause at the end of JumpToGame.
	private bool paused = true;

	void Awake () {
		saveDataScript = groupGlobal.GetComponent<SaveDataScript>();
		flowControllerScript = groupGlobal.GetComponent<FlowControllerScript>();
		groupGameControllerScript = gameObject.GetComponent<GroupGameControllerScript>();
		// Builds the script array in step with patchworkMeshX4Objects, so any value set in the
		// inspector is replaced.
		patchworkMeshX4Scripts = new PatchworkMeshX4Script[patchworkMeshX4Objects.Length];
		for (int i = 0; i < patchworkMeshX4Objects.Length; i++) {
			patchworkMeshX4Scripts[i] = patchworkMeshX4Objects[i].GetComponent<PatchworkMeshX4Script>();
		}
	}

	void OnEnable () {
		// Handlers are attached only while enabled, so a disabled object gets no taps and no pause
		// changes.
		ClickInputScript.delayedSingleClickEvent += OnTap;
		FlowControllerScript.gamePauseEvent += OnGamePause;
	}

	void OnDisable () {
		ClickInputScript.delayedSingleClickEvent -= OnTap;
		FlowControllerScript.gamePauseEvent -= OnGamePause;
	}

	void OnGamePause (bool pause) {
		paused = pause;
	}

	public void NewPatchwork (string newPatchworkName) {
		patchworkName = newPatchworkName;
		FlowControllerScript.PatchworkUnlockInfo info = null;
		// The last entry with a matching name wins; with no match, info stays null and info.size
		// throws a NullReferenceException.
		foreach (FlowControllerScript.PatchworkUnlockInfo item in flowControllerScript.CurrentPatchworkUnlockOrder().patchworkUnlockOrder) {
			if (item.patchworkName == newPatchworkName) {
				info = item;
			}
		}
		CameraDragScript cameraDragScript = Camera.main.GetComponent<CameraDragScript>();
		cameraDragScript.SetPatchworkSize(info.size);
		cameraDragScript.SetPatchworkBackgroundColor(info.color[0]);

		SaveDataScript.TemporaryGameData data = saveDataScript.temporaryGameData;
		data.mistakesMade = 0;
		data.gameTimeTaken = 0;
		data.hintsUsed = 0;
		data.hintTime = 0;
		data.objectsFound = 0;
		data.winPuzzle = false;

		ClearHiddenObjects();
		// One line per object: KEY, x1, y1, x2, y2 (the box on the picture), tab separated.
		List<string> lines = new List<string>(Resources.Load<TextAsset>("HiddenObjects/" + newPatchworkName).text.Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries));
		// Each pick removes its line, so the chosen objects are distinct. If toFind exceeds the
		// line count, Random.Range(0, 0) returns 0 and lines[0] throws.
		for (int i = 0; i < info.toFind; i++) {
			int r = Random.Range(0, lines.Count);
			string[] field = lines[r].Trim().Split('\t');
			lines.RemoveAt(r);
			float x1 = float.Parse(field[1], CultureInfo.InvariantCulture);
			float y1 = float.Parse(field[2], CultureInfo.InvariantCulture);
			float x2 = float.Parse(field[3], CultureInfo.InvariantCulture);
			float y2 = float.Parse(field[4], CultureInfo.InvariantCulture);
			GameObject o = new GameObject(field[0]);
			o.transform.parent = transform;
			// The collider is centred on the box: x1 = 1, x2 = 3, y1 = 0 and y2 = 2 give position
			// (2, 1, 0) and size (2, 2, 1).
			o.transform.localPosition = new Vector3((x1 + x2) * 0.5f, (y1 + y2) * 0.5f, 0);
			o.AddComponent<BoxCollider>().size = new Vector3(x2 - x1, y2 - y1, 1);
			hiddenObjects.Add(o);
		}
	}

	public void LoadPatchwork () {
		foreach (PatchworkMeshX4Script patchworkMeshX4Script in patchworkMeshX4Scripts) {
			patchworkMeshX4Script.LoadPatchwork(patchworkName);
		}
		foreach (GameObject o in hiddenObjects) {
			// Speech is keyed by the object's name, which is the first field of its resource line.
			speechScript.LoadSpeech(o.name);
		}
	}

	public void UpdateGUIList () {
		int i = 0;
		foreach (GameObject o in hiddenObjects) {
			// The text slots are filled in order with the localised names of objects not yet
			// found. Objects beyond the last slot are left off the list, and unused slots are
			// blanked below.
			if (o.activeSelf && i < objectListText.Length) {
				objectListText[i++].text = Language.Get(o.name);
			}
		}
		for (; i < objectListText.Length; i++) {
			objectListText[i].text = string.Empty;
		}
	}

	public void DestroyParticles () {
		foreach (GameObject p in particles) {
			Destroy(p);
		}
		// Particles from finds stay in the scene until this is called.
		particles.Clear();
	}

	void ClearHiddenObjects () {
		foreach (GameObject o in hiddenObjects) {
			Destroy(o);
		}
		hiddenObjects.Clear();
		// Dropping the target lets PressedHint show a hint again in the next round.
		hintTarget = null;
		groupGameControllerScript.hintObject.GetComponent<HintScript>().Hide();
	}

	void OnTap (Vector3 screenPosition) {
		if (!gameActive || paused) {
			return;
		}
		Ray ray = Camera.main.ScreenPointToRay(screenPosition);
		RaycastHit hit;
		foreach (GameObject o in hiddenObjects) {
			// Only objects that are still active can be hit, so a found object can't be found
			// twice; the first hit in list order wins.
			if (o.activeSelf && o.GetComponent<Collider>().Raycast(ray, out hit, 100000000.0f)) {
				Found(o);
				return;
			}
		}
		float distance;
		// A miss is marked where the ray meets the z = 0 plane, and the mistake coroutine runs on
		// this behaviour.
		new Plane(Vector3.forward, Vector3.zero).Raycast(ray, out distance);
		StartCoroutine(groupGameControllerScript.mistakeObject.GetComponent<MistakeScript>().ShowMistake(ray.GetPoint(distance)));
		saveDataScript.temporaryGameData.mistakesMade++;
	}

	void Found (GameObject o) {
		o.SetActive(false);
		saveDataScript.temporaryGameData.objectsFound++;
		// With 5 hidden objects, the fifth find sets final. It is computed before
		// ClearHiddenObjects empties the list.
		bool final = saveDataScript.temporaryGameData.objectsFound >= hiddenObjects.Count;
		foundObjectAudioScript.PlaySound(final);
		speechScript.PlaySpeech(o.name);
		GameObject particle = Instantiate(groupGameControllerScript.foundObjectParticle);
		particle.transform.position = o.transform.position;
		particles.Add(particle);
		saveDataScript.AchievementProgress("ObjectsFound");
		// Finding the hinted object frees the hint, so another one can be shown.
		if (o == hintTarget) {
			hintTarget = null;
			groupGameControllerScript.hintObject.GetComponent<HintScript>().Hide();
		}
		UpdateGUIList();
		if (final) {
			gameActive = false;
			ClearHiddenObjects();
			groupGlobal.SendMessage("JumpToSuccess", transform.name);
		}
	}

	void PressedHint () {
		// Reached by message. Only one hint shows at a time; it points at the first unfound object
		// in list order, given as the corners of its box in local space.
		if (!gameActive || hintTarget != null) {
			return;
		}
		foreach (GameObject o in hiddenObjects) {
			if (o.activeSelf) {
				hintTarget = o;
				Vector3 centre = o.transform.localPosition;
				Vector3 half = o.GetComponent<BoxCollider>().size * 0.5f;
				groupGameControllerScript.hintObject.GetComponent<HintScript>().Show(new Vector2(centre.x - half.x, centre.y - half.y), new Vector2(centre.x + half.x, centre.y + half.y));
				saveDataScript.temporaryGameData.hintsUsed++;
				return;
			}
		}
	}

	void PressedBack () {
		if (!gameActive) {
			return;
		}
		gameActive = false;
		ClearHiddenObjects();
		// Like a finished round, leaving sends a jump message with this object's name, but it
		// skips the success path.
		groupGlobal.SendMessage("JumpToTitle", transform.name);
	}

	void Update () {
		if (!gameActive || paused) {
			return;
		}
		SaveDataScript.TemporaryGameData data = saveDataScript.temporaryGameData;
		data.gameTimeTaken += Time.deltaTime;
		if (hintTarget != null) {
			// hintTime counts only the seconds during which a hint target is set.
			data.hintTime += Time.deltaTime;
		}
		// The timer truncates to whole seconds: 125.7 seconds becomes 125 and shows as 2:05.
		System.TimeSpan ts = new System.TimeSpan(0, 0, (int)data.gameTimeTaken);
		timerText.text = string.Format("{0}:{1:00}", Mathf.Floor((float)ts.TotalMinutes), ts.Seconds);
	}
}
