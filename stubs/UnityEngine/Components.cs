// Stand-in for the Unity engine: renderers, meshes, text, cameras, sound and particles keep their values; nothing is drawn or played, what one would see or hear is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { }
		public Material(Material source) { name = source.name; foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Texture : Object { }

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		readonly string content;
		internal TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		Material shared;
		[NonSerialized] Material instance;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public Material sharedMaterial { get { return shared; } set { shared = value; instance = null; } }

		// like Unity, the first read gives this renderer its own copy of the material
		public Material material
		{
			get
			{
				if (instance == null) {
					instance = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" };
					shared = instance;
				}
				return instance;
			}
			set { shared = instance = value; }
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];
		Bounds box;

		public Mesh() { }
		internal Mesh(Mesh m) { name = m.name; verts = m.verts; norms = m.norms; uvs = m.uvs; cols = m.cols; tris = m.tris; box = m.box; }

		// like Unity, the arrays are handed out and taken in as copies
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get { return box; } }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { box = new Bounds(); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts) {
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			box = new Bounds((min + max) * 0.5f, max - min);
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
				n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] Mesh instance;

		// like Unity, the first read gives this object its own copy of the mesh
		public Mesh mesh
		{
			get
			{
				if (instance == null) {
					instance = shared == null ? new Mesh() : new Mesh(shared) { name = shared.name + " Instance" };
					shared = instance;
				}
				return instance;
			}
			set { shared = instance = value; }
		}
	}

	public class GUIElement : Behaviour
	{
		// no font is drawn: the rectangle is estimated from the text, half the font size per character
		public Rect GetScreenRect()
		{
			GUIText t = this as GUIText;
			string s = t != null && t.text != null ? t.text : "";
			int size = t != null && t.fontSize > 0 ? t.fontSize : 16, longest = 0;
			string[] lines = s.Split('\n');
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float w = longest * size * 0.5f, h = lines.Length * size;
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height - h, w, h);
		}
	}

	public class GUIText : GUIElement
	{
		string content = "";

		public Color color = Color.white;
		public int fontSize;
		public Material material;

		public string text
		{
			get { return content; }
			set
			{
				if (value == content) return;
				content = value;
				// one line a change: a line break shows as \n
				if (enabled && go != null && !go.asset && go.activeInHierarchy) Engine.Out.WriteLine("text " + go.name + ": " + (value ?? "").Replace("\n", "\\n"));
			}
		}
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public TransparencySortMode transparencySortMode;
		float fixedAspect = -1f;
		[NonSerialized] internal Vector3 lastPosition, speed;
		[NonSerialized] internal bool tracked;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.SceneObjects())
					if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy) {
						Camera c = g.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height; } set { fixedAspect = value; } }
		/// <summary>
		/// Here pixelRect is always the whole screen, whereas Unity's follows the camera's viewport
		/// rectangle, which this stub has no field for.
		/// </summary>
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
		public Vector3 velocity { get { return speed; } }

		internal void Track(float dt)
		{
			Vector3 p = transform.position;
			speed = tracked && dt > 0f ? (p - lastPosition) / dt : Vector3.zero;
			lastPosition = p;
			tracked = true;
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3((local.x / (2f * h * aspect) + 0.5f) * Screen.width, (local.y / (2f * h) + 0.5f) * Screen.height, local.z);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute, loop;
		public float volume = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] int startFrame;

		// the clips are blank: one that does not loop is over after the frame it started in
		public bool isPlaying { get { return playing && (loop || startFrame == Engine.frame); } }

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			startFrame = Engine.frame;
			Engine.Out.WriteLine("sound " + clip.name);
		}
		public void Stop() { playing = false; }
	}

	public class ParticleSystem : Component
	{
		public float gravityModifier, startLifetime = 5f, emissionRate = 10f, startSize = 1f;
		public Color startColor = Color.white;

		// no particles are drawn, so there are none alive
		public int particleCount { get { return 0; } }
		/// <summary>
		/// Play, Stop and Pause do nothing in this stub, while Unity's start, stop and pause the
		/// emission of particles.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void Pause() { }
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>
		/// Draws nothing here, while Unity draws a box with the text during OnGUI.
		/// </summary>
		public static void Box(Rect position, string text) { }
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static float fogDensity;
		internal static void Reset() { fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogDensity = 0.01f; }
		static RenderSettings() { Reset(); }
	}
}
