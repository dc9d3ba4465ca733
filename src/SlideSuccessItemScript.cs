/*
 * Slides an item along local y relative to the rest position recorded in Awake. SlideOn starts it
 * multiplier units below that position and, after an optional delay, eases it up over about a
 * second. SlideOff eases it back down over about two-thirds of a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlideSuccessItemScript : MonoBehaviour {

	/// <summary>
	/// Static, so every instance shares the slide distance.
	/// </summary>
	private static float multiplier = 2f;
	private Vector3 initialPosition;
	private Vector3 slidePosition;

	private void Awake() {
		initialPosition = transform.localPosition;
	}

	public IEnumerator SlideOn(float delay) {
		slidePosition = initialPosition;
		slidePosition.y -= multiplier;
		transform.localPosition = slidePosition;
		if (delay > 0f) {
			yield return new WaitForSeconds(delay);
		}
		float slide = 1f;
		while (slide > 0) {
			slide -= Time.deltaTime;
			if (slide < 0) {
				slide = 0;
			}
			slidePosition = initialPosition;
			slidePosition.y -= GlobalScripts.EaseInOut(slide) * multiplier;
			transform.localPosition = slidePosition;
			yield return null;
		}
	}

	public IEnumerator SlideOff() {
		float slide = 0f;
		while (slide < 1) {
			slide += Time.deltaTime*1.5f;
			if (slide > 1) {
				slide = 1;
			}

			slidePosition = initialPosition;
			slidePosition.y -= GlobalScripts.EaseInOut(slide) * multiplier;
			transform.localPosition = slidePosition;
			yield return null;
		}
	}


}
