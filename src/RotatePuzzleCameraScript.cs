/*
 * Spins this camera slowly around z until MatchBackgroundRotation runs. Update then eases the
 * rotation from where it stood to mainCamera's local rotation, and the orthographic size to 17.65,
 * over about 3.7 seconds. OnEnable resets the blend, so re-enabling starts the spin again from the
 * current size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RotatePuzzleCameraScript : MonoBehaviour {
	
	
	
	private Quaternion initialMatch;
	public Transform mainCamera;
	
	private float matchBackground;
	
	private Camera thisCamera;
	private float initialOrthographicSize;
	
	public RotatePuzzleCameraScript () {
		
	}
	
	// Use this for initialization
	void OnEnable() {

		matchBackground = 0;
		thisCamera = gameObject.GetComponent<Camera>();
		initialOrthographicSize = thisCamera.orthographicSize;
		

	}
	
	// Update is called once per frame
	void Update () {
		
		// While no match is running, the camera turns at −2.5° per second.
		if (matchBackground == 0) {
			transform.Rotate (0,0,-2.5f*Time.deltaTime);
		}
		else {

			float smoothMatch = GlobalScripts.EaseInOut (matchBackground);

			transform.localRotation = Quaternion.Lerp (initialMatch, mainCamera.localRotation, smoothMatch);
			thisCamera.orthographicSize = Mathf.Lerp (initialOrthographicSize, 17.65f, smoothMatch);
			

		}
		
	}
	
	
	public IEnumerator MatchBackgroundRotation () {
		
		initialMatch = transform.localRotation;

		while (matchBackground < 1) {

			// The blend grows at 0.27 per second and is clamped at 1. Update keeps applying the
			// final value after the coroutine ends.
			matchBackground += Time.deltaTime*0.27f;
			if (matchBackground >= 1) {
				matchBackground = 1;				
			}
			yield return null;
		}

		
	}

	
}
