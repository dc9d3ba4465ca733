/*
 * Spins this object about its z axis. A drag by the finger that touchTracker maps to id 0 turns
 * the object directly. On release it keeps spinning at the drag's averaged angular speed, and that
 * speed then decays toward a slow idle spin. Button and puzzle-piece events raise
 * buttonCaptureCount, which blocks dragging while something else holds the touch. RotateStop halts
 * this and eases the rotation back to identity, and RotateStart resumes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RotateTitleScript : MonoBehaviour {
	/// <summary>
	/// Above zero while buttons or puzzle pieces are captured; the drag branch only runs at zero.
	/// </summary>
	private int buttonCaptureCount = 0;
	private bool lastPressed;

	private Vector3 initialPosition;
	private Quaternion initialRotation;

	private float[] averageMovement;
	private float[] averageTime;
	private int currentFrame;
	private  int totalFrames = 10;

	public  TouchTracker touchTracker;
	private bool rotate = true;
	private float rotateSpeed = 2.5f;

	private void Awake() {
		averageMovement = new float[totalFrames];
		averageTime = new float[totalFrames];
	}

	void  Update() {
		if (rotate) {
			Vector3 currentMousePos = Vector3.zero;
			bool isTouching = false;
			bool touchBegan = false;
			foreach (Touch touch in Input.touches) {
				if (touchTracker.GetFingerId(touch.fingerId) == 0) {
					currentMousePos = touch.position;
					isTouching = true;
					touchBegan = touch.phase == TouchPhase.Began;
					break;
				}
			}

			if (buttonCaptureCount == 0 && isTouching) {
					if (touchBegan) {
						initialRotation = transform.localRotation;
						initialPosition = GetComponent<Camera>().ScreenToViewportPoint(currentMousePos);
						// Centres viewport coordinates on the screen middle and scales x by aspect
						// so both axes share units; e.g. viewport (0.75, 0.5) at aspect 1.78
						// becomes (0.44, 0).
						initialPosition.x -= 0.5f;
						initialPosition.x *= GetComponent<Camera>().aspect;
						initialPosition.y -= 0.5f;
						currentFrame = 0;
					} else {
						Vector3 currentPosition = GetComponent<Camera>().ScreenToViewportPoint(currentMousePos);
						currentPosition.x -= 0.5f;
						currentPosition.x *= GetComponent<Camera>().aspect;
						currentPosition.y -= 0.5f;
						// Both points lie in the z=0 plane, so FromToRotation gives a turn about
						// z; composing it with the rotation at touch start makes the object follow
						// the finger's angle around the screen centre.
						Quaternion moveValue = initialRotation * Quaternion.FromToRotation(currentPosition, initialPosition);
						averageMovement[currentFrame] = moveValue.eulerAngles.z - transform.localRotation.eulerAngles.z;
						// Wraps the per-frame change into -180..180 so crossing 0/360 isn't read
						// as nearly a full turn; e.g. 5 minus 350 gives -345, stored as 15.
						if (averageMovement[currentFrame] > 180) {
							averageMovement[currentFrame] -= 360f;
						}else if (averageMovement[currentFrame] < -180) {
							averageMovement[currentFrame] += 360f;
						}
						averageTime[currentFrame] = Time.deltaTime;
						transform.localRotation = moveValue;
						currentFrame++;
						if (currentFrame >= totalFrames) {
							currentFrame = 0;
						}
					}
					lastPressed = true;
			}else {
				if (lastPressed) {
					float moveTotal = 0;
					float timeTotal = 0;
					for(int i=0;i<totalFrames;i++) {
						moveTotal += averageMovement[i];
						timeTotal += averageTime[i];
						averageMovement[i] = 0;
						averageTime[i] = 0;
					}
					// Summed degrees over summed seconds gives degrees per second, clamped to
					// ±400; if the buffered time is 0.05 s or less, the old speed stays. The
					// buffers are zeroed so the next drag averages only its own frames.
					if (timeTotal > 0.05f) {
						rotateSpeed = moveTotal / timeTotal;
						rotateSpeed = Mathf.Clamp(rotateSpeed, -400f, 400f);
					}
					lastPressed = false;
				}
				transform.Rotate(0,0,rotateSpeed * Time.deltaTime);
			}
			// Runs every frame, dragging or not: speeds beyond ±5 move 2.5% of the way toward
			// ±2.49, e.g. 400 becomes about 390.1; speeds within ±5 are left alone.
			if (rotateSpeed > 5f) {
				rotateSpeed = Mathf.Lerp(rotateSpeed, 2.49f, 0.025f);
			}else if (rotateSpeed < -5f) {
				rotateSpeed = Mathf.Lerp(rotateSpeed, -2.49f, 0.025f);
			}
		}
	}

	public void RotateStart() {
		rotate = true;
	}

	public IEnumerator RotateStop() {
		rotate = false;
		Quaternion originalRotation = transform.rotation;
		float timer = 0;
		while (timer < 1.0f) {
			timer += Time.deltaTime * 0.5f;
			if (timer > 1f) {
				timer = 1f;
			}
			float curveTimer = GlobalScripts.EaseInOut(timer);
			transform.rotation = Quaternion.Slerp(originalRotation, Quaternion.identity, curveTimer);
			yield return null;
		}
	}

	private void  OnEnable() {
		ButtonScript.buttonCaptureEvent += onButtonCaptureEvent;
		ButtonScript.buttonReleaseEvent += onButtonReleaseEvent;
		PuzzleGamePieceScript.puzzleGrabEvent += onPuzzleGrabEvent;
		PuzzleGamePieceScript.puzzleReleaseEvent += onPuzzleReleaseEvent;
	}

	private void  OnDisable() {
		ButtonScript.buttonCaptureEvent -= onButtonCaptureEvent;
		ButtonScript.buttonReleaseEvent -= onButtonReleaseEvent;
		PuzzleGamePieceScript.puzzleGrabEvent -= onPuzzleGrabEvent;
		PuzzleGamePieceScript.puzzleReleaseEvent -= onPuzzleReleaseEvent;
	}

	private void  onButtonCaptureEvent(ButtonScript source) {
		buttonCaptureCount++;
	}

	private void  onButtonReleaseEvent(ButtonScript source) {
		buttonCaptureCount--;
	}

	private void onPuzzleGrabEvent() {
		buttonCaptureCount++;

	}
	private void onPuzzleReleaseEvent() {
		buttonCaptureCount--;
	}

}
