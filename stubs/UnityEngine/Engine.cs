// Stand-in for the Unity player loop (not part of Unity's API): what the host and tests call to build scenes,
// run frames and feed input. It keeps the engine's rules: Awake at the first activation, OnEnable/OnDisable,
// Start before the first Update, coroutines, messages found by reflection, Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waitFor;
		internal int resumeFrame;
		internal bool done, stopped;
	}

	public static class Engine
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>> ();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]> ();
		static string pendingScene;
		static bool loading;
		static float fixedTime;
		internal static int frame;
		internal static List<AsyncOperation> sceneOperations = new List<AsyncOperation> ();

		public static bool quit;
		public static List<string> reports = new List<string> ();
		public static List<string> errors = new List<string> ();
		public static string resourcesRoot = System.IO.Path.Combine (AppContext.BaseDirectory, "Resources");
		public static string prefsFile;

		public static void Report (string line) { reports.Add (line); }

		public static void Reset ()
		{
			foreach (Object o in Object.live.ToList ()) DestroyNow (o);
			Object.live.Clear ();
			coroutines.Clear ();
			destroyQueue.Clear ();
			sceneOperations.Clear ();
			pendingScene = null;
			quit = false;
			reports.Clear ();
			errors.Clear ();
			frame = 0;
			fixedTime = 0;
			Time.time = 0;
			Input.Clear ();
			Seed (0);
			SetScreen (1024, 768);
			PlayerPrefs.Reload ();
			Debug.unityLogger.logEnabled = true;
		}

		public static void RegisterScene (string name, Action build) { scenes[name] = build; }

		public static void LoadScene (string name)
		{
			foreach (GameObject go in Object.live.OfType<GameObject> ().Where (g => g.transform.parent == null && !g.keptOnLoad).ToList ())
				DestroyNow (go);
			foreach (Object o in Object.live.Where (o => !(o is GameObject) && !(o is Component)).ToList ())
				DestroyNow (o);
			// As when the engine loads a scene: the whole scene is built first, then each active
			// behaviour wakes in the order it was created.
			loading = true;
			try {
				scenes[name] ();
			} finally {
				loading = false;
			}
			foreach (MonoBehaviour mb in Object.live.OfType<MonoBehaviour> ().ToList ())
				if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) Activate (mb);
		}

		internal static void RequestScene (string name) { pendingScene = name; }

		public static void MarkPrefab (GameObject go) { go.prefab = true; }

		public static void Seed (int seed) { Random.generator = new System.Random (seed); }
		public static void SetScreen (int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetMouse (float x, float y) { Input.mouse = new Vector3 (x, y, 0); }
		public static void SetMouseButton (int button, bool held) { Input.hostButtons[button] = held; }
		public static void SetTouch (int fingerId, float x, float y) { Input.SetTouch (fingerId, new Vector2 (x, y)); }
		public static void LiftTouch (int fingerId) { Input.LiftTouch (fingerId); }
		public static void PressKey (string name) { Input.keysPressed.Add (name); }
		public static void SetScroll (float amount) { Input.scroll = amount; }

		public static void Pause (bool paused) { SendToAll ("OnApplicationPause", paused); }
		public static void QuitApplication ()
		{
			SendToAll ("OnApplicationQuit", null);
			PlayerPrefs.Save ();
		}

		static void SendToAll (string message, object arg)
		{
			foreach (MonoBehaviour mb in Object.live.OfType<MonoBehaviour> ().Where (m => m.awoken).ToList ())
				if (!mb.destroyed) Call (mb, message, arg, false);
		}

		public static void Wait (float seconds)
		{
			int frames = (int)Math.Round (seconds / Time.deltaTime);
			for (int i = 0; i < frames && !quit; i++) Frame ();
		}

		public static void Frame ()
		{
			frame++;
			Time.time += Time.deltaTime;
			Input.BeginFrame ();
			foreach (MonoBehaviour mb in Running ())
				if (!mb.started && Running (mb)) {
					mb.started = true;
					Call (mb, "Start", null, false);
				}
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f) {
				fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Running ())
					if (mb.started && Running (mb)) Call (mb, "FixedUpdate", null, false);
			}
			// This loop has no LateUpdate pass, unlike Unity, which calls LateUpdate on each
			// behaviour after Update and coroutines.
			foreach (MonoBehaviour mb in Running ())
				if (mb.started && Running (mb)) Call (mb, "Update", null, false);
			StepCoroutines ();
			// OnGUI runs once per frame here, whereas Unity calls it at least twice a frame, once
			// for layout and once for repaint.
			foreach (MonoBehaviour mb in Running ())
				if (mb.started && Running (mb)) Call (mb, "OnGUI", null, false);
			EndOfFrame ();
			Input.EndFrame ();
		}

		static List<MonoBehaviour> Running () { return Object.live.OfType<MonoBehaviour> ().Where (Running).ToList (); }
		static bool Running (MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy; }

		static void EndOfFrame ()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToList ())
				if (d.Value <= Time.time + 1e-6f) {
					destroyQueue.Remove (d);
					DestroyNow (d.Key);
				}
			if (pendingScene != null) {
				string s = pendingScene;
				pendingScene = null;
				LoadScene (s);
				foreach (AsyncOperation op in sceneOperations) op.isDone = true;
				sceneOperations.Clear ();
			}
		}

		// Life cycle

		internal static void ComponentAdded (Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !loading && c.gameObject.activeInHierarchy) Activate (mb);
		}

		static void Activate (MonoBehaviour mb)
		{
			if (!mb.awoken) {
				mb.awoken = true;
				Call (mb, "Awake", null, false);
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call (mb, "OnEnable", null, false);
		}

		internal static void ActivationChanged (GameObject root, bool wasActive)
		{
			bool now = root.activeInHierarchy;
			if (now != wasActive && !loading) Visit (root, root, now);
		}

		static void Visit (GameObject go, GameObject root, bool now)
		{
			if (go != root && !go.selfActive) return;
			// As in the engine, a particle system set to play on awake plays when its object becomes active.
			foreach (ParticleSystem ps in go.components.OfType<ParticleSystem> ())
				if (now && ps.playOnAwake) ps.Play ();
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour> ().ToList ()) {
				if (mb.destroyed) continue;
				if (now) Activate (mb);
				else {
					StopCoroutines (mb);
					if (mb.awoken && mb.enabled) Call (mb, "OnDisable", null, false);
				}
			}
			foreach (Transform child in go.transform.children.ToList ()) Visit (child.gameObject, root, now);
		}

		internal static void DestroyLater (Object obj, float delay)
		{
			if (ReferenceEquals (obj, null)) return;
			destroyQueue.Add (new KeyValuePair<Object, float> (obj, Time.time + delay));
		}

		/// <summary>
		/// DestroyNow calls only OnDisable and no OnDestroy, unlike Unity, which calls OnDestroy on
		/// each destroyed behaviour that had been awoken.
		/// </summary>
		static void DestroyNow (Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null && obj is Component && !(obj is Transform)) {
				Component c = (Component)obj;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					StopCoroutines (mb);
					if (mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Call (mb, "OnDisable", null, false);
				}
				c.gameObject.components.Remove (c);
			}
			if (go != null) {
				if (go.activeInHierarchy) {
					go.selfActive = false;
					ActivationChanged (go, true);
				}
				foreach (GameObject g in go.transform.Tree ().ToList ()) {
					foreach (Component c in g.components) {
						c.destroyed = true;
						Object.live.Remove (c);
					}
					g.destroyed = true;
					Object.live.Remove (g);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove (go.transform);
			}
			obj.destroyed = true;
			Object.live.Remove (obj);
		}

		// Messages

		public static bool Call (MonoBehaviour mb, string name, object arg, bool withArgument)
		{
			MethodInfo m = Find (mb.GetType (), name, arg, withArgument);
			if (m == null) return false;
			try {
				object result = m.Invoke (mb, m.GetParameters ().Length == 1 ? new object[] { arg } : null);
				if (result is IEnumerator) StartCoroutine (mb, (IEnumerator)result);
			} catch (TargetInvocationException e) {
				LogException (e.InnerException);
			}
			return true;
		}

		static MethodInfo Find (Type type, string name, object arg, bool withArgument)
		{
			string key = type.FullName + "." + name;
			MethodInfo[] all;
			if (!methodCache.TryGetValue (key, out all)) {
				List<MethodInfo> list = new List<MethodInfo> ();
				for (Type t = type; t != null && t != typeof (MonoBehaviour); t = t.BaseType)
					list.AddRange (t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where (mi => mi.Name == name && mi.GetParameters ().Length <= 1));
				methodCache[key] = all = list.ToArray ();
			}
			if (withArgument || arg != null) {
				foreach (MethodInfo m in all) {
					ParameterInfo[] p = m.GetParameters ();
					if (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType (arg))) return m;
				}
			}
			return all.FirstOrDefault (m => m.GetParameters ().Length == 0);
		}

		internal static void LogException (Exception e)
		{
			errors.Add (e.ToString ());
			Console.Error.WriteLine ("Exception: " + e);
		}

		// Coroutines

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because " + owner.name + " is inactive");
				return null;
			}
			Coroutine c = new Coroutine { routine = routine, owner = owner };
			coroutines.Add (c);
			Step (c);
			return c;
		}

		internal static void StopCoroutines (MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.Where (c => c.owner == (object)owner).ToList ()) {
				c.stopped = true;
				coroutines.Remove (c);
			}
		}

		static void Step (Coroutine c)
		{
			bool more;
			try {
				more = c.routine.MoveNext ();
			} catch (Exception e) {
				LogException (e);
				more = false;
			}
			if (c.stopped) return;
			if (!more) {
				c.done = true;
				coroutines.Remove (c);
				foreach (Coroutine w in coroutines.Where (w => w.waitFor == c).ToList ()) {
					w.waitFor = null;
					w.resumeFrame = frame;
					Step (w);
				}
				return;
			}
			object y = c.routine.Current;
			c.waitFor = y;
			c.resumeFrame = frame + 1;
			WaitForSeconds ws = y as WaitForSeconds;
			if (ws != null) c.waitFor = Time.time + ws.seconds;
		}

		static bool Ready (Coroutine c)
		{
			if (c.waitFor is float) return Time.time + 1e-5f >= (float)c.waitFor;
			if (c.waitFor is Coroutine) return ((Coroutine)c.waitFor).done;
			if (c.waitFor is AsyncOperation) return ((AsyncOperation)c.waitFor).isDone;
			// Any other yielded value resumes on the next frame after Update; in Unity, a
			// WaitForEndOfFrame resumes in the same frame, after rendering.
			return frame >= c.resumeFrame;
		}

		static void StepCoroutines ()
		{
			foreach (Coroutine c in coroutines.ToList ()) {
				if (c.stopped || c.done || !coroutines.Contains (c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
					StopCoroutines (c.owner);
					continue;
				}
				if (Ready (c)) Step (c);
			}
		}

		// Instantiate

		internal static Object Clone (Object original)
		{
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : original as GameObject;
			if (source == null) {
				Object copy = (Object)Activator.CreateInstance (original.GetType (), true);
				CopyFields (original, copy, new Dictionary<object, object> ());
				copy.name = original.name;
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object> ();
			GameObject clone = CloneTree (source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToList ())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields (pair.Key, pair.Value, map);
			if (clone.activeInHierarchy) ActivationChanged (clone, false);
			return comp != null ? (Object)map[comp] : clone;
		}

		static GameObject CloneTree (GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject (source.name) { tag = source.tag, layer = source.layer, selfActive = source.selfActive };
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) {
				go.transform.SetParent (parent, false);
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where (c => !(c is Transform))) {
				Component copy = (Component)Activator.CreateInstance (c.GetType (), true);
				go.Attach (copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CloneTree (child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields (object from, object to, Dictionary<object, object> map)
		{
			// Copies every instance field, private and non-serialized ones included, whereas
			// Unity's Instantiate copies only serialized fields and leaves the rest at their
			// initial values.
			for (Type t = from.GetType (); t != null && t != typeof (MonoBehaviour) && t != typeof (Behaviour) && t != typeof (Component) && t != typeof (Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue (from);
					object mapped;
					if (v != null && map.TryGetValue (v, out mapped)) v = mapped;
					f.SetValue (to, v);
				}
			Renderer r = to as Renderer;
			if (r != null) r.ShareMaterial ();
			MeshFilter mf = to as MeshFilter;
			if (mf != null) mf.ShareMesh ();
		}
	}
}
