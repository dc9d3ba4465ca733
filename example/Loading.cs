// The Loading scene: the splash screens shown one after the other, then GameScene is loaded.
using UnityEngine;

public static class Loading
{
	public static void Build ()
	{
		GameObject camera = new GameObject ("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ().orthographicSize = 1;
		camera.transform.position = new Vector3 (0, 0, -10);

		// The Loading object stays inactive while its script receives the splash list, then
		// SetActive (true) wakes it with the list already set.
		GameObject loading = new GameObject ("Loading");
		loading.SetActive (false);
		loading.AddComponent<LoadingScript> ().splashObjects = new GameObject[] { Splash ("SplashStudio", "splash-studio"), Splash ("SplashPublisher", "splash-publisher") };
		loading.SetActive (true);
	}

	/// <summary>
	/// Each splash is returned inactive with a one-name sprite list; nothing in this file activates
	/// it.
	/// </summary>
	static GameObject Splash (string name, string spriteName)
	{
		GameObject splash = new GameObject (name);
		splash.SetActive (false);
		splash.AddComponent<tk2dSprite> ().spriteNames = new string[] { spriteName };
		return splash;
	}
}
