// Plays the engine's part in place of Unity's player: sets the stand-in's paths, registers the
// scene and prefab builders (Scenes.cs, Prefabs.cs), opens the title menu and runs frames of 1/60 s
// for the commands read from standard input, one a line:
//   KEY            presses that key for one frame: press, a frame, release, a frame
//   hold KEY SECS  holds the key down for that much game time, then releases it (one more frame)
//   wait SECS      runs frames for that much game time
//   show           prints every active object
//   # ...          a comment
// No frames run while the program waits for a line, so game time stands still between commands
// and piped input plays the same as typed input. A one-frame press reaches the scripts that read a
// key going down (menus, rotation, bubbles); those that poll a held key every 0.1 s (moving a
// falling block) need `hold KEY 0.1`, and fades and flights need a `wait`.
// It stops at the end of its input or when the game calls Application.Quit. The save (PlayerPrefs)
// goes to the file named by the environment variable PLAYER_PREFS, else player-prefs.txt in the
// temp folder, so it lasts from run to run as a player's would. RANDOM_SEED, when set, seeds the
// engine's Random, so that the same input plays the same game again.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program {
	const float FRAME = 1f / 60;

	static void Main() {
		string root = Root();
		Engine.ResourcesPath = Path.Combine(root, "src", "Resources");
		Engine.PlayerPrefsPath = Environment.GetEnvironmentVariable("PLAYER_PREFS")
			?? Path.Combine(Path.GetTempPath(), "player-prefs.txt");
		Engine.InputSettingsPath = Path.Combine(AppContext.BaseDirectory, "input.txt");
		string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
		if (seed != null) {
			UnityEngine.Random.seed = int.Parse(seed);
		}
		Scenes.Register();
		Prefabs.Register();
		Engine.LoadScene("TitleMenu");

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) {
				continue;
			}
			switch (w[0]) {
			case "wait":
				Run(Seconds(w[1]));
				break;
			case "hold":
				Engine.Press(w[1]);
				Run(Seconds(w[2]));
				Engine.Release(w[1]);
				Run(FRAME);
				break;
			case "show":
				Engine.Show();
				break;
			default:
				Engine.Press(w[0]);
				Run(FRAME);
				Engine.Release(w[0]);
				Run(FRAME);
				break;
			}
		}
	}

	static float Seconds(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// runs frames for that much game time, at least one
	internal static void Run(float seconds) {
		int frames = Math.Max(1, (int)Math.Round(seconds / FRAME));
		for (int i = 0; i < frames && !Engine.QuitRequested; i++) {
			Engine.Frame(FRAME);
		}
	}

	// the repository's root: the first folder above the executable (or the current folder) that
	// holds src/Game.csproj
	internal static string Root() {
		foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() }) {
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
				if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj"))) {
					return d.FullName;
				}
			}
		}
		return Directory.GetCurrentDirectory();
	}
}
