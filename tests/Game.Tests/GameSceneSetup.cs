using System.IO;
using UnityEngine;

// Starts the engine stand-in as the start program does, with a fresh save, and opens the game
// scene on the save's map (GrassLand) after one frame, so the level is built.
static class GameSceneSetup
{
	public static StringWriter Start(string prefs = null)
	{
		Engine.Reset();
		StringWriter log = new StringWriter();
		Engine.Out = log;
		DirectoryInfo root = new DirectoryInfo(System.AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(root.FullName, "src", "Game.csproj"))) {
			root = root.Parent;
		}
		Engine.ResourcesPath = Path.Combine(root.FullName, "src", "Resources");
		Engine.InputSettingsPath = Path.Combine(root.FullName, "player", "input.txt");
		Engine.PlayerPrefsPath = prefs ?? Path.GetTempFileName();
		Scenes.Register();
		Prefabs.Register();
		Engine.LoadScene("GameScene");
		Engine.Frame(1f / 60);
		return log;
	}
}
