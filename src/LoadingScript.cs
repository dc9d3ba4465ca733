/*
 * Shows each splash object in turn for two seconds, deactivating the previous one as the next
 * appears, then loads GameScene asynchronously. The last splash stays active while the scene
 * loads.
 */
using UnityEngine;
using System.Collections;

public class LoadingScript : MonoBehaviour
{
	public GameObject[] splashObjects;

	private IEnumerator Start ()
	{
		GameObject lastSplashObject = null;
		foreach (GameObject splashObject in splashObjects) {
			if (lastSplashObject != null) {
				lastSplashObject.active = false;
			}

			Debug.Log ("SplashObject:" + splashObject);
			splashObject.active = true;
			
			yield return new WaitForSeconds (2f);

			lastSplashObject = splashObject;
		}

		AsyncOperation async = Application.LoadLevelAsync ("GameScene");

		yield return async;

		Debug.Log ("Loading complete");
	}
}
