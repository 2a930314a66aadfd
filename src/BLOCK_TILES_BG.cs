// Tile ids as the grid holds them (Maps/tiles id + 1)
public enum BLOCK_TILES_BG : int
{
	GRASS_PILLOWED_FLIPH	= 6
}
