/*
 * Adds side decorations next to a block. Create spawns a child on each side whose neighbouring
 * cell is empty or sticky dirt. Check later destroys any child whose side has since filled with
 * anything else, and Start places the sprite and picks its frame. The side field ties these three
 * steps together.
 */
using UnityEngine;
 
public class BlockTreeDeco : MonoBehaviour
{
    public bool animate;
    /// <summary>
    /// -1 for the left neighbour and 1 for the right. Start uses it both as the x offset and to
    /// choose the frame set.
    /// </summary>
    public int side = 1;
    
    public static int SPRITE_WIDTH = 4;
    public static int COUNT = 4;
    
    public static void Create(Block parent)
    {
        int gx = parent.GetGX();
        int gy = parent.GetGY();
       
        // left side
        Cell cell = BlockLevel.GetCell(gx - 1, gy);
        if ( cell.type == BLOCK_TYPE.EMPTY || (cell.type == BLOCK_TYPE.STICKY && cell.tileID == (int)BLOCK_TILES_OTHER.DIRT) ) {
            // About a 90% chance for each open side.
            if ( Random.value > 0.1f ) {
                GameObject go = (GameObject)Instantiate(Resources.Load("BlockTreeDeco"));
                go.transform.parent = parent.transform;
                BlockTreeDeco btd = go.GetComponent<BlockTreeDeco>(); 
                btd.side = -1;
                // The pop-in animation is turned off in intro mode.
                btd.animate = !GunUtils.I.introMode; 
            }
        }
        // right side
        cell = BlockLevel.GetCell(gx + 1, gy);
        if ( cell.type == BLOCK_TYPE.EMPTY || (cell.type == BLOCK_TYPE.STICKY && cell.tileID == (int)BLOCK_TILES_OTHER.DIRT) ) {
            if ( Random.value > 0.1f ) {
                GameObject go  = (GameObject)Instantiate(Resources.Load("BlockTreeDeco"));
                go.transform.parent = parent.transform;
                BlockTreeDeco btd = go.GetComponent<BlockTreeDeco>();
                btd.side = 1;
                btd.animate = !GunUtils.I.introMode;
            }
        }
    }
    
    public static void Check(Block parent)
    {
        int gx = parent.GetGX();
        int gy = parent.GetGY();
        
        BlockTreeDeco[] decos = parent.GetComponentsInChildren<BlockTreeDeco>();
        
        foreach ( BlockTreeDeco deco in decos ) {
            Cell cell = BlockLevel.GetCell (gx + deco.side ,gy);
            // This is the exact negation of Create's placement test, so a deco survives while its
            // side stays empty or sticky dirt.
            if ( cell.type != BLOCK_TYPE.EMPTY && (cell.type != BLOCK_TYPE.STICKY || cell.tileID != (int)BLOCK_TILES_OTHER.DIRT) ) {
                Destroy(deco.gameObject); }
        }
    }

    private void Start()
    {
        Spritemap spritemap = GetComponent<Spritemap>();
       
        spritemap.Initialize(ATLAS_ID.DECO_TREE);
        transform.localPosition = new Vector3(side, 0, BlockField.GetLayer(LAYER.TOP));
        
        int firstframe = 1;
        int framenum_add = 0;
        if ( side == 1 )
            framenum_add = COUNT;
        
        // Left decos get frames 1, 5, 9 or 13, and right decos add COUNT to the index, giving 17
        // to 29. For example, a random 2 on the right gives 1 + 6 * 4 = 25.
        int frameNum = firstframe + (Random.Range(0, COUNT) + framenum_add) * SPRITE_WIDTH;
        spritemap.SetFrameNum(frameNum);
        
        if ( animate ) {
            // Starts at 70% height and grows to full height over one second.
            transform.localScale = new Vector3(1, 0.7f, 1);
            iTween.ScaleTo(gameObject, iTween.Hash("y", 1f, "time", 1f, "delay", 0.01f, "easetype", "easeInOutQuad"));
        }
    }
    
}
