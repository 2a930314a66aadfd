using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BlockFieldTests
{
	BlockField field;
	System.IO.StringWriter log = new System.IO.StringWriter();

	// A 12 x 8 level seen through a 10 x 8 view, with a floor of tile 1 in row 1.
	public BlockFieldTests()
	{
		Engine.Reset();
		Engine.Out = log;
		Random.seed = 1;
		Engine.RegisterPrefab("Block", () => new GameObject("Block", typeof(Renderer), typeof(MeshFilter), typeof(Spritemap), typeof(Block), typeof(TerrainBlock)));
		Engine.RegisterPrefab("DropBlock", () => new GameObject("DropBlock", typeof(Renderer), typeof(Block), typeof(DropBlock)));
		BlockLevel.tileInfo = new TileInfo[256];
		BlockLevel.tileInfo[0] = new TileInfo { type = BLOCK_TYPE.STANDARD, hp = 1, variations = 1 };
		BlockLevel.decoType = DECO_TYPE.NONE;
		BlockLevel.grid = new Cell[12, 8];
		for (int x = 0; x < 12; x++) {
			for (int y = 0; y < 8; y++) {
				BlockLevel.grid[x, y] = new Cell();
			}
			BlockLevel.grid[x, 1].type = BLOCK_TYPE.STANDARD;
			BlockLevel.grid[x, 1].tileID = 1;
		}
		Item.items = new System.Collections.Generic.List<GameObject>();
		BlockField.SetGridDim(10, 8);

		GameObject camera = new GameObject("Camera", typeof(Camera));
		camera.tag = "MainCamera";
		field = new GameObject("BlockField", typeof(BlockField)).GetComponent<BlockField>();
		field.physic = field.gameObject.AddComponent<BlockPhysic>();
		new GameObject("GunUtils", typeof(GunUtils));
		// disabled, so its Start (which needs the whole game) stays out of the frames
		new GameObject("GameSim", typeof(GameSim)).GetComponent<GameSim>().enabled = false;
		// a player gun, so the turn loop sees the team alive
		GameObject player = new GameObject("Player", typeof(Block));
		player.SetActive(false);
		Gun gun = player.AddComponent<Gun>();
		gun.isPlayer = true;
		gun.ignorePhysics = true;
		GunUtils.I.guns.Add(gun);
	}

	[Fact]
	public void BlockFallsMovesTurnsAndLandsInTheGrid()
	{
		int[][] bar = new int[][] {new int[] {1, 1, 1, 1}};
		field.AddNewBlock(DropBlock.CreateBlock(BLOCK_TYPE.STANDARD, 1, bar, 1, 1));
		Block ghost = DropBlock.CreateBlock(BLOCK_TYPE.STANDARD, 1, bar, 1, 1);
		field.AddGhostBlock(ghost);
		DropBlock block = BlockField.currentBlock;
		Assert.Equal(5, block.GetGX());
		Assert.Equal(4, block.GetGY());
		Assert.Equal(2, ghost.gy);

		field.MoveLeft();
		Assert.Equal(4, block.GetGX());
		field.RotateRight();
		Assert.Equal(4, block.GetShapeWidth());
		Assert.Equal(3, block.GetGX());
		Assert.Equal(3, ghost.gx);
		for (int i = 0; i < 5; i++) {
			field.MoveLeft();
		}
		Assert.Equal(0, block.GetGX());

		for (int i = 0; i < 5; i++) {
			field.UpdateLevel();
		}
		Assert.Null(BlockField.currentBlock);
		for (int x = 0; x < 4; x++) {
			Assert.Equal(BLOCK_TYPE.STANDARD, BlockField.GetCell(x, 2).type);
			Assert.Equal(new Vector2(x, 2), new Vector2(BlockField.GetBlockFromCell(x, 2).gx, BlockField.GetBlockFromCell(x, 2).gy));
		}
		Assert.Null(BlockField.GetBlockFromCell(4, 2));
		Assert.Equal(MODE.MODE_SET_BLOCKS, GameSim.I.nextMode);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void ScrollStepMovesViewAndCamera()
	{
		field.MoveBlocks(new Vector2(1, 0));
		Assert.Equal(1, BlockField.GetGridX());
		Assert.True(field.IsScrolling);
		for (int i = 0; i < 10 && field.IsScrolling; i++) {
			Engine.Frame(0.05f);
		}
		Assert.False(field.IsScrolling);
		Assert.Equal(1f, Camera.main.transform.position.x, 3);
		Assert.True(BlockField.IsInViewXY(10, 3));
		Assert.False(BlockField.IsInViewXY(0, 3));
	}

	[Fact]
	public void ViewBoundsAndPassability()
	{
		Assert.True(BlockField.IsInViewXY(9, 7));
		Assert.False(BlockField.IsInViewXY(10, 3));
		Assert.False(BlockField.IsInViewXY(3, 8));
		Assert.True(BlockField.IsInViewPos(new Vector3(9.5f, 0.5f, 0)));
		Assert.False(BlockField.IsInViewPos(new Vector3(-0.5f, 3f, 0)));

		Assert.True(BlockField.IsPassable(3, 2));
		Assert.False(BlockField.IsPassable(3, 1));
		Assert.False(BlockField.IsPassable(-1, 2));
		// a gun walks on, climbs one row, but not under a ceiling
		Assert.True(BlockField.IsGunPassable(3, 2, 1));
		BlockLevel.grid[4, 2].type = BLOCK_TYPE.STANDARD;
		Assert.True(BlockField.IsGunPassable(3, 2, 1));
		BlockLevel.grid[3, 3].type = BLOCK_TYPE.STANDARD;
		Assert.False(BlockField.IsGunPassable(3, 2, 1));
	}
}
