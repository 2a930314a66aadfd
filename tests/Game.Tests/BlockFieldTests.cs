/*
 * Checks BlockField in GrassLand as Play.Start opens it: where a falling bar appears, how it
 * moves, turns and lands with its ghost, one column of scrolling, and the view and passability
 * queries. xUnit builds a new instance for each test, so every test gets a freshly started scene
 * and its own log.
 */
using UnityEngine;
using Xunit;

// GrassLand as the game opens it: a 36 x 23 view from column 22, ground up to row 6 there.
[Collection("Engine")]
public class BlockFieldTests
{
	/// <summary>
	/// Field initializers run before the constructor, so the scene exists when the constructor
	/// strips the level script.
	/// </summary>
	System.IO.StringWriter log = Play.Start("GameScene");
	BlockField field = BlockField.BF;

	// without the level's script, whose intro moves the camera
	public BlockFieldTests()
	{
		Object.DestroyImmediate(BlockLevel.BL.GetComponent<GrassLand>());
	}

	[Fact]
	public void BlockFallsMovesTurnsAndLandsInTheGrid()
	{
		int[][] bar = new int[][] {new int[] {1, 1, 1, 1}};
		// The first block handed to AddNewBlock becomes currentBlock, and the second copy serves
		// only as its ghost.
		field.AddNewBlock(DropBlock.CreateBlock(BLOCK_TYPE.STANDARD, (int)FRAME.SOIL, bar, 1, 1));
		Block ghost = DropBlock.CreateBlock(BLOCK_TYPE.STANDARD, (int)FRAME.SOIL, bar, 1, 1);
		field.AddGhostBlock(ghost);
		DropBlock block = BlockField.currentBlock;
		Assert.Equal(40, block.GetGX());
		Assert.Equal(19, block.GetGY());

		field.MoveLeft();
		Assert.Equal(39, block.GetGX());
		field.RotateRight();
		Assert.Equal(4, block.GetShapeWidth());
		Assert.Equal(38, block.GetGX());
		// Twenty steps from 38 would reach 18, but the bar stops at 22, the view's left column.
		for (int i = 0; i < 20; i++) {
			field.MoveLeft();
		}
		Assert.Equal(22, block.GetGX());
		// The ghost shows the landing cell, the first free row over ground that reaches up to row
		// 6.
		Assert.Equal(new Vector2(22, 7), new Vector2(ghost.gx, ghost.gy));

		// The bound makes a block that never lands fail the assertions instead of hanging the
		// test.
		for (int i = 0; i < 20 && BlockField.currentBlock != null; i++) {
			field.UpdateLevel();
		}
		Assert.Null(BlockField.currentBlock);
		// The bar is four cells wide, so it fills columns 22 to 25 of row 7 and leaves 26 empty.
		for (int x = 22; x < 26; x++) {
			Assert.Equal(BLOCK_TYPE.STANDARD, BlockField.GetCell(x, 7).type);
			Assert.Equal(new Vector2(x, 7), new Vector2(BlockField.GetBlockFromCell(x, 7).gx, BlockField.GetBlockFromCell(x, 7).gy));
		}
		Assert.Null(BlockField.GetBlockFromCell(26, 7));
		Assert.Equal(MODE.MODE_SET_BLOCKS, GameSim.I.nextMode);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void ScrollStepMovesViewAndCamera()
	{
		float x = Camera.main.transform.position.x;
		// The grid origin moves at once, from 22 to 23, while the camera follows over later
		// frames.
		field.MoveBlocks(new Vector2(1, 0));
		Assert.Equal(23, BlockField.GetGridX());
		Assert.True(field.IsScrolling);
		// Ten frames of 0.05 s allow half a second for the scroll to finish.
		for (int i = 0; i < 10 && field.IsScrolling; i++) {
			Engine.Frame(0.05f);
		}
		Assert.False(field.IsScrolling);
		Assert.Equal(x + 1, Camera.main.transform.position.x, 3);
		// A 36-wide view from column 23 covers columns 23 to 58.
		Assert.True(BlockField.IsInViewXY(58, 3));
		Assert.False(BlockField.IsInViewXY(22, 3));
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void ViewBoundsAndPassability()
	{
		// From column 22 the view covers columns 22 to 57 and rows 0 to 22.
		Assert.True(BlockField.IsInViewXY(57, 22));
		Assert.False(BlockField.IsInViewXY(58, 3));
		Assert.False(BlockField.IsInViewXY(21, 3));
		Assert.False(BlockField.IsInViewXY(30, 23));
		Assert.True(BlockField.IsInViewPos(new Vector3(57.5f, 0.5f, 0)));
		Assert.False(BlockField.IsInViewPos(new Vector3(21.5f, 3f, 0)));

		Assert.True(BlockField.IsPassable(30, 7));
		Assert.False(BlockField.IsPassable(30, 6));
		Assert.False(BlockField.IsPassable(-1, 7));
		// a gun walks on, climbs one row, but not under a ceiling
		Assert.True(BlockField.IsGunPassable(30, 7, 1));
		Assert.True(BlockField.IsGunPassable(38, 7, 1));
		BlockLevel.grid[38, 8].type = BLOCK_TYPE.STANDARD;
		Assert.False(BlockField.IsGunPassable(38, 7, 1));
	}
}
