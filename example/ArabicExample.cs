// The ArabicExample scene: Arabic text shown raw and fixed on two GUITexts and a TextMesh.
using UnityEngine;

public static class ArabicExample
{
	public static void Build ()
	{
		// The camera is built active at once, since nothing on it needs fields set before it
		// wakes.
		GameObject camera = new GameObject ("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ().orthographicSize = 5;
		camera.transform.position = new Vector3 (0, 0, -10);

		// Each object is made inactive by Inactive, so its components and their text are all in
		// place before SetActive (true) lets the engine wake it.
		GameObject example = Inactive ("SetArabicTextExample", new Vector3 (0.1f, 0.9f, 0));
		example.AddComponent<GUIText> ();
		example.AddComponent<SetArabicTextExample> ().text = "مرحبا بالعالم! هذا نص عربي 123";
		example.SetActive (true);

		GameObject guiText = Inactive ("FixGUITextCS", new Vector3 (0.1f, 0.4f, 0));
		guiText.AddComponent<GUIText> ();
		guiText.AddComponent<FixGUITextCS> ().text = "السَّلَامُ عَلَيْكُمْ 2024";
		guiText.SetActive (true);

		GameObject textMesh = Inactive ("Fix3dTextCS", new Vector3 (0, -3, 0));
		// The TextMesh gets its own MeshRenderer here, as GameScene's Text helper also adds one
		// next to each TextMesh.
		textMesh.AddComponent<TextMesh> ();
		textMesh.AddComponent<MeshRenderer> ();
		textMesh.AddComponent<Fix3dTextCS> ().text = "أهلاً وسهلاً بكم في الألغاز";
		textMesh.SetActive (true);
	}

	/// <summary>
	/// Returns a new object that is already inactive and placed at the given world position; the
	/// caller has to activate it.
	/// </summary>
	static GameObject Inactive (string name, Vector3 position)
	{
		GameObject go = new GameObject (name);
		go.SetActive (false);
		go.transform.position = position;
		return go;
	}
}
