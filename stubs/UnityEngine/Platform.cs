// Stand-in for Unity's platform services (UnityEngine): time, random, input, screen, application, logging,
// PlayerPrefs, scene loading and yield instructions. The host sets the input and the screen (see Engine.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		/// <summary>
		/// This is a fixed 1/60 s, unlike Unity, which gives the measured duration of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so every run repeats the same numbers, unlike Unity, which seeds
		/// differently each run.
		/// </summary>
		internal static System.Random generator = new System.Random (0);
		public static int Range (int min, int max) { return max <= min ? min : generator.Next (min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max is never returned, unlike Unity's float Range, which
		/// includes max.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool[] hostButtons = new bool[3];
		static bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		internal static HashSet<string> keysPressed = new HashSet<string> ();
		static HashSet<string> keysDown = new HashSet<string> ();
		internal static float scroll;
		static float frameScroll;
		static Dictionary<int, Vector2> hostTouches = new Dictionary<int, Vector2> ();
		static HashSet<int> lifted = new HashSet<int> ();
		static List<Touch> current = new List<Touch> ();

		internal static void Clear ()
		{
			mouse = Vector3.zero;
			hostButtons = new bool[3];
			held = new bool[3];
			keysPressed.Clear ();
			scroll = 0;
			hostTouches.Clear ();
			lifted.Clear ();
			current.Clear ();
			BeginFrame ();
		}

		internal static void SetTouch (int id, Vector2 p) { hostTouches[id] = p; lifted.Remove (id); }
		internal static void LiftTouch (int id) { lifted.Add (id); }

		internal static void BeginFrame ()
		{
			Dictionary<int, Touch> before = current.ToDictionary (t => t.fingerId);
			current = new List<Touch> ();
			foreach (KeyValuePair<int, Vector2> t in hostTouches) {
				Touch old;
				bool had = before.TryGetValue (t.Key, out old) && old.phase != TouchPhase.Ended;
				TouchPhase phase = lifted.Contains (t.Key) ? TouchPhase.Ended : !had ? TouchPhase.Began : (old.position == t.Value ? TouchPhase.Stationary : TouchPhase.Moved);
				current.Add (new Touch { fingerId = t.Key, position = t.Value, phase = phase });
			}
			bool touching = current.Count > 0 && current.Any (t => t.phase != TouchPhase.Ended);
			if (current.Count > 0) mouse = current[0].position;
			for (int b = 0; b < 3; b++) {
				bool now = hostButtons[b] || (b == 0 && touching);
				down[b] = now && !held[b];
				up[b] = !now && held[b];
				held[b] = now;
			}
			keysDown = new HashSet<string> (keysPressed);
			keysPressed.Clear ();
			frameScroll = scroll;
			scroll = 0;
		}

		internal static void EndFrame ()
		{
			foreach (int id in lifted) hostTouches.Remove (id);
			lifted.Clear ();
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton (int b) { return held[b]; }
		public static bool GetMouseButtonDown (int b) { return down[b]; }
		public static bool GetMouseButtonUp (int b) { return up[b]; }
		public static Touch[] touches { get { return current.ToArray (); } }
		public static int touchCount { get { return current.Count; } }
		public static Touch GetTouch (int i) { return current[i]; }
		/// <summary>
		/// Reads the same per-frame set as GetKeyDown, so it is true only in the frame whose
		/// BeginFrame took the press. In Unity, GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey (string name) { return keysDown.Contains (name); }
		public static bool GetKeyDown (string name) { return keysDown.Contains (name); }
		/// <summary>
		/// Gives 0 for every axis except "Mouse ScrollWheel", unlike Unity, which reads the
		/// project's input axes and throws for an undefined name.
		/// </summary>
		public static float GetAxis (string axis) { return axis == "Mouse ScrollWheel" ? frameScroll : 0; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static int sleepTimeout { get; set; }
		public static Rect safeArea { get { return new Rect (0, 0, width, height); } }
		public static Resolution[] resolutions { get { return new[] { new Resolution { width = width, height = height } }; } }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static int targetFrameRate { get; set; }
		/// <summary>
		/// Always LinuxPlayer, whatever the host runs on, unlike Unity, which reports the actual
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void Quit () { Engine.quit = true; }
		/// <summary>
		/// Passes the URL to Engine.Report instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL (string url) { Engine.Report ("url: " + url); }
		public static AsyncOperation LoadLevelAsync (string name)
		{
			AsyncOperation op = new AsyncOperation ();
			Engine.sceneOperations.Add (op);
			Engine.RequestScene (name);
			return op;
		}
	}

	public class Logger
	{
		public bool logEnabled { get; set; }
	}

	public static class Debug
	{
		public static Logger unityLogger { get; } = new Logger { logEnabled = true };
		public static void Log (object message) { if (unityLogger.logEnabled) Console.Error.WriteLine (message); }
		public static void LogError (object message) { if (unityLogger.logEnabled) Console.Error.WriteLine ("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string> ();

		internal static void Reload ()
		{
			values = (Engine.prefsFile != null && File.Exists (Engine.prefsFile)
				? JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (Engine.prefsFile))
				: null) ?? new Dictionary<string, string> ();
		}

		public static string GetString (string key, string defaultValue = "")
		{
			string v;
			return values.TryGetValue (key, out v) ? v : defaultValue;
		}
		public static void SetString (string key, string value) { values[key] = value; }
		public static bool HasKey (string key) { return values.ContainsKey (key); }
		public static void Save ()
		{
			if (Engine.prefsFile != null) File.WriteAllText (Engine.prefsFile, JsonConvert.SerializeObject (values));
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute (int minLines, int maxLines) { }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent (Type type) { }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) { }
	}

	public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene (string sceneName) { Engine.RequestScene (sceneName); }
	}
}
