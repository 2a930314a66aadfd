/*
 * Draws an item's glass overlay, frame 58 of the ITEMS atlas, in the parent Item's goal colour.
 * Ghost items get the ghost tint instead, and the overlay sits -0.0005 on z from the item layer.
 */
using UnityEngine;

public class ItemGlass : MonoBehaviour
{
    public bool isGhost;

    void Start()
    {
        Spritemap spritemap = gameObject.GetComponent<Spritemap>();
        spritemap.Initialize(ATLAS_ID.ITEMS);
        spritemap.SetFrameNum(58);
        Block.Colorize(this.gameObject, Item.GetColorByGoalType(this.transform.parent.GetComponent<Item>().goalType, 1));

        if (this.isGhost)
        {
            Block.Colorize(this.gameObject, new Color(1, 1, 1, TerrainBlock.GHOST_ALPHA));
        }

        Vector3 pos = this.transform.position;
        this.transform.position = new Vector3(pos.x, pos.y, BlockField.GetLayer(LAYER.ITEM) - 0.0005f);
    }

}
