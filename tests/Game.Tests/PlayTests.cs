using System;
using System.IO;
using UnityEngine;
using Xunit;

// Drives the game as the start program does: its scene and prefab builders, the repo's data and
// input settings, a save (a fresh one unless named), frames of 1/60 s; a scene opens with its first frame.
static class Play {
	public const float FRAME = 1f / 60;

	public static StringWriter Start(string scene, string prefs = null) {
		StringWriter log = new StringWriter();
		Engine.Reset();
		Engine.Out = log;
		// the game manager outlives scenes; Reset destroys it but its singleton field stays
		GameManager.GM = null;
		GameManager.I = null;
		string root = Program.Root();
		Engine.ResourcesPath = Path.Combine(root, "src", "Resources");
		Engine.PlayerPrefsPath = prefs ?? Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId);
		if (prefs == null) {
			File.Delete(Engine.PlayerPrefsPath);
		}
		Engine.InputSettingsPath = Path.Combine(root, "player", "input.txt");
		Scenes.Register();
		Prefabs.Register();
		if (scene != null) {
			Engine.LoadScene(scene);
			Engine.Frame(FRAME);
		}
		return log;
	}

	public static void Run(float seconds) {
		Program.Run(seconds);
	}

	public static void Key(string key) {
		Engine.Press(key);
		Run(FRAME);
		Engine.Release(key);
		Run(FRAME);
	}
}

[Collection("Engine")]
public class PlayTests
{
	[Fact]
	public void TitleOptionsWorldMapAndGrassLandTurnLoop()
	{
		StringWriter log = Play.Start("TitleMenu");
		Play.Run(1);
		// the slot prompt, then the main menu
		Play.Key("space");
		Assert.Contains("text PLAY: <PLAY>", log.ToString());
		Assert.Contains("text OPTIONS: OPTIONS", log.ToString());
		Assert.Contains("text EXIT: EXIT", log.ToString());

		Play.Key("down");
		Play.Key("space");
		Assert.Contains("text MUSIC: <MUSIC: ON>", log.ToString());
		Assert.Contains("text LANGUAGE: LANGUAGE: ENGLISH", log.ToString());
		Assert.Contains("text BACK: BACK", log.ToString());
		// BACK, then PLAY
		Play.Key("up");
		Play.Key("space");
		Play.Key("space");

		// the title fades out, the world map fades in and scrolls to GrassLand
		Play.Run(8);
		Assert.Contains("scene WorldmapScene", log.ToString());
		Assert.Equal(MAP_ID.GRASSLAND, GameManager.I.currentMap);
		Play.Key("space");
		Play.Run(3);
		Assert.Contains("scene GameScene", log.ToString());

		// Accelerate runs the intro at 20x (the bubbles confirm themselves) until the first block falls
		Engine.Press("tab");
		for (int i = 0; i < 12 * 60 && GameSim.I.mode != MODE.MODE_BLOCK_FALL; i++) {
			Engine.Frame(Play.FRAME);
		}
		Engine.Release("tab");
		Assert.Contains("text BubbleText(Clone): " + MsgUtils.I.Msg("baselevel.1.commander.check"), log.ToString());
		Assert.Equal(MODE.MODE_BLOCK_FALL, GameSim.I.mode);
		Assert.NotNull(BlockField.currentBlock);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void F1ShowsTheFrameRate()
	{
		StringWriter log = Play.Start("TitleMenu");
		Play.Key("f1");
		Play.Run(1);
		Assert.Contains("text GUIFPS: 60 FPS", log.ToString());
	}

	[Fact]
	public void WKeyTurnsTheGlobeByRadians()
	{
		StringWriter log = Play.Start("WorldmapScene");
		// the opening scroll to GrassLand
		Play.Run(6);
		Assert.False(Worldmap.I.isScrolling);
		Transform globe = GameObject.Find("Worldmap").transform;
		Quaternion before = globe.rotation;

		// 0.4 a second, in radians
		Engine.Press("w");
		Play.Run(1);
		Engine.Release("w");

		Assert.InRange(2 * Math.Acos((globe.rotation * Quaternion.Inverse(before)).w), 0.38, 0.42);
		Assert.DoesNotContain("exception", log.ToString());
	}
}
