using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

// Plays the SpaceShip level from the title as a player would: Action confirms the bubbles, each block the tutorial asks for is turned like its blinking ghost and dropped
// on the spot it marks, and each shot goes at the first angle whose drawn arc ends on an item or
// the TNT.
[Collection("Engine")]
public class SpaceShipPlayTests
{
	[Fact]
	public void SpaceShipPlaysThroughTheCrashToGrassLand()
	{
		UnityEngine.Random.seed = 1;
		StringWriter log = Play.Start("TitleMenu");
		Play.Run(1);
		Play.Key("space");
		Play.Key("space");
		Play.Run(8);
		Play.Key("left");
		Play.Run(2);
		Play.Key("space");
		Play.Run(3);
		Assert.Equal(MAP_ID.SPACE_SHIP, GameManager.I.currentMap);
		Gun player = GunUtils.I.FindByLabel("Player");

		int shots = 0;
		for (int i = 0; i < 60 * 600 && !(Application.loadedLevelName == "GameScene" && GameManager.I.currentMap == MAP_ID.GRASSLAND); i++) {
			bool placing = BlockField.currentBlock != null && GameSim.I.mode == MODE.MODE_BLOCK_FALL && BlockField.BF.desiredPosObserver != null;
			bool aiming = GameSim.I.mode == MODE.MODE_GUNS_AIMING && GunUtils.I.current == player && !Trajectory.locked;
			if ((placing || aiming) && InputGame.I.inputEnabled && !InputGame.I.leftRightLocked) {
				if (placing) {
					Place(BlockField.currentBlock);
				} else {
					Shoot(player, shots++);
				}
			} else if (i % 20 == 0) {
				// Action finishes a bubble's typing, then confirms it
				Play.Key("space");
			}
			Engine.Frame(Play.FRAME);
		}
		// the crew after the crash, in GrassLand
		Play.Run(10);

		Assert.Contains("text BubbleText(Clone): " + MsgUtils.I.Msg("computer.tip.item.ammo"), log.ToString());
		Assert.Contains("text BubbleText(Clone): " + MsgUtils.I.Msg("computer.tip.item.armor"), log.ToString());
		Assert.Contains("sound " + SOUND_ID.ShipCrash, log.ToString());
		Assert.Equal(MAP_ID.GRASSLAND, GameManager.I.currentMap);
		Assert.Equal(2, log.ToString().Split('\n').Count(l => l == "scene GameScene"));
		Assert.Contains("text BubbleText(Clone): " + MsgUtils.I.Msg("baselevel.1.commander.check"), log.ToString());
		Assert.DoesNotContain("exception", log.ToString());
	}

	// turns the block like the tutorial's ghost, if there is one, moves it over the marked spot and
	// holds Action until it lands
	static void Place(DropBlock block) {
		DropBlock ghost = BlockField.BF.GetComponentsInChildren<DropBlock>().FirstOrDefault(d => d != block && !d.isGhost);
		for (int turn = 0; ghost != null && turn < 4 && !Same(block.shape, ghost.shape); turn++) {
			Play.Key("up");
		}
		for (int step = 0; step < 40 && block.GetGX() != (int)BlockField.BF.desiredPos.x; step++) {
			string key = block.GetGX() > BlockField.BF.desiredPos.x ? "left" : "right";
			Engine.Press(key);
			for (int x = block.GetGX(), f = 0; f < 30 && block.GetGX() == x; f++) {
				Engine.Frame(Play.FRAME);
			}
			Engine.Release(key);
			Play.Run(Play.FRAME);
		}
		Engine.Press("space");
		for (int f = 0; f < 600 && BlockField.currentBlock == block; f++) {
			Engine.Frame(Play.FRAME);
		}
		Engine.Release("space");
		Play.Run(Play.FRAME);
	}

	static bool Same(int[][] a, int[][] b) {
		return a.Length == b.Length && a.Zip(b, (x, y) => x.SequenceEqual(y)).All(s => s);
	}

	// sweeps the angles, then fires at one whose arc ends on an item or the TNT, the next one on
	// each try, so a shot that misses is not fired again
	static void Shoot(Gun gun, int tries) {
		List<int> hits = new List<int>();
		for (int angle = 1; angle < GunUtils.I.gunAngles.Length; angle++) {
			Turn(gun, angle);
			Vector2 target = gun.DrawTrajectory();
			Block b = BlockField.GetBlockFromCell((int)target.x, (int)target.y);
			if (Item.PickItemAt((int)target.x, (int)target.y) != null || (b != null && b.tileID == 138)) {
				hits.Add(angle);
			}
		}
		Turn(gun, hits.Count > 0 ? hits[tries % hits.Count] : GunUtils.I.gunAngles.Length - 1);
		Play.Key("space");
	}

	static void Turn(Gun gun, int angle) {
		string key = angle > gun.GetAngleID() ? "up" : "down";
		Engine.Press(key);
		for (int f = 0; f < 600 && gun.GetAngleID() != angle; f++) {
			Engine.Frame(Play.FRAME);
		}
		Engine.Release(key);
		Play.Run(Play.FRAME);
	}
}
