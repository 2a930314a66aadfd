/*
 * Decides which grid blocks are held up and drops the rest one row at a time. Check is meant to be
 * called repeatedly after RequestPillowing. Each call runs CalcTmpPillowed, which labels the cells
 * from row 1 up with tmpPillowed through repeated IsPillowed passes. It then runs
 * MoveUnpillowedBlocksDown, which shifts unheld blocks to row gy - 1. The cells' tmpPillowed,
 * tmpPending and tmpVisited fields and the unpillowedBlocks counter are shared by these methods
 * and rebuilt on every Check. Check returns false once a pass finds no unheld blocks.
 */
using UnityEngine;

public class BlockPhysic : MonoBehaviour {

    /// <summary>
    /// Counts the non-empty cells resolved as NO in the latest CalcTmpPillowed. Zero ends the loop
    /// in Check.
    /// </summary>
    public int unpillowedBlocks;
    public bool reqPillowing;
    
    public void RequestPillowing(){
        reqPillowing = true;
    }

    public bool IsPillowing(){
        return reqPillowing;
    }

    /// <summary>
    /// Coordinates here are relative to BlockField.GetGridX and GetGridY. IsSameBlockType and
    /// IsPillowed check them against GRID_WIDTH and GRID_HEIGHT before calling this.
    /// </summary>
    private Cell GetCell(int gx, int gy){
        return BlockLevel.grid[gx + BlockField.GetGridX(), gy + BlockField.GetGridY()];
    }

	/// <summary>
	/// Returns true while another call is needed. Without a pending request it does nothing and
	/// returns false.
	/// </summary>
	public bool Check() {
        if (reqPillowing) {
            // Calc Tmp Pillow Data for Blocks
            CalcTmpPillowed();

            // MOVE UNPILLOWED BLOCKS DOWN
            MoveUnpillowedBlocksDown();

            // NO BLOCKS MOVED
            // WE ARE DONE
            if ( unpillowedBlocks == 0 ) {
                reqPillowing = false;
            }
        }

        return reqPillowing;
    }

    // SET UP TEMP STUFF
    public void CalcTmpPillowed()
    {

        ///////////////////////////////
        // INIT
        ///////////////////////////////

        unpillowedBlocks = 0;
        int pending = 0;
        // Starting pending_prev at the full cell count guarantees at least one extra pass. The
        // loop then repeats while each pass resolves more cells and stops at the first pass that
        // makes no progress.
        int pending_prev = BlockField.GRID_WIDTH * BlockField.GRID_HEIGHT;

        // Set All to Pending
        for ( int gy = 1; gy < BlockField.GRID_HEIGHT; gy++ ){
            // Row 0 is left out of every loop here (gy starts at 1), so its tmp fields are never
            // reset by this method.
            for ( int gx = 0; gx < BlockField.GRID_WIDTH; gx++ ){
                Cell cell = GetCell(gx, gy);

                // RESET ALL PILLOW CONDITION
                cell.tmpPillowed = PILLOWED.UNKNOWN; 
                
                // set all to pending
                cell.tmpPending = true;
                cell.tmpVisited = false;
            }
        }

        // Solve for Pillow Condition
        for ( int gy = 1; gy < BlockField.GRID_HEIGHT; gy++ ){
            // First pass: IsPillowed recurses through neighbours, and a cell that runs into a
            // cycle of cells still being visited comes back UNKNOWN.
            for ( int gx = 0; gx < BlockField.GRID_WIDTH; gx++ ){
                Cell cell = GetCell(gx, gy);
                cell.tmpPillowed = IsPillowed(gx, gy);
                if ( cell.tmpPillowed == PILLOWED.UNKNOWN ) {
                    pending++;
                }
            }
        }
        
        while ( pending < pending_prev ) {
            // done test
            pending_prev = pending;
            pending = 0;
            
            // Set All Pending to Pending
            for ( int gy = 1; gy < BlockField.GRID_HEIGHT; gy++ ){
                for ( int gx = 0; gx < BlockField.GRID_WIDTH; gx++ ){
                    Cell cell = GetCell(gx, gy);
                    if ( cell.tmpPillowed == PILLOWED.UNKNOWN ) {
                        // RESET PENDING ONLY
                        cell.tmpPending = true;
                        cell.tmpVisited = false;
                    }
                }
            }
            
            // Solve for Pillow Condition
            for ( int gy = 1; gy < BlockField.GRID_HEIGHT; gy++ ){
                for ( int gx = 0; gx < BlockField.GRID_WIDTH; gx++ ){
                    Cell cell = GetCell(gx, gy);
                    cell.tmpPillowed = IsPillowed(gx, gy);
                    if ( cell.tmpPillowed == PILLOWED.UNKNOWN ) {
                        pending++;
                    }
                }
            }
    
        }
        
        // solve one more with dependency lock
        if ( pending > 0 ) {
            // Cells still UNKNOWN after progress stops depend only on one another, so none of them
            // can be held. They are settled as NO and counted.
            for ( int gy = 1; gy < BlockField.GRID_HEIGHT; gy++ ){
                for ( int gx = 0; gx < BlockField.GRID_WIDTH; gx++ ){
                    Cell cell = GetCell(gx, gy);
                    if ( cell.tmpPillowed == PILLOWED.UNKNOWN ) {
                        cell.tmpPillowed = PILLOWED.NO;
                        unpillowedBlocks++;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// The move is all-or-nothing. The first scan cancels it entirely if any unheld block sits over
    /// a held cell whose type index is within BLOCK_TYPE_COL_COUNT and is not ITEM, LIQUID or
    /// TRANSIENT.
    /// </summary>
    public void MoveUnpillowedBlocksDown() {
        bool doMove = true;
        for ( int gy = 1; gy < BlockField.GRID_HEIGHT && doMove; gy++ ){
            for ( int gx = 0; gx < BlockField.GRID_WIDTH && doMove; gx++ ){
                Cell cell = GetCell(gx, gy);
                if ( cell.type != BLOCK_TYPE.EMPTY && cell.tmpPillowed == PILLOWED.NO ) {
                    Cell cellunder = GetCell(gx, gy - 1);
                    if ( cellunder.tmpPillowed == PILLOWED.YES && BlockField.CheckIdx((int)cellunder.type, Block.BLOCK_TYPE_COL_COUNT ) && ( cellunder.type != BLOCK_TYPE.ITEM && cellunder.type != BLOCK_TYPE.LIQUID && cellunder.type != BLOCK_TYPE.TRANSIENT ) ) {
                        doMove = false;
                    }
                }
            }
        }
        
        if ( doMove ) {
            // Rows are walked upward from 1, so the cell at gy - 1 has already been handled before
            // a block is copied into it.
            for ( int gy = 1; gy < BlockField.GRID_HEIGHT && doMove; gy++ ){
                for ( int gx = 0; gx < BlockField.GRID_WIDTH && doMove; gx++ ){
                    Cell cell = GetCell(gx, gy);
                    if ( cell.type != BLOCK_TYPE.EMPTY && cell.tmpPillowed == PILLOWED.NO ) {
                        // move to under cell
                        if ( gy > 0 ) {
                            Cell cellunder = GetCell(gx, gy - 1);
                            
                            // Copies the cell data down, then moves the block object one row with
                            // Block.MoveDown. A block that lands in row 0 is destroyed and that
                            // cell cleared instead.
                            cellunder.CopyFrom(cell);
                            
                            if ( cellunder.block ) {
                                if ( gy == 1 ) {
                                    if ( cellunder.block )
                                        Destroy(cellunder.block);
                                    
                                    cellunder.Clear();
                                }
                                else {
                                    cellunder.block.GetComponent<Block>().MoveDown(1); // move down transform-wise
                                }
                            }
                        }
                        
                        // The source cell is emptied whether or not a block object came along.
                        cell.Clear();
                    }
                }
            }  
        }
    }

    /// <summary>
    /// Decides whether a neighbour counts as connected. It must be in range and non-empty, and must
    /// share source's tileID unless source is STICKY, which joins any non-empty neighbour. SLIPPY,
    /// ITEM, LIQUID and TRANSIENT sources never connect.
    /// </summary>
    public bool IsSameBlockType (int gx, int gy, Cell source) {
        if ( BlockField.CheckIdx(gx, BlockField.GRID_WIDTH) && BlockField.CheckIdx(gy, BlockField.GRID_HEIGHT) ) {
            Cell target = GetCell (gx, gy);
            return  target.type != BLOCK_TYPE.EMPTY &&
                    ( source.tileID == target.tileID || source.type == BLOCK_TYPE.STICKY ) &&
                    ( source.type != BLOCK_TYPE.SLIPPY && source.type != BLOCK_TYPE.ITEM && source.type != BLOCK_TYPE.LIQUID && source.type != BLOCK_TYPE.TRANSIENT );
        }
        return false;
    }
    
    /// <summary>
    /// Resolves one cell. Empty cells are NO, FLOAT cells are YES, and out-of-range cells are NO.
    /// Other cells ask all four neighbours: the gy - 1 answer counts as is, while the other three
    /// count only when IsSameBlockType agrees. Any YES, or a cell in column 0, the last column or
    /// the last row, gives YES. Otherwise any UNKNOWN keeps the cell UNKNOWN, and if there is none
    /// it is NO and counted. For example, a block over a YES cell at gy - 1 is YES whatever its
    /// type.
    /// </summary>
    public PILLOWED IsPillowed(int gx, int gy) {
        if ( BlockField.CheckIdx(gx, BlockField.GRID_WIDTH) && BlockField.CheckIdx(gy, BlockField.GRID_HEIGHT) ) {
            Cell cell = GetCell (gx, gy);
            
            // A visited cell that is still pending is mid-recursion, so returning UNKNOWN breaks
            // the cycle. Otherwise the settled answer is reused.
            if ( cell.tmpVisited ) {
                if ( cell.tmpPending )
                    return PILLOWED.UNKNOWN;
                else 
                    return cell.tmpPillowed;
            }
            // Marked visited before recursing, so that the neighbours' calls see this cell as
            // pending.
            cell.tmpVisited = true;
            
            if ( cell.type == BLOCK_TYPE.EMPTY ) {
                cell.tmpPillowed = PILLOWED.NO;
            }
            else if ( cell.type == BLOCK_TYPE.FLOAT ) {
                cell.tmpPillowed = PILLOWED.YES;
            }
            else {
                PILLOWED [] p4 = new PILLOWED[4];
                bool [] bp4 = new bool[4];
                p4[0] = IsPillowed(gx, gy - 1);   // top
                p4[1] = IsPillowed(gx - 1, gy);   // left
                p4[2] = IsPillowed(gx + 1, gy);   // right
                p4[3] = IsPillowed(gx, gy + 1);   // bottom
                
                // check check only same blocks
                bp4[0] = IsSameBlockType(gx, gy - 1, cell);   // top
                bp4[1] = IsSameBlockType(gx - 1, gy, cell);   // left
                bp4[2] = IsSameBlockType(gx + 1, gy, cell);   // right
                bp4[3] = IsSameBlockType(gx, gy + 1, cell);   // bottom
                
                p4[1] = bp4[1] ? p4[1] : PILLOWED.NO;   // left
                p4[2] = bp4[2] ? p4[2] : PILLOWED.NO;   // right
                p4[3] = bp4[3] ? p4[3] : PILLOWED.NO;   // bottom
    
                // calc who is pillowed
                bool couldBePillowed = 
                    p4[0] == PILLOWED.YES ||
                    p4[1] == PILLOWED.YES ||
                    p4[2] == PILLOWED.YES ||
                    p4[3] == PILLOWED.YES;
                    
                // side walls are pillowed
                if ( gx == BlockField.GRID_WIDTH - 1 || gx == 0 || gy == BlockField.GRID_HEIGHT - 1 ) {
                    couldBePillowed = true;
                } 

                if ( couldBePillowed ) { 
                    cell.tmpPillowed = PILLOWED.YES;
                }
                else { 
                    cell.tmpPillowed = PILLOWED.NO;
                    for ( int i = 0; i < 4; i++) { 
                        if ( p4[i] == PILLOWED.UNKNOWN ) {
                            // could become pillowed in the future
                            cell.tmpPillowed = PILLOWED.UNKNOWN;
                            break;
                        }
                    }
    
                    if ( cell.tmpPillowed == PILLOWED.NO ) {
                        unpillowedBlocks++;
                    }
                }
            }
            
            // Clearing pending lets later calls in this pass reuse the result.
            cell.tmpPending = false;
            
            return cell.tmpPillowed;
        }
        
        return PILLOWED.NO;
    }

}
