// Stand-in for the Unity engine: Input, Time, Application, PlayerPrefs, Resources, Random, Screen and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { P, F2, Escape, JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton8 }

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
		static Dictionary<string, string[]> buttons;
		static string buttonsPath;

		internal static void Press(string key) { key = key.ToLowerInvariant(); if (held.Add(key)) nextDown.Add(key); }
		internal static void Release(string key) { key = key.ToLowerInvariant(); if (held.Remove(key)) nextUp.Add(key); }

		internal static void NewFrame()
		{
			down.Clear(); down.UnionWith(nextDown); nextDown.Clear();
			up.Clear(); up.UnionWith(nextUp); nextUp.Clear();
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear();
			buttons = null;
		}

		static string Name(KeyCode k)
		{
			string s = k.ToString();
			if (s.StartsWith("JoystickButton")) return "joystick button " + s.Substring(14);
			return s.ToLowerInvariant();
		}

		/// <summary>
		/// A key name Unity doesn't know gives false in these string forms, unlike Unity, which
		/// throws an ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { name = name.ToLowerInvariant(); return held.Contains(name) || down.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(string name) { return up.Contains(name.ToLowerInvariant()); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }

		static string[] Keys(string button)
		{
			if (buttons == null || buttonsPath != Engine.InputSettingsPath) {
				buttons = new Dictionary<string, string[]>();
				buttonsPath = Engine.InputSettingsPath;
				if (buttonsPath != null && File.Exists(buttonsPath)) {
					foreach (string line in File.ReadAllLines(buttonsPath)) {
						int i = line.IndexOf('=');
						if (i <= 0) continue;
						string[] keys = line.Substring(i + 1).Split(',');
						for (int k = 0; k < keys.Length; k++) keys[k] = keys[k].Trim();
						buttons[line.Substring(0, i).Trim()] = keys;
					}
				}
			}
			string[] r;
			return buttons.TryGetValue(button, out r) ? r : new string[0];
		}

		/// <summary>
		/// A button missing from the settings file has no keys, so these give false, while Unity
		/// throws for a button that is not set up.
		/// </summary>
		public static bool GetButton(string button) { foreach (string k in Keys(button)) if (GetKey(k)) return true; return false; }
		public static bool GetButtonDown(string button) { foreach (string k in Keys(button)) if (GetKeyDown(k)) return true; return false; }
		public static bool GetButtonUp(string button) { foreach (string k in Keys(button)) if (GetKeyUp(k)) return true; return false; }

		// the axes are a gamepad's; there is none
		public static float GetAxisRaw(string axis) { return 0f; }
		/// <summary>
		/// Always empty here, while Unity lists the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelStart); } }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.LoadLevelAtFrameEnd(name); }
		public static string loadedLevelName { get { return Engine.levelName; } }
		/// <summary>
		/// Unlike Unity, this does not end the player; it only sets a flag and prints a line.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; Engine.Out.WriteLine("quit"); }

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsLinux()) return RuntimePlatform.LinuxPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.WindowsPlayer;
			}
		}

		// there is no renderer: the screenshot is a blank placeholder file
		public static void CaptureScreenshot(string filename) { File.WriteAllBytes(filename, new byte[0]); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedPath;

		static Dictionary<string, string> Values()
		{
			if (values == null || loadedPath != Engine.PlayerPrefsPath) {
				values = new Dictionary<string, string>();
				loadedPath = Engine.PlayerPrefsPath;
				if (loadedPath != null && File.Exists(loadedPath)) {
					foreach (string line in File.ReadAllLines(loadedPath)) {
						int i = line.IndexOf('=');
						if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
					}
				}
			}
			return values;
		}

		/// <summary>
		/// Each set rewrites the whole file at once, while Unity holds changes until Save is called
		/// or the application quits.
		/// </summary>
		static void Set(string key, string value)
		{
			Values()[key] = value;
			if (loadedPath == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "=" + kv.Value.Replace("\\", "\\\\").Replace("\n", "\\n"));
			File.WriteAllLines(loadedPath, lines);
		}

		internal static void Reset() { values = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		/// <summary>
		/// A value stored by SetString that parses as an integer comes back here, while Unity keeps
		/// each key's type and returns the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue)
		{
			string s;
			int v;
			return Values().TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string s;
			return Values().TryGetValue(key, out s) ? s : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Resources
	{
		// like Unity, loading the same path again gives the same object
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Reset() { loaded.Clear(); }

		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type;
			Object o;
			if (!loaded.TryGetValue(key, out o)) {
				o = Find(path, type);
				if (o != null) loaded[key] = o;
			}
			return o;
		}

		static Object Find(string path, Type type)
		{
			if (type == null || type == typeof(GameObject) || type == typeof(Object)) {
				GameObject p = Engine.LoadPrefab(path);
				if (p != null || type == typeof(GameObject)) return p;
			}
			if (type == null || type == typeof(TextAsset) || type == typeof(Object)) {
				TextAsset t = LoadText(path);
				if (t != null || type == typeof(TextAsset)) return t;
			}
			// sounds, materials and textures are blank placeholders named after the path
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(AudioClip) || (type == null && path.StartsWith("Audio/"))) return new AudioClip { name = name };
			if (type == typeof(Material) || (type == null && name.EndsWith("Mat"))) return new Material { name = name };
			if (type == typeof(Texture)) return new Texture { name = name };
			return null;
		}

		static TextAsset LoadText(string path)
		{
			if (Engine.ResourcesPath == null) return null;
			string full = Path.Combine(Engine.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			List<string> found = new List<string>(Directory.GetFiles(dir, file + ".*"));
			if (File.Exists(full)) found.Insert(0, full);
			found.RemoveAll(f => f.EndsWith(".meta") || Path.GetFileNameWithoutExtension(f) != file && f != full);
			if (found.Count == 0) return null;
			found.Sort(StringComparer.Ordinal);
			return new TextAsset(File.ReadAllText(found[0])) { name = file };
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();

		public static int seed { set { rng = new System.Random(value); } }
		public static float value { get { return (float)rng.NextDouble(); } }
		/// <summary>
		/// The result stays below max because NextDouble is under 1, whereas Unity's float Range
		/// can return max itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		internal static int w, h;
		static bool full;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get { return full; } set { full = value; } }
		/// <summary>
		/// A fixed 1920 by 1080 here, while Unity reports the display's actual mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }
		/// <summary>
		/// This takes effect at once here, while Unity switches resolution when the current frame
		/// ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; full = fullscreen; }

		internal static void Reset() { w = 960; h = 600; full = false; }
		static Screen() { Reset(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine(message); }
		internal static void LogError(object message) { Engine.Out.WriteLine(message); }
	}
}
