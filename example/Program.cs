// The console host: does the Unity player's part. It builds the scene's objects in code (one file a scene),
// runs the frames, takes input as typed commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// With no arguments, the Loading scene runs with seed 1 on a 1024x768 screen and no prefs or
	/// cloud file. Any argument that is not an option becomes the scene name, and the last one
	/// wins. --size takes a value like 800x600. An option with no value after it throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static void Start (string[] args)
	{
		string scene = "Loading";
		int seed = 1, width = 1024, height = 768;
		Engine.prefsFile = null;
		iOSBridge.cloudFile = null;
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--prefs": Engine.prefsFile = args[++i]; break;
			case "--cloud": iOSBridge.cloudFile = args[++i]; break;
			case "--seed": seed = int.Parse (args[++i]); break;
			case "--size":
				string[] wh = args[++i].Split ('x');
				width = int.Parse (wh[0]);
				height = int.Parse (wh[1]);
				break;
			default: scene = args[i]; break;
			}
		}
		// Reset comes first, then the screen size and seed; every scene is registered before
		// LoadScene looks one up by name.
		Engine.Reset ();
		Engine.SetScreen (width, height);
		Engine.Seed (seed);
		Engine.RegisterScene ("Loading", Loading.Build);
		Engine.RegisterScene ("GameScene", GameScene.Build);
		Engine.RegisterScene ("ZoomIn", ZoomIn.Build);
		Engine.RegisterScene ("ArabicExample", ArabicExample.Build);
		Engine.LoadScene (scene);
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same way whatever the machine's locale is.
	/// </summary>
	static float F (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	// Runs one command; returns what it prints.
	public static string Execute (string line)
	{
		// Empty entries are dropped, so repeated spaces are fine, and a blank line does nothing.
		string[] w = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		switch (w[0]) {
		case "wait": Engine.Wait (F (w[1])); break;
		// A click is a press frame followed by a release frame at the same point; rclick does the
		// same with button 1.
		case "click":
		case "rclick":
			int button = w[0] == "click" ? 0 : 1;
			Engine.SetMouse (F (w[1]), F (w[2]));
			Engine.SetMouseButton (button, true);
			Engine.Frame ();
			Engine.SetMouseButton (button, false);
			Engine.Frame ();
			break;
		// down, move and up split a drag into single frames; up releases wherever the mouse was
		// last put.
		case "down": Engine.SetMouse (F (w[1]), F (w[2])); Engine.SetMouseButton (0, true); Engine.Frame (); break;
		case "move": Engine.SetMouse (F (w[1]), F (w[2])); Engine.Frame (); break;
		case "up": Engine.SetMouseButton (0, false); Engine.Frame (); break;
		case "touch": Engine.SetTouch (int.Parse (w[1]), F (w[2]), F (w[3])); Engine.Frame (); break;
		case "lift": Engine.LiftTouch (int.Parse (w[1])); Engine.Frame (); break;
		case "scroll": Engine.SetScroll (F (w[1])); Engine.Frame (); break;
		case "key": Engine.PressKey (w[1]); Engine.Frame (); break;
		case "pause": Engine.Pause (true); Engine.Frame (); break;
		case "resume": Engine.Pause (false); Engine.Frame (); break;
		case "cloudchanged":
			GameObject cloud = GameObject.Find ("CloudPlayerPrefs");
			// The message is sent only if the object exists; a frame runs in either case.
			if (cloud != null) cloud.SendMessage ("KeyValueStoreDidChangeCallback", "");
			Engine.Frame ();
			break;
		case "screen": return PrintScreen ();
		// Setting quit stops Main's loop before it reads another line.
		case "quit": Engine.quit = true; break;
		// A known command with too few words throws IndexOutOfRangeException instead of reaching
		// this message.
		default: return "unknown command: " + w[0] + "\n";
		}
		return "";
	}

	public static void Stop () { Engine.QuitApplication (); }

	/// <summary>
	/// Builds the path from the root down, for example "GUI Camera/GroupTitle/ButtonPlay".
	/// </summary>
	static string PathOf (Transform t) { return t.parent == null ? t.name : PathOf (t.parent) + "/" + t.name; }

	/// <summary>
	/// Walks up from t itself and returns the first camera found; objects with no camera above them
	/// fall back to Camera.main.
	/// </summary>
	static Camera CameraOf (Transform t)
	{
		for (Transform a = t; a != null; a = a.parent)
			if (a.GetComponent<Camera> () != null) return a.GetComponent<Camera> ();
		return Camera.main;
	}

	/// <summary>
	/// An inactive object ends the walk for its whole subtree; active objects come out parent
	/// first.
	/// </summary>
	static IEnumerable<GameObject> Walk (GameObject go)
	{
		if (!go.activeInHierarchy) yield break;
		yield return go;
		for (int i = 0; i < go.transform.childCount; i++)
			foreach (GameObject g in Walk (go.transform.GetChild (i).gameObject)) yield return g;
	}

	// Every active object that shows something, with its screen place through the camera that shows it.
	public static string PrintScreen ()
	{
		StringBuilder sb = new StringBuilder ();
		Camera main = Camera.main;
		if (main != null)
			sb.AppendFormat (CultureInfo.InvariantCulture, "camera: size {0:F2} at ({1:F2}, {2:F2}) turned {3:F1}\n", main.orthographicSize, main.transform.position.x, main.transform.position.y, main.transform.eulerAngles.z);
		// Only roots are taken here; Walk reaches every active descendant from them.
		foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject> ().Where (g => g.transform.parent == null))
			foreach (GameObject go in Walk (root)) {
				List<string> shows = new List<string> ();
				float alpha = 1;
				tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite> ();
				if (sprite != null && sprite.enabled) {
					// A sprite's colour alpha takes the place of the default alpha of 1.
					shows.Add ("sprite " + sprite.CurrentSpriteName);
					alpha = sprite.color.a;
				}
				TextMesh text = go.GetComponent<TextMesh> ();
				GUIText guiText = go.GetComponent<GUIText> ();
				UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text> ();
				Renderer renderer = go.GetComponent<Renderer> ();
				string font = text != null && text.font != null ? " font " + text.font.name : "";
				// Newlines are escaped so that each object stays on one output line.
				if (text != null && text.text != "") shows.Add ("text \"" + text.text.Replace ("\n", "\\n") + "\"" + font);
				if (guiText != null && guiText.text != "") shows.Add ("text \"" + guiText.text.Replace ("\n", "\\n") + "\"");
				if (uiText != null && uiText.text != "") shows.Add ("text \"" + uiText.text + "\"");
				MeshFilter filter = go.GetComponent<MeshFilter> ();
				Mesh mesh = null;
				if (renderer != null) {
					// A disabled renderer clears what has been collected so far, but particles and
					// a collider added after this can still make the object print.
					if (!renderer.enabled) shows.Clear ();
					else {
						// The material's alpha is used only when there is no sprite, so a sprite
						// keeps its own colour alpha.
						if (sprite == null) alpha = renderer.sharedMaterial != null ? renderer.sharedMaterial.color.a : 1;
						if (filter != null && text == null && filter.sharedMesh != null && filter.sharedMesh.vertices.Length > 0) {
							Texture tex = renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture : null;
							shows.Add ("mesh" + (tex != null ? " " + tex.name : ""));
							mesh = filter.sharedMesh;
						}
					}
				}
				// A near-zero alpha hides the sprite, text and mesh entries, but not the particles
				// or collider added after this.
				if (alpha <= 0.001f) shows.Clear ();
				ParticleSystem particles = go.GetComponent<ParticleSystem> ();
				if (particles != null && particles.isPlaying) shows.Add ("particles");
				Collider collider = go.GetComponent<Collider> ();
				if (collider != null && collider.enabled) shows.Add ("collider");
				if (shows.Count == 0) continue;
				Camera cam = CameraOf (go.transform);
				if (cam == null) continue;
				Vector3 p = cam.WorldToScreenPoint (go.transform.TransformPoint (CentreOf (collider, filter, text != null)));
				// A GUIText's position is a fraction of the screen.
				if (guiText != null && text == null) p = Vector3.Scale (go.transform.position, new Vector3 (Screen.width, Screen.height, 0));
				Vector2 size = SizeOf (go, collider, filter, text != null);
				// Pixels per world unit. For example, a 768-pixel screen, a camera rect height of
				// 1 and the GUI camera's size of 1 give 384, so a 0.45-wide button prints as 173
				// pixels.
				float pixels = Screen.height * cam.rect.height / (2f * cam.orthographicSize);
				float w = size.x * pixels, h = size.y * pixels;
				// Objects lying wholly off the screen are skipped; a zero size reduces this to a
				// test on the centre point.
				if (p.x + w / 2 < 0 || p.x - w / 2 > Screen.width || p.y + h / 2 < 0 || p.y - h / 2 > Screen.height) continue;
				sb.Append (PathOf (go.transform)).Append (": ").Append (string.Join (", ", shows));
				if (alpha < 0.999f) sb.AppendFormat (CultureInfo.InvariantCulture, " alpha {0:F2}", alpha);
				sb.AppendFormat (CultureInfo.InvariantCulture, " at ({0:F0}, {1:F0})", p.x, p.y);
				if (w > 0) sb.AppendFormat (CultureInfo.InvariantCulture, " size {0:F0}x{1:F0}", w, h);
				// A mesh: the lower-left corner of the part of its texture it shows, and its turn on the screen.
				if (mesh != null) {
					if (mesh.uv.Length > 0) sb.AppendFormat (CultureInfo.InvariantCulture, " uv ({0:F2}, {1:F2})", mesh.uv.Min (u => u.x), mesh.uv.Min (u => u.y));
					// The turn is relative to the camera. Adding 720 keeps the value positive
					// before % 360, and the final % 360 turns 359.96, rounded to 360.0, into 0.
					// For example, an object at 10 degrees under a camera at 350 gives (10 - 350 +
					// 720) % 360 = 20.
					float turn = (float)Math.Round ((go.transform.eulerAngles.z - cam.transform.eulerAngles.z + 720) % 360, 1) % 360;
					if (turn != 0) sb.AppendFormat (CultureInfo.InvariantCulture, " turned {0:F1}", turn);
				}
				sb.Append ('\n');
			}
		// Engine reports are printed once and then cleared, so the next screen command shows only
		// new ones.
		foreach (string r in Engine.reports) sb.Append (r).Append ('\n');
		Engine.reports.Clear ();
		return sb.ToString ();
	}

	static Vector3 CentreOf (Collider collider, MeshFilter filter, bool isText)
	{
		// A box collider's centre wins; otherwise a non-text mesh gives the midpoint of its vertex
		// bounds, and anything else gives the pivot.
		if (collider is BoxCollider) return ((BoxCollider)collider).center;
		if (filter == null || isText || filter.sharedMesh == null || filter.sharedMesh.vertices.Length == 0) return Vector3.zero;
		Vector3[] v = filter.sharedMesh.vertices;
		return (v.Aggregate (Vector3.Min) + v.Aggregate (Vector3.Max)) / 2;
	}

	/// <summary>
	/// The size follows the same order as CentreOf and is multiplied by lossyScale. Mesh extents
	/// are capped at 100 units per axis before scaling; text and objects with no shape get zero.
	/// </summary>
	static Vector2 SizeOf (GameObject go, Collider collider, MeshFilter filter, bool isText)
	{
		Vector3 s = go.transform.lossyScale;
		BoxCollider box = collider as BoxCollider;
		if (box != null) return new Vector2 (Math.Abs (box.size.x * s.x), Math.Abs (box.size.y * s.y));
		if (filter != null && !isText && filter.sharedMesh != null && filter.sharedMesh.vertices.Length > 0) {
			Vector3[] v = filter.sharedMesh.vertices;
			return new Vector2 (Math.Min (v.Max (a => a.x) - v.Min (a => a.x), 100) * Math.Abs (s.x), Math.Min (v.Max (a => a.y) - v.Min (a => a.y), 100) * Math.Abs (s.y));
		}
		return Vector2.zero;
	}
}

public static class Program
{
	public static void Main (string[] args)
	{
		Host.Start (args);
		string line;
		// The loop reads commands until quit is set or input ends, flushing after each one so that
		// output keeps pace with input.
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			Console.Write (Host.Execute (line));
			Console.Out.Flush ();
		}
		Host.Stop ();
	}
}
