/*
 * Keeps the screen from sleeping and requests 60 frames per second.
 */
using UnityEngine;

public class SetTargetFramerateScript : MonoBehaviour {
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;
	}
}
