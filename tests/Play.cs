using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Drives the scenes as the host builds them: starts a scene with its own prefs and cloud files, runs
// commands, and clicks objects by name through the camera that shows them.
public static class Play
{
	public static string prefs, cloud;

	public static void Start (string scene = "GameScene", bool keepFiles = false)
	{
		if (!keepFiles) {
			// Empty files, as mktemp makes them: an empty store.
			prefs = Path.GetTempFileName ();
			cloud = Path.GetTempFileName ();
		}
		GlobalSingleton.inst.buttonPriority = 0;
		Host.Start (new[] { scene, "--prefs", prefs, "--cloud", cloud, "--seed", "1" });
	}

	// The title is up: logo, buttons and the puzzle count.
	public static void ToTitle ()
	{
		Start ();
		Run ("wait 6");
	}

	public static void Restart ()
	{
		Host.Stop ();
		Start (keepFiles: true);
		Run ("wait 6");
	}

	public static string Run (string commands)
	{
		return string.Concat (commands.Split ('\n').Select (Host.Execute));
	}

	public static string Screen () { return Host.PrintScreen (); }

	public static GameObject Find (string name)
	{
		return UnityEngine.Object.FindObjectsOfType<GameObject> ().FirstOrDefault (g => g.name == name);
	}

	public static T Get<T> () where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T> (); }

	public static Vector3 ScreenPoint (string name)
	{
		GameObject go = Find (name);
		Assert.True (go != null, name + " is not showing");
		Camera cam = null;
		for (Transform t = go.transform; t != null && cam == null; t = t.parent) cam = t.GetComponent<Camera> ();
		return (cam ?? Camera.main).WorldToScreenPoint (go.transform.position);
	}

	public static void Click (string name, float seconds = 0)
	{
		Vector3 p = ScreenPoint (name);
		Run (FormattableString.Invariant ($"click {p.x} {p.y}"));
		if (seconds > 0) Run (FormattableString.Invariant ($"wait {seconds}"));
	}

	public static SaveDataScript Save { get { return Get<SaveDataScript> (); } }
}
