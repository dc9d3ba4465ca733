/*
 * Drives an endless zoom on an orthographic camera through a chain of nested stages. Each frame,
 * Update shrinks the orthographic size by a speed factor, eases the camera toward the current
 * stage's middle object and cross-fades that stage's sprites. ResetStage activates a stage and
 * precomputes how many frames its zoom will take, so the timer reaches 1 exactly at that point.
 * After a fixed number of stages, a final stage aims at starePoint; then an end sequence fades in
 * four sprites and quits.
 */
using UnityEngine;

public class ZoomInScript : MonoBehaviour
{
	[System.Serializable]
	public class StageInfo
	{
		public GameObject bigPatchwork;
		public GameObject middleObject;
		public GameObject middleObjectMask;
		public GameObject smallPatchwork;
		public GameObject tinyObject;
	}
	/// <summary>
	/// Index 0 is the opening stage, 1 to 10 repeat in a loop, and 11 is the final stage aimed at
	/// starePoint, so 12 entries are needed.
	/// </summary>
	public StageInfo[] stages;
	public Transform starePoint;
	public GameObject klicktock;
	public tk2dSprite[] endSprites;

	int stage = -1;
	double timer;
	double timerInc;
	float klicktockFade;
	int overallstage = -1;
	float endTimer;

	double speed;
	double speedspeed;
	double orthSize;

	Color colorOff;

	int frame = 0;
	
	Color yellow;
	Color yellowBlack;
	Color whiteBlack;

	void Awake ()
	{
		// All steps below advance by fixed per-frame amounts rather than by elapsed time, so this
		// frame rate sets the pace.
		Application.targetFrameRate = 60;

		stage = 0;

		// Per-frame shrink factor. Each stage end multiplies it by speedspeed, so 0.997 becomes
		// about 0.9955 and the zoom keeps accelerating.
		speed = 0.997f;
		speedspeed = 0.9985f;
		
		colorOff = new Color (0, 0, 0, 0);
		klicktockFade = 1;
		endTimer = 0;

		frame = 0;

		yellow = GetComponent<Camera> ().backgroundColor;
		yellowBlack = new Color (yellow.r, yellow.g, yellow.b, 0);
		whiteBlack = new Color (1f, 1f, 1f, 0);

		ResetStage ();
	}

	void Update ()
	{
		bool stageEnd = false;

		// The lerp factor is tripled and clamped, so the sprite stays fully white for about 111
		// frames and then fades out over about 56 more.
		if (klicktockFade > 0) {
			klicktockFade -= 0.006f;
			if (klicktockFade < 0) {
				klicktockFade = 0;
			}
			klicktock.GetComponent<Renderer> ().material.color = Color.Lerp (colorOff, Color.white, klicktockFade * 3);
		}
		
		if (Input.GetKey ("escape")) {
			Application.Quit ();
		}

		if (stage >= 0 && stage <= 11) {
			// This is 0 when orthSize is 1 and 1 when orthSize reaches the middle object's x
			// scale. Stage 0 starts at 3.5, so the value is negative at first, and Lerp clamps
			// whatever factor results.
			double currentSize = 1 - (orthSize - stages [stage].middleObject.transform.localScale.x) / (1 - stages [stage].middleObject.transform.localScale.x);
			if (stage != 11) {
				GetComponent<Camera> ().transform.localPosition = Vector3.Lerp (Vector3.zero, stages [stage].middleObject.transform.localPosition, GlobalScripts.EaseInOut ((float)currentSize));
			} else {
				GetComponent<Camera> ().transform.localPosition = Vector3.Lerp (Vector3.zero, starePoint.transform.localPosition, GlobalScripts.EaseInOut ((float)currentSize));
			}
			GetComponent<Camera> ().transform.localRotation = Quaternion.Lerp (Quaternion.identity, stages [stage].middleObject.transform.localRotation, GlobalScripts.EaseInOut ((float)timer));
			GetComponent<Camera> ().orthographicSize = (float)orthSize;
			
			// As timer runs from 0 to 1, the small patchwork and tiny object fade in over the
			// first half, the middle object fades out between 0.25 and 0.75, and the big patchwork
			// fades out over the last quarter.
			stages [stage].bigPatchwork.GetComponent<Renderer> ().material.color = Color.Lerp (Color.white, colorOff, (float)timer * 4f - 3f);
			stages [stage].middleObject.GetComponent<Renderer> ().material.color = Color.Lerp (Color.white, colorOff, (float)timer * 2f - 0.5f);
			stages [stage].smallPatchwork.GetComponent<Renderer> ().material.color = Color.Lerp (colorOff, Color.white, (float)timer * 2f);
			if (stages [stage].tinyObject != null) {
				stages [stage].tinyObject.GetComponent<Renderer> ().material.color = Color.Lerp (colorOff, Color.white, (float)timer * 2f);
			}
			
			timer += timerInc;
			orthSize *= speed;
			
			if (timer >= 1) {
				stageEnd = true;
				
				stages [stage].bigPatchwork.SetActive (false);
				stages [stage].middleObject.SetActive (false);
				stages [stage].middleObjectMask.SetActive (false);
				stages [stage].smallPatchwork.SetActive (false);
				if (stages [stage].tinyObject != null) {
					stages [stage].tinyObject.SetActive (false);
				}

				// Speed changes before ResetStage so that the next stage's frame count uses the
				// new, faster factor.
				speed *= speedspeed;
				speedspeed *= 0.9996;
				
				stage++;
				overallstage++;

				// overallstage starts at -1. After 30 stage ends it is 29 and stage 11 runs; when
				// that stage ends it is 30, and stage 12 starts the end sequence.
				int patches = 29;

				// The loop runs stages 1 to 10 repeatedly.
				if (stage == 11) {
					stage = 1;
				}
				if (overallstage == patches) {
					stage = 11;
				} else if (overallstage == patches + 1) { 
					stages [stage - 1].smallPatchwork.SetActive (true);
					stage = 12;
				}
				if (stage <= 11) {
					ResetStage ();
				}
			}
		} else {
			GetComponent<Camera> ().orthographicSize *= 0.7f;
			if (GetComponent<Camera> ().orthographicSize < 0.0001f) {
				GetComponent<Camera> ().orthographicSize = 0.0001f;
				GetComponent<Camera> ().backgroundColor = Color.black;
			}

			endTimer += 0.005f;
			for (int i=0; i<4; i++) {
				endSprites [i].gameObject.SetActive (true);
				if (i != 2) {
					// Sprite i fades in while endTimer goes from (2i+2)/4 to (2i+3)/4; sprite 3,
					// for example, fades between 2 and 2.25. At 0.005 per frame, the quit at 4
					// comes after 800 frames.
					endSprites [i].color = Color.Lerp (whiteBlack, Color.white, endTimer * 4f - i * 2 - 2);
				} else {
					endSprites [i].color = Color.Lerp (yellowBlack, yellow, endTimer * 4f - i * 2 - 2);
				}
			}
			if (endTimer >= 4) {
				Application.Quit ();
			}
		}
		if (!stageEnd) {
			frame++;
		}
	}
	
	void ResetStage ()
	{
		stages [stage].bigPatchwork.SetActive (true);
		stages [stage].middleObject.SetActive (true);
		stages [stage].middleObjectMask.SetActive (true);
		stages [stage].smallPatchwork.SetActive (true);
		if (stages [stage].tinyObject != null) {
			stages [stage].tinyObject.SetActive (true);
		}

		stages [stage].bigPatchwork.GetComponent<Renderer> ().material.color = Color.white;
		stages [stage].middleObject.GetComponent<Renderer> ().material.color = Color.white;
		stages [stage].smallPatchwork.GetComponent<Renderer> ().material.color = colorOff;
		if (stages [stage].tinyObject != null) {
			stages [stage].tinyObject.GetComponent<Renderer> ().material.color = colorOff;
		}

		GetComponent<Camera> ().transform.localPosition = Vector3.zero;
		GetComponent<Camera> ().transform.localRotation = Quaternion.identity;
		if (stage == 0) {
				GetComponent<Camera>().orthographicSize = 3.5f;
		} else {
			GetComponent<Camera>().orthographicSize = 1.0f;
		}
		orthSize = GetComponent<Camera> ().orthographicSize;
		// Counts frames of simulated shrinking until the size reaches the middle object's x scale;
		// going from 1.0 down to 0.5 at 0.997 takes 231 frames. Setting timerInc to 1/count then
		// makes the timer hit 1 on that frame.
		int maxCount = 5000;
		int count = 0;
		double targetOrthoSize = GetComponent<Camera> ().orthographicSize;
		while (targetOrthoSize> stages [stage].middleObject.transform.localScale.x && count < maxCount ) {
			targetOrthoSize *= speed;
			count++;
		}
		if (count >= maxCount) {
			Debug.LogError ("Infinite Loop - targetOrthoSize not set");
		}
		Debug.Log ("Frames to target ortho size...:" + count);
		timer = 0;
		timerInc = 1.0 / count;
	}
}
