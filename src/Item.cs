/*
 * Manages collectible item blocks on the grid. The static items list holds every item created with
 * safeInArray, and PickItemAt, UpdateItemPos and the temp-push helpers walk that list.
 * UpdateItemPos moves items one cell up or down per pass. It removes items that pass the building
 * limit, reach row 1 or lower, or share a cell with a gun. Gun contact goes through CollectItem,
 * which notifies Block.observer, plays effects and adds an item or block to the inventory bar.
 * Instances set up their sprite, layer and ghost tint, and can be shifted temporarily while orgY
 * remembers their real row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Item : MonoBehaviour
{

    /// <summary>
    /// Must be assigned before Create with safeInArray, PickItemAt, UpdateItemPos or the global
    /// temp-push methods use it.
    /// </summary>
    public static List<GameObject> items;
    public Spritemap spritemap;
    public Block b;
    /// <summary>
    /// -1 means no temporary push is active; any other value is the row ResetTempPush returns to.
    /// </summary>
    public int orgY = -1;
    public bool isGhost;
    public ItemInitObj initObj;
    public GOAL_TYPE goalType;

    /// <summary>
    /// Indexed by the GOAL_TYPE value, so every goal type needs an entry at its position here.
    /// </summary>
    static public String[] colors = new String[] { "9fc4e5", "ffc124", "de8d6d", "0000ff" };
    static public Color GetColorByGoalType(GOAL_TYPE goalType, float a = 1f)
    {
        return SpriteUtils.HexToColor(colors[(int)goalType], a);
    }

    /// <summary>
    /// Unknown item IDs map to 0, and both WOOD and WOOD_BRICK items give the WOOD_BRICK frame.
    /// </summary>
    public static int GetItemToBlockID(int itemID)
    {
        int ret = 0;
        switch (itemID)
        {
            case (int)ITEM.FUSE:
                ret = (int)FRAME.FUSE;
                break;
            case (int)ITEM.SOIL:
                ret = (int)FRAME.SOIL;
                break;
            case (int)ITEM.SOIL_HARD:
                ret = (int)FRAME.SOIL_HARD;
                break;
            case (int)ITEM.WOOD_BRICK:
                ret = (int)FRAME.WOOD_BRICK;
                break;
            case (int)ITEM.WOOD:
                ret = (int)FRAME.WOOD_BRICK;
                break;
            case (int)ITEM.STONE:
                ret = (int)FRAME.STONE;
                break;
            case (int)ITEM.HARD_STONE:
                ret = (int)FRAME.HARD_STONE;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Reverse lookup where frame WOOD also yields the WOOD_BRICK item and a literal 7 passes
    /// through unchanged; other IDs give 0.
    /// </summary>
    public static int GetBlockToItemID(int blockID)
    {
        int ret = 0;
        switch (blockID)
        {
            case (int)FRAME.FUSE:
                ret = (int)ITEM.FUSE;
                break;
            case (int)FRAME.SOIL:
                ret = (int)ITEM.SOIL;
                break;
            case (int)FRAME.SOIL_HARD:
                ret = (int)ITEM.SOIL_HARD;
                break;
            case (int)FRAME.WOOD_BRICK:
                ret = (int)ITEM.WOOD_BRICK;
                break;
            case (int)FRAME.WOOD:
                ret = (int)ITEM.WOOD_BRICK;
                break;
            case 7:
                ret = 7;
                break;
            case (int)FRAME.STONE:
                ret = (int)ITEM.STONE;
                break;
            case (int)FRAME.HARD_STONE:
                ret = (int)ITEM.HARD_STONE;
                break;
        }
        return ret;
    }

    public static int GetRandomItem()
    {
        // Returns 1 to 7, because int Range excludes the upper bound.
        return UnityEngine.Random.Range(1, 8);
    }

    /// <summary>
    /// With safeInArray false the item never enters items, so PickItemAt and UpdateItemPos never
    /// see it. The grid cell under the new item is cleared either way.
    /// </summary>
    public static Block Create(int tileID, int gx, int gy, GameObject parent, bool safeInArray)
    {
        GameObject gameObject = (GameObject)Instantiate(Resources.Load("Item"));
        gameObject.transform.parent = parent.transform;
        if (safeInArray)
        {
            items.Add(gameObject);
        }

        Block b = gameObject.GetComponent<Block>();
        b.tileID = tileID;
        b.type = BLOCK_TYPE.ITEM;
        b.SetPos(gx, gy);

        BlockLevel.grid[gx, gy].Clear();
        return b;
    }

    /// <summary>
    /// Linear search by grid cell that returns the first match or null; exclude lets an item look
    /// for another item on its own cell.
    /// </summary>
    public static GameObject PickItemAt(int gx, int gy, GameObject exclude = null)
    {
        int count = items.Count;
        Block b;
        for (int i = 0; i < count; i++)
        {
            b = items[i].GetComponent<Block>();
            if (exclude != items[i] && b.GetGX() == gx && b.GetGY() == gy)
            {
                return items[i];
            }
        }
        return null;
    }

    public static void CollectAndRemoveItem(Item item)
    {
        // Collecting happens before Destroy because CollectItem still reads the object's position
        // and Block for its effects.
        Item.CollectItem(item.GetComponent<Block>().GetTileID(), item.gameObject);
        items.Remove(item.gameObject);
        Destroy(item.gameObject);
    }

    public static void CollectItem(int itemID, GameObject go)
    {
        // A RANDOM item becomes a random ID from 2 to 7 before the observer or inventory sees it.
        if (itemID == (int)ITEM.RANDOM)
        {
            itemID = UnityEngine.Random.Range(2, 8);
        }
        // send message
        if (Block.observer != null)
        {
            Block.observer.SendMessage("ItemHitMessage", itemID, SendMessageOptions.DontRequireReceiver);
        }
        SoundManager.SM.PlaySound(SOUND_ID.Collect, SOUND_ID.Collect_vol, false);
        ItemBoxEdge.Create(go.transform.position);
        go.GetComponent<Block>().CreateParticle("TerrainParticle", new Color(0.9f, 0.9f, 1f, 0.3f), 3);

        // The branches are tested in order, so REPAIRKIT and CHIPS are handled before the rule for
        // IDs of 17 and up. Those high IDs enter the inventory as blocks through GetItemToBlockID
        // with the next shape; all other IDs enter as items.
        if (itemID == (int)ITEM.REPAIRKIT) // Klein-Portal verarzten
        {
            ItemBar.INVENTAR.AddItemWithAni(itemID, go);
        }
        else if (itemID == (int)ITEM.CHIPS) // Klein-Portal reparieren
        {
            // wird in WENTI gecheckt
        }
        else if (itemID >= 17)
        {
            int blockID = GetItemToBlockID(itemID);
            BLOCK_TYPE type = BlockLevel.GetTypeInfo(blockID).type;
            int[][] shape = BlockField.GetNextShape();
            ItemBar.INVENTAR.AddBlockWithAni(type, blockID, shape, go);
        }
        else
        {
            ItemBar.INVENTAR.AddItemWithAni(itemID, go);
        }
    }

    public static void GlobalResetTempPush()
    {
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            items[i].GetComponent<Item>().ResetTempPush();
        }
    }

    /// <summary>
    /// Only clears orgY without moving anything, so each current pushed position becomes permanent
    /// and a later ResetTempPush does nothing.
    /// </summary>
    public static void GlobalUpdateTempPush()
    {
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            items[i].GetComponent<Item>().orgY = -1;
        }
    }

    /// <summary>
    /// Runs one movement pass over all items and returns true if any item moved or was collected.
    /// </summary>
    public static bool UpdateItemPos(ITEM_UPDATE mode)
    {
        bool hasChange = false;
        bool itemCollected = false;
        int gx, gy;
        GameObject o;
        Block b;
        int i = 0;
        while (i < items.Count)
        {
            o = items[i];
            b = o.GetComponent<Block>();
            gx = b.GetGX();
            gy = b.GetGY();

            itemCollected = false;
            if (mode == ITEM_UPDATE.UP || mode == ITEM_UPDATE.BOTH)
            {
                // In UP mode an item inside a non-empty cell, or stacked on another item, rises
                // one row; above the building limit it counts as collected.
                if (BlockLevel.GetBlockType(o) != BLOCK_TYPE.EMPTY || PickItemAt(gx, gy, o) != null)
                {
                    b.MoveUp();
                    if (b.GetGY() > BlockField.GetBuildingLimit())
                    {
                        itemCollected = true;
                    }
                    hasChange = true;
                }
            }

            // hasChange is not reset per item, so after any earlier item changed in this pass,
            // later items are not tested for falling.
            if (!hasChange)
            {
                if (mode == ITEM_UPDATE.DOWN || mode == ITEM_UPDATE.BOTH)
                {
                    // In DOWN mode an item falls one row into an empty, item-free cell below.
                    // hasChange is set only when no other item sits in the row above its old
                    // position.
                    if (BlockLevel.GetBlockType(o, 0, -1) == BLOCK_TYPE.EMPTY && PickItemAt(gx, gy - 1, o) == null)
                    {
                        b.MoveDown(1);
                        if (PickItemAt(gx, gy + 1, o) == null)
                        {
                            hasChange = true;

                        }
                    }
                    // gy is the row from before the fall, so an item at row 1 or 0 is removed
                    // whether or not it fell.
                    if (gy <= 1)
                    {
                        itemCollected = true;
                    }
                }
            }

            if (!itemCollected)
            {
                // gx and gy are read before this pass's move, so gun contact is tested at the
                // item's old cell.
                Gun g = GunUtils.I.PickGunAt(gx, gy);
                if (g != null)
                {
                    CollectItem(b.GetTileID(), o);
                    hasChange = true;
                    itemCollected = true;
                }
            }

            // RemoveAt shifts the next item into slot i, so i only advances for items that stay.
            if (itemCollected)
            {
                Destroy(o);
                items.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        return hasChange;
    }

    public void Remove()
    {
        items.Remove(this.gameObject);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The item jumps straight to row gy; calling this twice before a reset stores the pushed row
    /// in orgY.
    /// </summary>
    public void SetTempPush(int gy)
    {
        orgY = b.GetGY();
        b.SetGY(gy);
        b.JumpToPos();
    }

    public void ResetTempPush()
    {
        if (orgY != -1)
        {
            b.SetGY(orgY);
            b.JumpToPos();
            orgY = -1;
        }
    }

    void Awake()
    {
        b = GetComponent<Block>();
        b.isTerrain = false;
        spritemap = gameObject.GetComponent<Spritemap>();
    }

    void Start()
    {
        if (initObj != null) {
            goalType = initObj.goalType;
        }
        spritemap.Initialize(ATLAS_ID.ITEMS);
        // The frame number is the tileID, so item IDs double as frame numbers in the ITEMS atlas.
        spritemap.SetFrameNum(b.tileID);

        Vector3 pos = this.transform.position;
        this.transform.position = new Vector3(pos.x, pos.y, BlockField.GetLayer(LAYER.ITEM));

        // The glass and background children take over this item's isGhost here.
        gameObject.GetComponentInChildren<ItemGlass>().isGhost = this.isGhost;
        gameObject.GetComponentInChildren<ItemBG>().isGhost = this.isGhost;

        if (this.isGhost)
        {
            Block.Colorize(this.gameObject, new Color(1, 1, 1, TerrainBlock.GHOST_ALPHA));
        }
    }
}
