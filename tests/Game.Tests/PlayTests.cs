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

	// the game scene of a level as the world map opens it: the kept game manager holds the map
	public static StringWriter StartLevel(MAP_ID id) {
		StringWriter log = Start(null);
		new GameObject("GameManager").AddComponent<GameManager>();
		GameManager.I.currentMap = id;
		BlockLevel.grid = null;
		GunUtils.I = null;
		Engine.LoadScene("GameScene");
		return log;
	}

	public static void Run(float seconds) {
		Program.Run(seconds);
	}

	public static bool SameShape(int[][] a, int[][] b) {
		return a.Length == b.Length && a.Zip(b, (x, y) => x.SequenceEqual(y)).All(s => s);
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

	// GrassLand played through at 20x (tab: the bubbles confirm themselves). Each falling block goes
	// where it lets the player's gun walk farthest without closing in on a drone, each shot is aimed
	// by the drawn trajectory at a foe in view (the Gundian once it fights), else the gun is muted;
	// z and 1 answer the mute and safe tutorials.
	[Fact]
	public void GrassLandFromTheSafeTutorialThroughTheBossToTheTitle()
	{
		UnityEngine.Random.seed = 6;
		StringWriter log = Play.Start("GameScene");
		Engine.Press("tab");
		DropBlock placed = null;
		bool safed = false, unsafed = false, boss = false;
		for (int f = 0; f < 6000 && Application.loadedLevelName == "GameScene"; f++) {
			Gun player = GunUtils.I.FindByLabel("Player");
			boss |= GameManager.I.state == GAME_STATE.BOSS;
			if (!safed && BlockField.currentBlock != null && InputGame.I.unsafeLocked && !ItemBar.safeIsLocked) {
				Play.Key("z");
				safed = true;
			} else if (safed && !unsafed && !InputGame.I.unsafeLocked) {
				Play.Key("1");
				unsafed = true;
			} else if (GameSim.I.mode == MODE.MODE_BLOCK_FALL && BlockField.currentBlock != null && BlockField.currentBlock != placed) {
				placed = BlockField.currentBlock;
				Place(placed, player);
			} else if (GameSim.I.mode == MODE.MODE_GUNS_AIMING && InputGame.I.actionLocked && !InputGame.I.action2Locked) {
				Play.Key("z");
			} else if (GameSim.I.mode == MODE.MODE_GUNS_AIMING && !InputGame.I.actionLocked) {
				Play.Key(GunUtils.I.current == null || Aim(GunUtils.I.current) || InputGame.I.action2Locked ? "space" : "z");
			} else {
				Engine.Frame(Play.FRAME);
			}
		}
		foreach (string key in new string[] { "computer.safe1", "computer.safe2.done", "computer.safe3.done", "gundian.welcome", "computer.gundianhit_1", "computer.demoend" }) {
			Assert.Contains(MsgUtils.I.Msg("baselevel.1." + key), log.ToString());
		}
		Assert.Contains(MsgUtils.I.Msg("computer.tip.item.terrainblock"), log.ToString());
		Assert.True(boss);
		Assert.Equal("TitleMenu", Application.loadedLevelName);
		Assert.DoesNotContain("exception", log.ToString());
	}

	static bool Solid(int x, int y, HashSet<Vector2> add)
	{
		return !BlockField.IsPassable(x, y) || add.Contains(new Vector2(x, y)) || Item.PickItemAt(x, y) != null;
	}

	// the gun's walk by BlockField.IsGunPassable, 10 a step; much less for a cell of the next
	// round's moves next to a drone (a drone that meets a gun blows up the level)
	static float Walk(Gun g, HashSet<Vector2> add)
	{
		int x = g.GetGX(), y = g.GetGY();
		float score = 0;
		for (int i = 0; i < 24; i++) {
			while (Solid(x, y, add)) y++;
			while (y > 1 && !Solid(x, y - 1, add)) y--;
			if (i > 0) score += 10;
			if (i <= 4 && GunUtils.I.guns.Any(d => d.isEnemy && d.charType == CHAR_TYPE.DRONE && Math.Abs(x - d.GetGX()) <= 1 && Math.Abs(y - d.GetGY()) <= 1)) score -= 400;
			if (!Solid(x + 1, y, add)) {
				x++;
			} else if (!Solid(x + 1, y + 1, add) && !Solid(x, y + 1, add)) {
				x++;
				y++;
			} else {
				break;
			}
		}
		return score;
	}

	// tries each turn and column of the view; an item goes onto the gun
	static void Place(DropBlock block, Gun player)
	{
		float best = float.MinValue;
		int[][] bestShape = null;
		int bestX = 0;
		for (int r = 0; r < 4; r++, BlockField.BF.RotateRight()) {
			for (int x = BlockField.GetGridX(); x < BlockField.GetGridX() + BlockField.GRID_WIDTH; x++) {
				HashSet<Vector2> cells = new HashSet<Vector2>();
				for (int i = 0; i < block.GetShapeWidth(); i++) {
					for (int j = 0; j < block.GetShapeHeight(); j++) {
						if (block.IsShape(i, j)) {
							cells.Add(new Vector2(x + i, block.GetGY() + j));
						}
					}
				}
				if (cells.Any(c => c.x >= BlockField.GetGridX() + BlockField.GRID_WIDTH || !BlockField.IsPassable((int)c.x, (int)c.y))) continue;
				while (cells.All(c => c.y > 2 && BlockField.IsPassable((int)c.x, (int)c.y - 1))) cells = new HashSet<Vector2>(cells.Select(c => c - new Vector2(0, 1)));
				float s = block.isItem ? -Math.Abs(x - player.GetGX()) : Walk(player, cells) - cells.Max(c => c.y) * 0.5f - Math.Abs(x - player.GetGX() - 3) * 0.2f;
				if (s > best) {
					best = s;
					bestShape = block.shape;
					bestX = x;
				}
			}
		}
		for (int r = 0; r < 4 && !Play.SameShape(block.shape, bestShape); r++) {
			BlockField.BF.RotateRight();
		}
		while (block.GetGX() > bestX) BlockField.BF.MoveLeft();
		while (block.GetGX() < bestX) BlockField.BF.MoveRight();
		while (BlockField.currentBlock == block) BlockField.BF.MoveDown();
	}

	// sets the angle whose trajectory ends nearest a foe; true when it hits one or an item
	static bool Aim(Gun g)
	{
		List<Gun> foes = GunUtils.I.guns.FindAll(e => e.isEnemy && e.GetGX() >= BlockField.GetGridX() && (e.charType != CHAR_TYPE.GUNDIAN || GameManager.I.state == GAME_STATE.BOSS));
		float best = float.MaxValue;
		int bestAngle = g.GetAngleID();
		for (int a = 1; a < GunUtils.I.gunAngles.Length; a++) {
			g.SetAngle(a);
			Vector2 t = g.DrawTrajectory();
			float cost = t == Vector2.zero ? 1e6f : foes.Count > 0 ? foes.Min(e => Math.Abs(e.GetGX() - t.x) + Math.Abs(e.GetGY() - t.y)) : -t.x;
			if (Math.Abs(t.x - g.GetGX()) <= 1 && Math.Abs(t.y - g.GetGY()) <= 1) cost += 1e5f;
			if (cost < best) {
				best = cost;
				bestAngle = a;
			}
		}
		g.SetAngle(bestAngle);
		Vector2 hit = g.DrawTrajectory();
		return best == 0 || Item.PickItemAt((int)hit.x, (int)hit.y) != null;
	}
}

// Plays the SpaceShip level from the title as a player would: Action confirms the bubbles, each
// block the tutorial asks for is turned like its blinking ghost and dropped on the spot it marks,
// and each shot goes at the first angle whose drawn arc ends on an item or the TNT.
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
		for (int turn = 0; ghost != null && turn < 4 && !Play.SameShape(block.shape, ghost.shape); turn++) {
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

	// sweeps the angles, then fires at one whose arc ends on an item or the TNT, the next one on
	// each try, so a shot that misses is not fired again
	static void Shoot(Gun gun, int tries) {
		List<int> hits = new List<int>();
		for (int angle = 1; angle < GunUtils.I.gunAngles.Length; angle++) {
			Turn(gun, angle);
			Vector2 target = gun.DrawTrajectory();
			Block b = BlockField.GetBlockFromCell((int)target.x, (int)target.y);
			if (Item.PickItemAt((int)target.x, (int)target.y) != null || (b != null && b.tileID == (int)FRAME.TNT)) {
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
