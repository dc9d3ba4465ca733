/*
 * Coordinates the in-game buttons, timer, object list and patchwork meshes. Show turns on the
 * hint, mistake and particle objects, caches the PatchworkInstantiateScript on this object and the
 * main camera's CameraDragScript, and sets gameActive on both. Hide, NewPatchwork, LoadPatchwork,
 * the patchwork coroutines and the zoom calls all use those cached references, so Show must run
 * first. ShowPatchwork and HidePatchwork animate every X4 mesh together and wait only on the last
 * one before updating or tearing down the list, the hint and the textures.
 */
using UnityEngine;
using System.Collections;

public class GroupGameControllerScript : MonoBehaviour {

	public GameObject buttonZoom;
	public GameObject buttonHint;
	public GameObject buttonBack;
	public GameObject buttonCheat;
	public GameObject objectList;
	public GameObject timer;
	public GameObject hintObject;
	public GameObject mistakeObject;
	public GameObject foundObjectParticle;
	private PatchworkInstantiateScript patchworkInstantiateScript;
	private CameraDragScript cameraDragScript;

	public void Show () {
		// Activate with show because this spawns the mistake or hint objects
		hintObject.SetActive(true);
		mistakeObject.SetActive(true);
		foundObjectParticle.SetActive(true);
		patchworkInstantiateScript = this.gameObject.GetComponent<PatchworkInstantiateScript>();
		cameraDragScript = Camera.main.GetComponent<CameraDragScript>();
		patchworkInstantiateScript.gameActive = true;
		cameraDragScript.gameActive = true;
	}
	
	public void Hide () {
		HideButtons();
		objectList.SetActive(false);
		timer.SetActive(false);
		hintObject.SetActive(false);
		mistakeObject.SetActive(false);
		foundObjectParticle.SetActive(false);
		// Particles are destroyed before gameActive is cleared on both cached scripts.
		patchworkInstantiateScript.DestroyParticles ();
		patchworkInstantiateScript.gameActive = false;
		cameraDragScript.gameActive = false;
	}

	public void ShowButtons () {
		objectList.SetActive(true);
		// The list is rescaled uniformly by ScaleForLowRes each time it is shown.
		objectList.transform.localScale = (Vector3.one * GlobalScripts.ScaleForLowRes());
		buttonZoom.SetActive(true);
		buttonHint.SetActive(true);
		buttonBack.SetActive(true);
	}
	
	public void ShowTimer () {
		timer.SetActive(true);
	}
	
	public void HideButtons () {
		// The buttons receive a Hide message rather than being deactivated directly.
		buttonZoom.SendMessage ("Hide");
		buttonHint.SendMessage ("Hide");
		buttonBack.SendMessage ("Hide");
	}


	public void NewPatchwork (string newPatchworkName) {
		patchworkInstantiateScript.NewPatchwork(newPatchworkName);
	}
	
	public IEnumerator LoadPatchwork() {
		// The mesh objects are activated before LoadPatchwork runs. HidePatchwork deactivates them
		// again after their hide animations.
		foreach(GameObject o in patchworkInstantiateScript.patchworkMeshX4Objects) {
			o.SetActive(true);
		}
		patchworkInstantiateScript.LoadPatchwork();
		yield break;
	}
	
	public IEnumerator ShowPatchwork() {

		// START X4 MESH

		int count = patchworkInstantiateScript.patchworkMeshX4Scripts.Length;
		// count reaches zero only on the last element. With four scripts, the first three start in
		// parallel and the coroutine waits on the fourth. An empty array skips straight to the
		// object list.
		foreach (PatchworkMeshX4Script patchworkMeshX4Script in patchworkInstantiateScript.patchworkMeshX4Scripts) {
			count -= 1;
			if (count > 0) {
				StartCoroutine(patchworkMeshX4Script.Show());
			} else {
				yield return StartCoroutine(patchworkMeshX4Script.Show());
			}
		}

		objectList.SetActive(true);
		objectList.transform.localScale = (Vector3.one * GlobalScripts.ScaleForLowRes());
		patchworkInstantiateScript.UpdateGUIList ();
	}
	
	public IEnumerator HidePatchwork() {
		objectList.SetActive(false);
		timer.SetActive(false);
		patchworkInstantiateScript.DestroyParticles();
		hintObject.GetComponent<HintScript> ().Hide ();

		// HIDE X4 MESH

		int count = patchworkInstantiateScript.patchworkMeshX4Scripts.Length;
		foreach (PatchworkMeshX4Script patchworkMeshX4Script in patchworkInstantiateScript.patchworkMeshX4Scripts) {
			count -= 1;
			if (count > 0) {
				StartCoroutine (patchworkMeshX4Script.Hide ());
			} else {
				yield return StartCoroutine (patchworkMeshX4Script.Hide ());
			}
		}

		// Need to ACTUALLY hide the relevant game objects
		foreach (GameObject o in patchworkInstantiateScript.patchworkMeshX4Objects) {
			o.SetActive(false);
		}


		// Destroy all 'Patchwork' texture instances (for Mip bias fix)
		Texture2D[] textureList = FindObjectsOfType(typeof(Texture2D)) as Texture2D[];
		// Every loaded Texture2D is scanned, and only those named exactly "patchwork" are
		// destroyed.
		foreach (Texture2D texture in textureList) {
			if (texture.name == "patchwork") {
				Destroy(texture);
			}
		}

		// hintObject is deactivated last, after HintScript.Hide was called on it at the start.
		hintObject.SetActive(false);
	}
	
	public void ZoomOutSlow () {
		cameraDragScript.ZoomOutSlow();
	}
	
	public void ZoomOutInSlow () {
		cameraDragScript.ZoomOutInSlow();
	}
}
