/*
 * Checks that a killed enemy leaves loot to pick up, and that safe slots survive a save and a
 * reload through one shared prefs file.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MendTests
{
	[Fact]
	public void DeadEnemysLootCanBePickedUp()
	{
		StringWriter log = Play.Start("GameScene");
		Gun enemy = GunUtils.I.guns.Find(g => g.isEnemy);
		int gx = enemy.GetGX(), gy = enemy.GetGY();
		// Before the kill no item lies at the enemy's cell.
		Assert.Null(Item.PickItemAt(gx, gy));

		enemy.Hit(enemy.GetHP(), null);

		Assert.DoesNotContain(enemy, GunUtils.I.guns);
		Assert.NotNull(Item.PickItemAt(gx, gy));
		Assert.DoesNotContain("exception", log.ToString());
	}

	[Fact]
	public void EmptySafeSlotStaysEmptyAfterReload()
	{
		// The same temp prefs file feeds both starts and is deleted at the end.
		string prefs = Path.GetTempFileName();
		Play.Start("GameScene", prefs);
		// a new save has every slot empty (NONE); slot 1 gets a block
		SaveGame.SG.GetSafe()[1] = new SafeObject(BLOCK_TYPE.STANDARD, (int)FRAME.SOIL, new int[][] { new int[] { 1, 1 } });
		SaveGame.SG.Save();
		SaveGame saved = SaveGame.SG;

		// the level reads the save again and restores the safe
		StringWriter log = Play.Start("GameScene", prefs);

		// A new SaveGame shows the safe came back from the file, and only slot 1 holds a block.
		Assert.NotSame(saved, SaveGame.SG);
		Assert.NotNull(ItemBar.SAFE.safeData[1]);
		Assert.Single(ItemBar.SAFE.GetComponentsInChildren<ItemBarBlock>());
		Assert.DoesNotContain("exception", log.ToString());
		File.Delete(prefs);
	}
}
