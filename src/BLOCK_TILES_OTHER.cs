// Tile ids as the grid holds them (Maps/tiles id + 1)
public enum BLOCK_TILES_OTHER : int
{
	DIRT	= 69
}
