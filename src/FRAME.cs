/* -- ATLASES -- */
// -> for characters see CHAR_FRAME.cs

/*
 * Texture-Grid (16px x 16px)
 * Displays all textures that are usually used in between those limits.
 * 32 Block textures = 8x4 grid,
 * 48 GUNDIAN textures = 12x4 grid,
 * Remaining grid is used for modificiations and special cases (see below)
 *
 * (0,0)
 *          0,  1,  2,  3,  4,  5,  6,  7,
 *          8,  9, 10, 11, 12, 13, 14, 15,   (16px x 16px)
 *         16, 17, 18, 19, 20, 21, 22, 23,
 *         24, 25, 26, 27, 28, 29, 30, 31,
 *         --------------------------------
 *         32, 33, 34, 35, 36, 37, 38, 39,      STANDARD BLOCKS
 *         40, 41, 42, 43, 44, 45, 46, 47,      IMPORTANT -> DO NOT CHANGE!!!
 *         48, 49, 50, 51, 52, 53, 54, 55,
 *         56, 57, 58, 59, 60, 61, 62, 63,
 *         --------------------------------
 *         64, 65, 66, 67, 68, 69, 70, 71,
 *         72, 73, 74, 75, 76, 77, 78, 79,
 *         80, 81, 82, 83, 84, 85, 86, 87,
 *         88, 89, 90, 91, 92, 93, 94, 95, (0,5)
 *
 * starts here:
 * (0,6)   96, 97, 98, 99, 100,101,102,103,  GUNDIAN
 *        104,105,106,107,108,109,110,111,
 *        112,113,114,115,116,117,118,119,
 *        120,121,122,123,124,125,126,127,
 *        128,129,130,131,132,133,134,135,
 *        136,137,138,...............
 */
public enum FRAME : int
{
	/// <summary>
	/// Frame offsets into the 16-column grid shown above.
	/// </summary>
	WIDTH		= 16,
    GUN         = 13,
    GUNDIAN		= 16,
    DRONE       = 48,
    WUTZI       = 64,
    CLEANBOT    = 80,
	/// <summary>
	/// Frame 7 in the grid above.
	/// </summary>
	GREEN		= 7,		// last row of the basic tiles
	PLANT 		= 9,
	FENCE 		= 45,
	CONTAINER 	= 15,
	WATER_TOP	= 73,
	WATER_DEEP	= 74,
	SOIL		= 65,
	SOIL_HARD 	= 66,
	WOOD_BRICK	= 67,
	WOOD		= 68,
	/// <summary>
	/// Same value as WOOD, so the two names point at the same frame.
	/// </summary>
	TREE		= 68,  // wood deco
	STONE 		= 17,
	HARD_STONE	= 2,
	STONE_BRICK	= 3,
    SHIP        = 140,
	TNT			= 138,
	FUSE		= 139,
    MARKER      = 125,
    /// <summary>
    /// Lies beyond the grid shown above.
    /// </summary>
    ITEM        = 256,
    GHOST_BLOCK = 126

}
