/*
 * Shows the credits screen. Show widens the background, slides the text items on, waits for the
 * last one, then starts a looping particle effect and shows the OK button. Hide slides the items
 * off, narrows the background and lets the particles run down before turning them off.
 */
using UnityEngine;
using System.Collections;

public class GroupCreditsControllerScript : MonoBehaviour {

	public Transform groupGlobal;
	public GameObject creditsBackground;
	public TextMesh[] creditsTextItem;
	public GameObject puzzleCompletionParticle;
	public GameObject buttonOK;
	
	public IEnumerator Show() {
		creditsBackground.SetActive(true);
		Vector3 scale = Vector3.one;
		float timer = 0;
		while (timer < 1.0f) {
			timer += Time.deltaTime;
			if (timer >= 1.0f) {
				timer = 1.0f;
			}
			scale.x = GlobalScripts.EaseInOut(timer);
			creditsBackground.transform.localScale = scale;
			yield return 0;
		}

		// Show all game objects
		int i = 0;
		// All but the last item start sliding at once, each passed 0.3 times its index, so four
		// items get 0, 0.3, 0.6 and 0.9. After the loop, i indexes the last item, so the array
		// needs at least one entry.
		for (i = 0; i < creditsTextItem.Length - 1; i++) {
			creditsTextItem[i].gameObject.SetActive (true);
			StartCoroutine (creditsTextItem [i].GetComponent<SlideSuccessItemScript> ().SlideOn (0.3f * i));
		}
		// last one needs to wait fully before going to the next end goal
		creditsTextItem[i].gameObject.SetActive (true);
		yield return StartCoroutine (creditsTextItem [i].GetComponent<SlideSuccessItemScript> ().SlideOn (0.3f * i));

		puzzleCompletionParticle.SetActive (true);
		ParticleSystem ps = puzzleCompletionParticle.GetComponent<ParticleSystem> ();
		var psmain = ps.main;
		// Looping is switched on here and switched off in Hide, so the effect keeps emitting while
		// the credits stay open.
		psmain.loop = true;
		ps.Clear ();
		ps.Play();
		buttonOK.SetActive(true);
	}
	
	public IEnumerator Hide () {
		if (buttonOK.active) {
			buttonOK.SendMessage ("Hide");
		}

		ParticleSystem ps = puzzleCompletionParticle.GetComponent<ParticleSystem> ();
		var psmain = ps.main;
		psmain.loop = false;

		int i = 0;
		for (i = 0; i < creditsTextItem.Length - 1; i++) {
			StartCoroutine (creditsTextItem [i].GetComponent<SlideSuccessItemScript> ().SlideOff ());
		}
		yield return StartCoroutine (creditsTextItem [i].GetComponent<SlideSuccessItemScript> ().SlideOff ());

		Vector3 scale = Vector3.one;
		float timer = 1.0f;
		while (timer > 0) {
			timer -= Time.deltaTime * 1.5f;
			if (timer < 0.0f) {
				timer = 0.0f;
			}
			scale.x = GlobalScripts.EaseInOut(timer);
			creditsBackground.transform.localScale = scale;
			yield return 0;
		}

		for (i = 0; i < creditsTextItem.Length; i++) {
			creditsTextItem[i].gameObject.SetActive (false);
		}

		creditsBackground.SetActive(false);

		// The effect stays active for one more second after looping stops, and then
		// DeactivateParticles switches it off.
		StartCoroutine (DeactivateParticles ());
	}

	public IEnumerator DeactivateParticles() {
		yield return new WaitForSeconds (1.0f);
		puzzleCompletionParticle.SetActive(false);	
	}

	void PressedOK() {
		groupGlobal.SendMessage ("JumpToTitle", transform.name);
	}
}
