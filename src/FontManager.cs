/*
 * Picks currentFont from fontList by matching each font's name against the language entry
 * "FONTGROUP", at Start and on a ChangedLanguage message. If no font matches, currentFont keeps
 * its previous value.
 */
using UnityEngine;

public class FontManager : MonoBehaviour {

    public Font[] fontList;

    public Font currentFont;

	void Start () {
		SwitchCurrentFont ();
	}

	void ChangedLanguage (LanguageCode code) {
		SwitchCurrentFont ();
	}

    public void SwitchCurrentFont()
    {
        string chosenFontGroup = Language.GetUnfixed("FONTGROUP");
        foreach (Font item in fontList)
        {
            if (item.name == chosenFontGroup)
            {
                currentFont = item;
                break;
            }
        }
    }

    void SetFont(string fontGroup)
    {
        foreach (Font item in fontList)
        {
        }

    }
	
	void Update () {
	
	}
}
