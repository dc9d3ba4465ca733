// Stand-in for Unity's drawing, physics, sound, particles and resources (UnityEngine, UnityEngine.UI): each
// keeps its state and draws or plays nothing; the host prints what they show and what sounds.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;
		public Rect rect = new Rect (0, 0, 1, 1);
		public RenderTexture targetTexture;
		public float nearClipPlane = 0.3f;

		public static Camera main {
			get { return Object.live.OfType<Camera> ().FirstOrDefault (c => c.tag == "MainCamera" && c.IsFindable ()); }
		}

		public float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }

		public Vector3 ScreenToViewportPoint (Vector3 p)
		{
			return new Vector3 ((p.x - rect.x * Screen.width) / (rect.width * Screen.width), (p.y - rect.y * Screen.height) / (rect.height * Screen.height), p.z);
		}

		Vector3 ViewportToWorld (Vector3 v)
		{
			Vector3 local = new Vector3 ((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint (Vector3 p) { return ViewportToWorld (ScreenToViewportPoint (p)); }
		public Ray ViewportPointToRay (Vector3 v) { return new Ray (ViewportToWorld (new Vector3 (v.x, v.y, nearClipPlane)), transform.rotation * Vector3.forward); }
		public Ray ScreenPointToRay (Vector3 p) { return ViewportPointToRay (ScreenToViewportPoint (p)); }

		public Vector3 WorldToScreenPoint (Vector3 w)
		{
			Vector3 local = Quaternion.Inverse (transform.rotation) * (w - transform.position);
			float vx = local.x / (2f * orthographicSize * aspect) + 0.5f, vy = local.y / (2f * orthographicSize) + 0.5f;
			return new Vector3 ((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, local.z);
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Find never gives null here, whatever the name; Unity gives null for a shader it doesn't
		/// have.
		/// </summary>
		public static Shader Find (string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material (Shader shader) { this.shader = shader; name = shader != null ? shader.name : "material"; }
		public Material (Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
	}

	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { RGB24, ARGB32, RGBA32 }

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
		public Texture2D (int width, int height, TextureFormat format, bool mipChain) : this (width, height) { }
		/// <summary>
		/// No pixels are kept: SetPixel and Apply do nothing here, where Unity writes the pixels
		/// and uploads them.
		/// </summary>
		public void SetPixel (int x, int y, Color c) { }
		public void Apply () { }

		// A PNG's size is in its header: width and height, big-endian, at bytes 16 and 20.
		public bool LoadImage (byte[] data)
		{
			// Only a PNG is accepted and only its size is read; Unity's LoadImage also takes JPG
			// and decodes the pixels.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public static class ImageConversion
	{
		public static bool LoadImage (Texture2D tex, byte[] data) { return tex.LoadImage (data); }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture (int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString (bytes); } }
	}

	public static class Resources
	{
		public static T Load<T> (string path) where T : Object { return Load (path, typeof (T)) as T; }

		public static Object Load (string path, Type type)
		{
			string dir = Path.Combine (Engine.resourcesRoot, Path.GetDirectoryName (path) ?? "");
			if (!Directory.Exists (dir)) return null;
			string file = Directory.GetFiles (dir).OrderBy (f => f).FirstOrDefault (f => Path.GetFileNameWithoutExtension (f) == Path.GetFileName (path));
			if (file == null) return null;
			byte[] data = File.ReadAllBytes (file);
			Object asset;
			if (file.EndsWith (".png")) {
				Texture2D t = new Texture2D (0, 0);
				t.LoadImage (data);
				asset = t;
			} else asset = new TextAsset { bytes = data };
			asset.name = Path.GetFileName (path);
			return type.IsInstanceOfType (asset) ? asset : null;
		}

		public static void UnloadAsset (Object asset) { }
		/// <summary>
		/// Unloading finishes at once and frees nothing here; in Unity the operation completes over
		/// later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets () { return new AsyncOperation { isDone = true }; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		Mesh ownMesh;
		bool shared;
		public Mesh mesh {
			get {
				if (ownMesh == null) ownMesh = new Mesh ();
				else if (shared) ownMesh = new Mesh { vertices = ownMesh.vertices, uv = ownMesh.uv, triangles = ownMesh.triangles };
				shared = false;
				return ownMesh;
			}
		}
		public Mesh sharedMesh { get { return ownMesh; } }
		internal void ShareMesh () { shared = true; }
	}

	public class Renderer : Component
	{
		Material ownMaterial;
		bool shared;
		public bool enabled = true;

		// Like the engine, reading material gives this renderer its own copy of a shared one.
		public Material material {
			get {
				if (ownMaterial == null) ownMaterial = new Material ((Shader)null);
				else if (shared) ownMaterial = new Material (ownMaterial);
				shared = false;
				return ownMaterial;
			}
			set { ownMaterial = value; shared = true; }
		}
		public Material sharedMaterial { get { return ownMaterial; } }
		internal void ShareMaterial () { shared = true; }
	}

	public class MeshRenderer : Renderer { }

	public class Font : Object
	{
		public Material material;
		public Font (string name) { this.name = name; material = new Material ((Shader)null) { name = name }; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1;
		public float offsetZ;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public static class GUI
	{
		public static void DrawTexture (Rect position, Texture image) { }
	}

	// The engine calls OnGUI once a frame, for the repaint event.
	public enum EventType { Repaint }

	public class Event
	{
		public static Event current = new Event ();
		public EventType type = EventType.Repaint;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Any collider but a BoxCollider never reports a hit here, unlike Unity's physics.
		/// </summary>
		public virtual bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit ();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// Slab test in the box's own space, under its transform's position, rotation and scale.
		public override bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit ();
			Vector3 s = transform.lossyScale;
			if (!enabled || !gameObject.activeInHierarchy || s.x * s.y * s.z == 0) return false;
			Vector3 o = transform.InverseTransformPoint (ray.origin);
			Vector3 d = transform.InverseTransformPoint (ray.origin + ray.direction) - o;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 }, hi = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (dd[i]) < 1e-9f) {
					if (oo[i] < lo[i] || oo[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
				tmin = Math.Max (tmin, Math.Min (t1, t2));
				tmax = Math.Min (tmax, Math.Max (t1, t2));
			}
			if (tmax < tmin || tmax < 0) return false;
			return Vector3.Distance (transform.TransformPoint (o + d * Math.Max (tmin, 0)), ray.origin) <= maxDistance;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name) { this.name = name; }
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip (name); }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play ()
		{
			// isPlaying stays true until Stop, even after a clip that doesn't loop would have
			// ended; in Unity it turns false when the clip finishes.
			isPlaying = true;
			Engine.Report ("sound: " + (clip != null ? clip.name : "(none)"));
		}
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip oneShot) { Engine.Report ("sound: " + (oneShot != null ? oneShot.name : "(none)")); }
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			internal ParticleSystem system;
			public bool loop { set { system.looping = value; } }
		}
		internal bool looping = true;
		public bool playOnAwake = true;
		bool playing;
		float started;
		// As with the engine's default duration of 5 s: a system that doesn't loop stops when it is over.
		public bool isPlaying { get { return playing && (looping || Time.time < started + 5); } }
		public bool loop { set { looping = value; } }
		public MainModule main { get { return new MainModule { system = this }; } }
		public void Play () { playing = true; started = Time.time; }
		/// <summary>
		/// Clear does nothing here; Unity's removes the particles that are alive.
		/// </summary>
		public void Clear () { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class RawImage : Behaviour
	{
		public Texture texture;
	}
}
