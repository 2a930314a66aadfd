public enum ITEM : int
{
	MAX_FRAMES 	= 64,	// needs to match the number in blockitem.js

	REPAIR		= 1,	// big medkit
	AMMO		= 2,
	ARMOR		= 3,
	TNT			= 4,
	SPEED		= 5, 	// shift to end speedup
	CONTAINER	= 6, 	// 10 block:  3 rows, 4 columns
	PLANT		= 7, 	// small plant
    AIM         = 8,    // aiming time

    RANDOM      = 15,

	STONE		= 22,
	HARD_STONE	= 23,
  /// <summary>
  /// Same value as HARD_STONE, so the two are the same item.
  /// </summary>
  STONE_BRICK = 23,
  FUSE      = 17,

	SOIL		= 18,
	SOIL_HARD	= 19,
	WOOD_BRICK	= 20,
	WOOD		= 21,

  CHIPS   = 55,
  REPAIRKIT = 56,

	INCOMPATIBLE	= 63,	// not even an item one, executed as FADE
	FADE 		    = 62
}
