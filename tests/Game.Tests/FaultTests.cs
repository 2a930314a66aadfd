/*
 * Regression tests in four xUnit classes that share the Engine collection with the other suites.
 * Most tests open GrassLand through RuleTests.StartGrassLand, set up one situation with placed
 * blocks, units or built objects, and advance time with Play.Run. They then assert the resulting
 * state and that the engine log holds no "exception". The engine tests start scenes directly with
 * Play.Start and drive input through Engine.Press, Engine.Release and Engine.Frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FieldFaultTests
{
	[Fact]
	public void HitWaterTurnsTheDeepWaterAboveIntoItsSurface()
	{
		StringWriter log = RuleTests.StartGrassLand();
		// Two deep-water cells are stacked at 30,7 and 30,8, and one frame runs before the lower
		// one is hit.
		Block water = RuleTests.Put(BLOCK_TYPE.LIQUID, 30, 7, (int)FRAME.WATER_DEEP);
		RuleTests.Put(BLOCK_TYPE.LIQUID, 30, 8, (int)FRAME.WATER_DEEP);
		Play.Run(Play.FRAME);

		water.Hit(1, null);

		// Only the cell above the hit one turns into surface water, while the hit cell stays deep.
		Assert.Equal((int)FRAME.WATER_TOP, BlockField.GetCell(30, 8).tileID);
		Assert.Equal((int)FRAME.WATER_DEEP, BlockField.GetCell(30, 7).tileID);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void BulletHitsABlockOnlyFromInsideItsCell()
	{
		StringWriter log = RuleTests.StartGrassLand();
		// cell 29,7 covers x 29..30 and y 6..7; (30.5, 7.5) only passes next to it
		Block block = RuleTests.Put(BLOCK_TYPE.STANDARD, 29, 7);

		Assert.Null(Bullet.CheckCollisionFromPos(new Vector3(30.5f, 7.5f, 0), null));
		// Assert.Same checks that the exact placed block comes back, not just some block.
		Assert.Same(block, Bullet.CheckCollisionFromPos(new Vector3(29.5f, 6.5f, 0), null));
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void TwoPlantsGrowingAtOnceBothLetTheFieldGoOn()
	{
		StringWriter log = RuleTests.StartGrassLand();
		// Plants start at columns 26 and 44, and after one frame both wait in objectsToWait.
		Growgine.GrowPlant(26, 7);
		Growgine.GrowPlant(44, 7);
		Play.Run(Play.FRAME);
		Assert.Equal(2, BlockField.I.objectsToWait.Count(o => o.GetComponent<Growgine>() != null));

		Play.Run(4);

		// The null check skips entries whose objects were destroyed while growing.
		Assert.DoesNotContain(BlockField.I.objectsToWait, o => o != null && o.GetComponent<Growgine>() != null);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void BlockInTheTopRowStartsWithoutATopping()
	{
		StringWriter log = RuleTests.StartGrassLand();
		// The top row is the grid height minus one.
		int top = BlockLevel.grid.GetLength(1) - 1;

		Block block = RuleTests.Put(BLOCK_TYPE.STANDARD, 30, top);
		Play.Run(0.5f);

		Assert.False(block.GetComponent<TerrainBlock>().IsOnTop());
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void LoopingSmokeKeepsOnePuffAtItsTarget()
	{
		StringWriter log = RuleTests.StartGrassLand();
		GameObject target = new GameObject("Chimney");
		target.transform.position = new Vector3(30, 10, 0);
		// After 6 s exactly one object with a Smoke component exists, and it lies within half a
		// unit of the chimney's x of 30.
		Smoke.CreateLoop(target, 1);

		// a puff fades in about 84 frames, so this is more than four of them
		Play.Run(6);

		GameObject[] puffs = GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.GetComponent<Smoke>() != null).ToArray();
		Assert.Single(puffs);
		Assert.InRange(puffs[0].transform.position.x, 29.5f, 30.5f);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void CountdownShowsAndCountsDownEverySecondThenHides()
	{
		StringWriter log = RuleTests.StartGrassLand();
		// The GUIText built with Countdown is read directly so the test can follow its text and
		// alpha.
		GUIText text = Prefabs.Text("Countdown", null, 12).With(typeof(Countdown)).guiText;
		Play.Run(0.1f);

		Countdown.I.Show();
		Play.Run(2.5f);
		// After 2.5 s of showing, the text reads 57 and the countdown is fully opaque.
		Assert.Equal("57", text.text);
		Assert.Equal(1f, text.material.color.a);

		Play.Run(60);
		// Sixty more seconds leave it fully transparent.
		Assert.Equal(0f, text.material.color.a);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void EachVertexFollowsItsOwnHandleWithTwoHandlersInTheScene()
	{
		StringWriter log = RuleTests.StartGrassLand();
		GameObject first = Prefabs.Quad("First").With(typeof(VertHandler));
		GameObject second = Prefabs.Quad("Second").With(typeof(VertHandler));

		// Only the second quad's child named handle moves, so each handler must follow its own
		// handle.
		second.transform.Cast<Transform>().First(t => t.name == "handle").localPosition = new Vector3(5, 5, 0);
		Play.Run(0.1f);

		Assert.Equal(new Vector3(5, 5, 0), second.GetComponent<MeshFilter>().mesh.vertices[0]);
		Assert.Equal(Vector3.zero, first.GetComponent<MeshFilter>().mesh.vertices[0]);
		Assert.DoesNotContain("exception", log.ToString());
	}
}

[Collection("Engine")]
public class UnitFaultTests
{
	[Fact]
	public void UnitsMoveTheWayTheyFace()
	{
		StringWriter log = RuleTests.StartGrassLand();
		Gun player = GunUtils.I.FindByLabel("Player");
		// a gun facing left walks left
		player.dir = -1;
		player.GetComponent<Gunchar>().TryMoving(false);
		// The position is read right after TryMoving, before any frame runs.
		Assert.Equal(32, player.GetGX());
		Play.Run(1);

		// flying down goes down
		player.FlyDown();
		Assert.Equal(new Vector2(32, 6), new Vector2(player.GetGX(), player.GetGY()));

		// a clean bot facing left drives on to the left
		Gun bot = GunUtils.I.Create(CHAR_TYPE.CLEANBOT, 40, 7, BlockField.BF.gameObject);
		Play.Run(0.1f);
		bot.dir = -1;
		bot.steps = 3;
		bot.GetComponent<CleanBot>().DriveFinish();
		Assert.Equal(39, bot.GetGX());
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void GundianLowersItsAimUntilTheShotReachesAHigherPlayer()
	{
		StringWriter log = RuleTests.StartGrassLand();
		// the player on a pillar at 45, the Gundian five cells to its right aiming past it
		for (int y = 7; y < 10; y++) {
			RuleTests.Put(BLOCK_TYPE.STANDARD, 45, y);
		}
		GunUtils.I.FindByLabel("Player").b.SetPos(45, 10);
		Gun gundian = GunUtils.I.Create(CHAR_TYPE.GUNDIAN, 50, 7, BlockField.BF.gameObject);
		Play.Run(0.5f);
		gundian.isEnemy = true;
		gundian.dir = -1;
		gundian.active = true;
		// Both trajectory locks are cleared so AdjustAim can lower the aim over the next 3 s.
		Trajectory.locked = false;
		GunUtils.I.lockTrajectories = false;
		gundian.SetAngle(14);

		gundian.GetComponent<Gundian>().AdjustAim();
		Play.Run(3);

		Assert.Equal(new Vector2(45, 10), gundian.GetComponent<Gundian>().currentTarget);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void UnitWithoutALabelStartsAsAPlainUnit()
	{
		StringWriter log = RuleTests.StartGrassLand();
		Gun gun = GunUtils.I.Create(CHAR_TYPE.GUNCHAR, 30, 7, BlockField.BF.gameObject);
		// The label is cleared before any frame runs, so the unit's startup sees no label.
		gun.dataObj.label = null;

		Play.Run(0.5f);

		Assert.False(gun.isPlayer);
		Assert.DoesNotContain("exception", log.ToString());
	}
}

[Collection("Engine")]
public class BubbleFaultTests
{
	/// <summary>
	/// Reads a private instance field of the bubble by name; if the name does not match, GetField
	/// returns null and the call throws.
	/// </summary>
	static T Field<T>(GuiSpeechBubble bubble, string name)
	{
		return (T)typeof(GuiSpeechBubble).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bubble);
	}

	// the text of each paragraph's GUIText
	static string[] Texts(GuiSpeechBubble bubble)
	{
		return Field<GameObject[]>(bubble, "bubbleTextGos").Select(g => g.GetComponent<GUIText>().text).ToArray();
	}

	[Fact]
	public void UntypedTextKeepsEveryParagraphWholeAndWrapsTheWideOne()
	{
		StringWriter log = RuleTests.StartGrassLand();
		GuiSpeechBubble bubble = GameObject.Find("SpeechBubble1").GetComponent<GuiSpeechBubble>();
		// With animation off the text appears at once, and a desired width of 30 forces the
		// wrapping.
		bubble.animateText = false;
		bubble.desiredWidth = 30;

		// the last paragraph is wrapped, and its first word alone is wider than the bubble
		ScriptUtils.PrepareBubble(bubble.gameObject, "One.[P]Supercalifragilistic is a word");
		Play.Run(0.1f);

		// Paragraphs split at [P], and the wide paragraph breaks at every space.
		Assert.Equal(new string[] { "One.", "Supercalifragilistic\nis\na\nword" }, Texts(bubble));
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void TypedTextBreaksTheLineAtALineBreakTag()
	{
		StringWriter log = RuleTests.StartGrassLand();
		GuiSpeechBubble bubble = GameObject.Find("SpeechBubble1").GetComponent<GuiSpeechBubble>();

		// The text types by default, so one second lets it finish before [BR] is checked as a
		// newline.
		ScriptUtils.PrepareBubble(bubble.gameObject, "Up[BR]down");
		Play.Run(1);

		Assert.Equal("Up\ndown", Texts(bubble)[0]);
		// and the bubble is two lines high
		float height = Field<Rect[]>(bubble, "bubbleRects")[0].height;
		// The same words without the tag fit on one line, whose height must be half the earlier
		// one.
		ScriptUtils.PrepareBubble(bubble.gameObject, "Up down");
		Play.Run(Play.FRAME);
		Assert.Equal(height, 2 * Field<Rect[]>(bubble, "bubbleRects")[0].height, 3);
		Assert.DoesNotContain("exception", log.ToString());
	}
}

[Collection("Engine")]
public class EngineFaultTests
{
	[Fact]
	public void GuiCameraKeepsTheGameViewUnderTheGui()
	{
		Play.Start("GameScene");

		Assert.Equal(CameraClearFlags.Depth, GameObject.Find("GUICam").camera.clearFlags);
	}

	[Fact]
	public void JoystickButtonReleaseIsReported()
	{
		Play.Start("GameScene");
		// A frame passes with the button held, then a frame after release must report Action up.
		Engine.Press("joystick button 0");
		Engine.Frame(Play.FRAME);
		Assert.True(InputManager.I.GetInput(INPUT.Action));
		Engine.Release("joystick button 0");
		Engine.Frame(Play.FRAME);

		Assert.True(InputManager.I.GetInputUp(INPUT.Action));
	}

	[Fact]
	public void SoundsAreHeardAfterAFadeAndStopEndsThePlayingOne()
	{
		StringWriter log = Play.Start("TitleMenu");
		Play.Run(1);
		AudioSource[] channels = SoundManager.SM.gameObject.GetComponents<AudioSource>();

		// a faded channel plays the next one-shot at the sound volume
		SoundManager.SM.PlaySound("Hum", true);
		AudioSource hum = channels.First(c => c.isPlaying && c.clip.name.EndsWith("Hum"));
		SoundManager.SM.StopSound("Hum");
		Play.Run(1);
		SoundManager.SM.PlaySound("Click");
		Assert.Same(hum, channels.First(c => c.isPlaying && c.clip.name.EndsWith("Click")));
		Assert.Equal(1f, hum.volume);

		// the same clip once more as a one-shot, then looping: stopping it stops the loop
		SoundManager.SM.PlaySound("Drill");
		SoundManager.SM.PlaySound("Drill", true);
		AudioSource drill = channels.Last(c => c.isPlaying && c.clip.name.EndsWith("Drill"));
		Play.Run(Play.FRAME);
		SoundManager.SM.StopSound("Drill");
		Play.Run(1);
		Assert.False(drill.isPlaying);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void TutorialDisplayAnimatesBesideItsFlicker()
	{
		// the display stands in the ship, which only the SpaceShip level keeps
		StringWriter log = Play.StartLevel(MAP_ID.SPACE_SHIP);
		Play.Run(0.5f);
		// The display object is built after the level loads, and only a clean log is asserted.
		Prefabs.Sprite("TutorialDisplayFlicker").With(typeof(SpaceshipTutDisplay));
		Play.Run(0.1f);

		SpaceshipTutDisplay.Show(TUT_FRAME.SET);
		Play.Run(1);

		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void ShakeThatDecaysToZeroRestoresItsObjectAndEnds()
	{
		StringWriter log = Play.Start("GameScene");
		GameObject go = new GameObject("Shaken");
		go.transform.localPosition = new Vector3(3, 4, 0);
		bool finished = false;
		Shake.Create(go, 1f, 0.25f).onFinishCallback = () => finished = true;

		Play.Run(1);

		// After one second the callback has run, the position is back at 3,4 and the Shake
		// component is gone.
		Assert.True(finished);
		Assert.Equal(new Vector3(3, 4, 0), go.transform.localPosition);
		Assert.Null(go.GetComponent<Shake>());
		Assert.DoesNotContain("exception", log.ToString());
	}
}
