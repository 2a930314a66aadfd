using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Faults found by reading the code, each played through the game's own code: the field and its
// blocks, the units, the speech bubbles and what stands between the game and the engine.
[Collection("Engine")]
public class FieldFaultTests
{
	[Fact]
	public void HitWaterTurnsTheDeepWaterAboveIntoItsSurface()
	{
		StringWriter log = RuleTests.StartGrassLand();
		Block water = RuleTests.Put(BLOCK_TYPE.LIQUID, 30, 7, 74);
		RuleTests.Put(BLOCK_TYPE.LIQUID, 30, 8, 74);
		Play.Run(Play.FRAME);

		water.Hit(1, null);

		Assert.Equal(73, BlockField.GetCell(30, 8).tileID);
		Assert.Equal(74, BlockField.GetCell(30, 7).tileID);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void TwoPlantsGrowingAtOnceBothLetTheFieldGoOn()
	{
		StringWriter log = RuleTests.StartGrassLand();
		Growgine.GrowPlant(26, 7);
		Growgine.GrowPlant(44, 7);
		Play.Run(Play.FRAME);
		Assert.Equal(2, BlockField.I.objectsToWait.Count(o => o.GetComponent<Growgine>() != null));

		Play.Run(4);

		Assert.DoesNotContain(BlockField.I.objectsToWait, o => o != null && o.GetComponent<Growgine>() != null);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void BlockInTheTopRowStartsWithoutATopping()
	{
		StringWriter log = RuleTests.StartGrassLand();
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
		GUIText text = Prefabs.Text("Countdown", null, 12).With(typeof(Countdown)).guiText;
		Play.Run(0.1f);

		Countdown.I.Show();
		Play.Run(2.5f);
		Assert.Equal("57", text.text);
		Assert.Equal(1f, text.material.color.a);

		Play.Run(60);
		Assert.Equal(0f, text.material.color.a);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void EachVertexFollowsItsOwnHandleWithTwoHandlersInTheScene()
	{
		StringWriter log = RuleTests.StartGrassLand();
		GameObject first = Prefabs.Quad("First").With(typeof(VertHandler));
		GameObject second = Prefabs.Quad("Second").With(typeof(VertHandler));

		second.transform.Cast<Transform>().First(t => t.name == "handle").localPosition = new Vector3(5, 5, 0);
		Play.Run(0.1f);

		Assert.Equal(new Vector3(5, 5, 0), second.GetComponent<MeshFilter>().mesh.vertices[0]);
		Assert.Equal(Vector3.zero, first.GetComponent<MeshFilter>().mesh.vertices[0]);
		Assert.DoesNotContain("exception", log.ToString());
	}
}
