/*
 * Fills a TextMesh's text, font and colour each time it is enabled. "STATIC-ARABIC" always shapes
 * staticText with ArabicFixer, and "STATIC" shapes it only when the current language is Arabic.
 * Any other key uses the font manager's current font and looks up its text with Language.Get.
 */
using UnityEngine;

public class LocalizeUnityText : MonoBehaviour
{
	private TextMesh textMesh;
	public FontManager fontManager;
	public string localizationKey;
	[TextArea (3, 10)]
	public string staticText;
	public float size = 1;

	public enum TextColor {
		WHITE,
		RED,
		TRANSPARENT,
		SHADOW
	};
	public TextColor textColor;

	void Awake ()
	{
		textMesh = GetComponent<TextMesh> ();
		// Size scales a base of 0.01, so a size of 2 gives 0.02.
		textMesh.characterSize = 0.01f * size;
		textMesh.offsetZ = -0.01f;
		if (fontManager == null) {
			// Without an assigned manager, the FontManager on the object named GroupGlobal is
			// used.
			fontManager = GameObject.Find ("GroupGlobal").GetComponent<FontManager> ();
		}
	}

	void OnEnable ()
	{
		if (localizationKey == "STATIC-ARABIC") {
			// An empty staticText leaves the mesh's existing text unchanged.
			if (staticText != string.Empty) {
				textMesh.text = ArabicSupport.ArabicFixer.Fix (staticText);
			}
		} else if (localizationKey == "STATIC") {
			if (staticText != string.Empty) {
				if (Language.CurrentLanguage () == LanguageCode.AR) {
					textMesh.text = ArabicSupport.ArabicFixer.Fix (staticText);
				} else {
					textMesh.text = staticText;
				}
			}
		} else {
			textMesh.font = fontManager.currentFont;
			GetComponent<Renderer> ().material = fontManager.currentFont.material;
			if (localizationKey != string.Empty) {
				textMesh.text = Language.Get (localizationKey);
			}
		}
		// WHITE leaves the material colour as it is.
		if (textColor == TextColor.RED) {
			GetComponent<Renderer> ().material.color = Color.red;
		} else if (textColor == TextColor.TRANSPARENT) {
			GetComponent<Renderer> ().material.color = new Color(1, 1, 1, 0.7f);
		} else if (textColor == TextColor.SHADOW) {
			GetComponent<Renderer> ().material.color = new Color(0, 0, 0, 0.9f);
		}
	}
}
