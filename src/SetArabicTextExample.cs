/*
 * At start, shows the inspector text in a GUIText twice for comparison: raw, and after
 * ArabicFixer.
 */
using UnityEngine;

using ArabicSupport;

public class SetArabicTextExample: MonoBehaviour {
	public string text;
	
	void Start () {
		gameObject.GetComponent<GUIText> ().text = 
			"This sentence (wrong display):\n" + text + "\n\n" +
			"Will appear correctly as:\n" + ArabicFixer.Fix (text, false, false);
	}
	void Update () {	
	}
}
