/*
 * A shared object, created on first access to inst, that reads the screen size live from Screen
 * and holds one shared buttonPriority number.
 */
using UnityEngine;

public class GlobalSingleton {

	static GlobalSingleton instance;

	public static GlobalSingleton inst {
		get {
			if (instance == null) {
				instance = new GlobalSingleton ();
			}
			return instance;
		}
	}

	public int screenWidth { get { return Screen.width; } }
	public int screenHeight { get { return Screen.height; } }
	public int buttonPriority;
}
