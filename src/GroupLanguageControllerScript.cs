/*
 * Shows the language picker, activating one button per frame. Each language method can be reached
 * by name through SendMessage; it switches Language to its two-letter code and then returns to the
 * title through Done. Escape returns the same way without changing the language, but only while
 * groupActive is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GroupLanguageControllerScript : MonoBehaviour {

	public Transform groupGlobal;
	public GameObject textHeader;
	public GameObject[] buttonLanguage;
	private bool groupActive;

	public IEnumerator Show() {
		textHeader.SetActive(true);
		foreach(GameObject button in buttonLanguage) {
			button.SetActive(true);
			yield return null;
		}
		// This is set only after every button has been activated and is cleared as the first step
		// of Hide, so escape is ignored during either transition.
		groupActive = true;
	}
	
	public IEnumerator Hide () {
		groupActive = false;
		foreach(GameObject button in buttonLanguage) {
			button.SendMessage("Hide");
			yield return null;
		}
		textHeader.SetActive(false);
	}

	void EN() {
		Language.SwitchLanguage ("EN");
		Done ();
	}

	void FR() {
		Language.SwitchLanguage ("FR");
		Done ();
	}
	
	void ES() {
		Language.SwitchLanguage ("ES");
		Done ();
	}
	
	void DE() {
		Language.SwitchLanguage ("DE");
		Done ();
	}
	
	void IT() {
		Language.SwitchLanguage ("IT");
		Done ();
	}
	
	void NL() {
		Language.SwitchLanguage ("NL");
		Done ();
	}
	
	void ZH() {
		Language.SwitchLanguage ("ZH");
		Done ();
	}

	void JA() {
		Language.SwitchLanguage ("JA");
		Done ();
	}

	void KO() {
		Language.SwitchLanguage ("KO");
		Done ();
	}

	void RU() {
		Language.SwitchLanguage ("RU");
		Done ();
	}
	
	void PL() {
		Language.SwitchLanguage ("PL");
		Done ();
	}

	void PT() {
		Language.SwitchLanguage ("PT");
		Done ();
	}

	void SV() {
		Language.SwitchLanguage ("SV");
		Done ();
	}

	void DA() {
		Language.SwitchLanguage ("DA");
		Done ();
	}

	void HU() {
		Language.SwitchLanguage ("HU");
		Done ();
	}

	void SR() {
		Language.SwitchLanguage ("SR");
		Done ();
	}

	void AR() {
		Language.SwitchLanguage ("AR");
		Done ();
	}

	void RO() {
		Language.SwitchLanguage ("RO");
		Done ();
	}

	void CS() {
		Language.SwitchLanguage ("CS");
		Done ();
	}

	void BG() {
		Language.SwitchLanguage ("BG");
		Done ();
	}

	void Done() {
		// Sends JumpToTitle to groupGlobal with this object's name, whether the call came from a
		// language choice or from escape.
		groupGlobal.SendMessage ("JumpToTitle", transform.name);
	}

	void Update() {
		if (groupActive && Input.GetKeyDown ("escape")) {
			Debug.Log("Triggered via escape:" + this);
			Done ();
		}
	}
}
