using System.IO;
using UnityEngine;
using Xunit;

// Rules of the turn loop, the in-game menu and the title options, through the game's own code.
[Collection("Engine")]
public class RuleTests
{
	// GrassLand as the game opens it (view from column 22, ground up to row 6), without the level's script;
	// the player stands where the intro leaves it, in the view (a player left of it is lost)
	internal static StringWriter StartGrassLand()
	{
		StringWriter log = Play.Start("GameScene");
		Object.DestroyImmediate(BlockLevel.BL.GetComponent<GrassLand>());
		GunUtils.I.guns.Find(g => g.isPlayer).b.SetPos(33, 7);
		return log;
	}

	// a field block as a landed block leaves it
	internal static Block Put(BLOCK_TYPE type, int gx, int gy, int tileID = (int)FRAME.SOIL)
	{
		Block b = TerrainBlock.Create(type, tileID, gx, gy, BlockField.BF.gameObject);
		Cell cell = BlockField.GetCell(gx, gy);
		cell.type = type;
		cell.tileID = tileID;
		cell.block = b.gameObject;
		return b;
	}

	[Fact]
	public void ScrollPastTheMapsEndWinsTheLevel()
	{
		StringWriter log = StartGrassLand();
		Assert.Equal(MAP.Locked, SaveGame.SG.GetCurrentMapStatus());
		BlockField.gridPos.x = BlockLevel.grid.GetLength(0) - BlockField.GRID_WIDTH;

		BlockField.BF.MoveBlocks(GameSim.I.movingDir);

		Assert.Equal(MAP.Primary, SaveGame.SG.GetCurrentMapStatus());
		Assert.Equal(MODE.MODE_GAMEOVER, GameSim.I.mode);
		Assert.DoesNotContain("scene WorldmapScene", log.ToString());
		Play.Run(3.5f);
		Assert.Contains("scene WorldmapScene", log.ToString());
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void SettleDropsLooseBlocksButFloatHolds()
	{
		StringWriter log = StartGrassLand();
		Block loose = Put(BLOCK_TYPE.STANDARD, 30, 10);
		Put(BLOCK_TYPE.FLOAT, 34, 12);
		Block onFloat = Put(BLOCK_TYPE.STANDARD, 34, 13);
		// the settle of a landed block, as BlockIsFinish asks for it; then the loop idles
		GameSim.I.nextMode = MODE.MODE_GAMEOVER;
		GameSim.I.RequestPillowing();
		GameSim.I.RestartUpdate();
		for (int i = 0; i < 5 * 60 && GameSim.I.mode != MODE.MODE_GAMEOVER; i++) {
			Engine.Frame(Play.FRAME);
		}

		Assert.Equal(MODE.MODE_GAMEOVER, GameSim.I.mode);
		Assert.False(GameSim.I.isPillowing);
		Assert.Equal(BLOCK_TYPE.NONE, BlockField.GetCell(30, 10).type);
		Assert.Same(loose, BlockField.GetBlockFromCell(30, 7));
		Assert.Equal(7, loose.gy);
		Assert.Equal(BLOCK_TYPE.FLOAT, BlockField.GetCell(34, 12).type);
		Assert.Same(onFloat, BlockField.GetBlockFromCell(34, 13));
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void ItemOnAGunIsCollectedIntoTheBar()
	{
		StringWriter log = StartGrassLand();
		Gun player = GunUtils.I.guns.Find(g => g.isPlayer);
		int count = ItemBar.INVENTAR.GetComponentsInChildren<ItemBarBlock>().Length;
		GameObject item = Item.Create((int)ITEM.AMMO, player.GetGX(), player.GetGY(), BlockField.BF.gameObject, true).gameObject;

		Item.UpdateItemPos(ITEM_UPDATE.ALL);

		Assert.DoesNotContain(item, Item.items);
		Play.Run(2);
		Assert.Equal(count + 1, ItemBar.INVENTAR.GetComponentsInChildren<ItemBarBlock>().Length);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void PlantItemGrowsAPlantFromItsCellAndTheTurnGoesOnWhenItHasGrown()
	{
		StringWriter log = StartGrassLand();
		BlockField.BF.AddNewBlock(DropBlock.CreateItem((int)ITEM.PLANT, 1, 1));
		for (int i = 0; i < 14; i++) {
			BlockField.BF.MoveLeft();
		}
		for (int i = 0; i < 20 && BlockField.currentBlock != null; i++) {
			BlockField.BF.UpdateLevel();
		}
		// the bar is empty, so the turn goes on to aiming
		int growing = 0;
		for (int i = 0; i < 10 * 60 && GameSim.I.mode != MODE.MODE_GUNS_AIMING; i++) {
			Engine.Frame(Play.FRAME);
			if (BlockField.I.objectsToWait.Exists(o => o.GetComponent<Growgine>() != null)) {
				growing++;
				Assert.NotEqual(MODE.MODE_GUNS_AIMING, GameSim.I.mode);
			}
		}

		Assert.Equal(MODE.MODE_GUNS_AIMING, GameSim.I.mode);
		Assert.True(growing > 0);
		Assert.Equal((int)FRAME.PLANT, BlockField.GetCell(26, 7).tileID);
		Assert.Null(Item.PickItemAt(26, 7));
		int cells = 0;
		for (int x = 22; x < 58; x++) {
			for (int y = 0; y < 23; y++) {
				cells += BlockField.GetCell(x, y).tileID == (int)FRAME.PLANT ? 1 : 0;
			}
		}
		// the landing cell and up to 12 grown from it
		Assert.InRange(cells, 2, 13);
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void EscapePausesAndResumesAndWorldMapLeavesTheLevel()
	{
		StringWriter log = StartGrassLand();
		Play.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);

		Play.Key("escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameManager.GM.Pause);
		Assert.Contains("text CONTINUE: <CONTINUE>", log.ToString());
		Play.Key("escape");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameManager.GM.Pause);

		Play.Key("escape");
		Play.Key("down");
		Assert.Contains("text WORLD MAP: <WORLD MAP>", log.ToString());
		Play.Key("space");
		Assert.Equal(1f, Time.timeScale);
		Play.Run(1.5f);
		Assert.Contains("scene WorldmapScene", log.ToString());
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void LanguageOptionSwitchesToGermanAndIsSaved()
	{
		string prefs = Path.GetTempFileName();
		StringWriter log = Play.Start("TitleMenu", prefs);
		Play.Run(1);
		// the slot prompt, OPTIONS, LANGUAGE
		Play.Key("space");
		Play.Key("down");
		Play.Key("space");
		Play.Key("down");
		Play.Key("down");
		Play.Key("space");

		Assert.Contains("text SPRACHE: <SPRACHE: DEUTSCH>", log.ToString());
		Assert.Equal("SPRACHE", MsgUtils.I.Msg("LANGUAGE"));
		Assert.DoesNotContain("exception", log.ToString());

		log = Play.Start("TitleMenu", prefs);
		Assert.Equal(MsgUtils.Language.german.ToString(), SaveGame.SG.GetSaveGame().language);
		// the next start comes up in German
		Assert.Contains("text LEERTASTE DRÜCKEN: <LEERTASTE DRÜCKEN>", log.ToString());
		MsgUtils.I.LoadLanguage(MsgUtils.Language.english);
		File.Delete(prefs);
	}

	[Fact]
	public void ResetGameTurnsTheSoundBackOn()
	{
		StringWriter log = Play.Start("TitleMenu");
		Play.Run(1);
		// the slot prompt, OPTIONS, SOUND off, RESET GAME, a key that redraws the menu
		Play.Key("space");
		Play.Key("down");
		Play.Key("space");
		Play.Key("down");
		Play.Key("space");
		Play.Key("down");
		Play.Key("down");
		Play.Key("space");
		Play.Key("down");

		Assert.Contains("text SOUND: SOUND: ON", log.ToString().Substring(log.ToString().LastIndexOf("reset")));
		Assert.DoesNotContain("exception", log.ToString());
	}
}
