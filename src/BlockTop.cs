/*
 * Places decoration sprites on top of a block. An instance without isTopDeco shows a random frame
 * from BlockDeco.DECO for the level's deco type and usually spawns a child BlockTop with isTopDeco
 * set. That child reads its grid position from the Block two levels up, steps through variants
 * with the shared lastDeco counter, and may loop a small animation. Woodland decoration switches
 * to the cave set when the background cell is a FLOAT cave tile.
 */
using UnityEngine;

public class BlockTop : MonoBehaviour {
    
    public static int COUNT = 4;
    private static int DECO_COUNT = 8;
    private static int SPRITE_WIDTH = 12;

    public int gx, gy;
    public bool isTopDeco;
    public bool isBottomDeco;
    public bool isSpecialDeco;
    public bool animate;
    private int ANI_ID;
    private int[] offsets = {0, 1, 4, 7, 8, 9};
    /// <summary>
    /// Shared by all instances, so variants come out 0 to 7 in creation order and then wrap to 0.
    /// </summary>
    private static int lastDeco;

    private void Start () {
        Spritemap spritemap = GetComponent<Spritemap>();
        
        if ( isTopDeco ) {
            spritemap.Initialize(ATLAS_ID.TOPDECO);
            
            // Temporary
            int _gx = transform.parent.transform.parent.GetComponent<Block>().GetGX();
            // The grandparent is the Block that owns the non-top BlockTop which spawned this one.
            int _gy = transform.parent.transform.parent.GetComponent<Block>().GetGY();
            int tileID = BlockLevel.grid[_gx, _gy + 1].tileID;
            
            if ( lastDeco == DECO_COUNT ) lastDeco = 0;

            int variant = lastDeco++;
            DECO_TYPE _decoType = BlockLevel.decoType;

            // Deco cave inside a cave
            if ( _decoType == DECO_TYPE.WOODLAND && BlockLevel.GetBGCell(_gx, _gy).type == BLOCK_TYPE.FLOAT && BlockLevel.GetBGCell(_gx, _gy).tileID >= TerrainBlock.caveTiles )
                _decoType = DECO_TYPE.CAVE;

            transform.localPosition = new Vector3(0, 1, BlockField.GetLayer(LAYER.BLOCKBOTTOM));
            // The -1 and +1 cancel: frame = variant * 12 + offsets[type]. For example, variant 2 with
            // offset 4 gives frame 28.
            int frameNum = variant * SPRITE_WIDTH + (offsets[(int)_decoType] - 1) + 1;
            spritemap.SetFrameNum(frameNum);
            
            if ( _decoType == DECO_TYPE.WOODLAND || _decoType == DECO_TYPE.JUNGLE ) {
                // Woodland and jungle variants loop frames n, n+1, n+2, n+1 at 0.5 s each.
                ANI_ID = spritemap.AddAnim(new int[]{frameNum, frameNum + 1, frameNum + 2, frameNum + 1}, 0.5f, true);
                spritemap.Play(ANI_ID, false);
            }
            
            Vector3 pos = transform.localPosition;
            // Combined with the earlier y of 1, this leaves the sprite 0.5 above its parent.
            pos.y -= 0.5f;
            transform.localPosition = pos;
        }
        else {
            // This test uses the level's deco type before the cave override below, and the sprite
            // is still set up after being hidden.
            if (BlockDeco.DECO [(int)BlockLevel.decoType, 0] == 0)
                gameObject.SetVisibility(false);
                
            spritemap.Initialize(ATLAS_ID.DECO);
            int tileID = BlockLevel.grid[gx, gy + 1].tileID;
            
            transform.localPosition = new Vector3(0, 0, BlockField.GetLayer(LAYER.GRASS));
            DECO_TYPE _decoType = BlockLevel.decoType;

            // Deco cave inside a cave
            if ( _decoType == DECO_TYPE.WOODLAND && BlockLevel.GetBGCell(gx, gy).type == BLOCK_TYPE.FLOAT && BlockLevel.GetBGCell(gx, gy).tileID >= TerrainBlock.caveTiles )
                _decoType = DECO_TYPE.CAVE;

            // Picks one of COUNT (4) frames spaced DECO_WIDTH apart, starting from the type's
            // first frame.
            int frameNum = BlockDeco.DECO [(int)_decoType, 0] + 
            Random.Range(0, COUNT) * BlockDeco.DECO_WIDTH ;
            spritemap.SetFrameNum(frameNum);
            
            // if not flipped version of the block tile
            if ( tileID != (int)BLOCK_TILES_BG.GRASS_PILLOWED_FLIPH || isSpecialDeco ) {
                // create sub object
                GameObject go = (GameObject)Instantiate(Resources.Load("BlockTop"));
                // The child is skipped only when the tile at gy + 1 is the flipped pillowed grass
                // tile, unless isSpecialDeco forces it.
                go.transform.parent = transform;
                go.GetComponent<BlockTop>().isTopDeco = true;
                go.GetComponent<BlockTop>().isSpecialDeco = isSpecialDeco;
            }
            
            if ( animate ) {
                // animate deco popping
                transform.localScale = new Vector3(1, 0, 1);
                // Grows from zero height to full height over one second, after a 0.2 s delay.
                iTween.ScaleTo(gameObject, iTween.Hash("y", 1f, "time", 1f, "delay", 0.2f, "easetype", "easeInOutQuad"));
            }
        }
    }
}
