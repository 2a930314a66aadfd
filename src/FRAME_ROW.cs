/// <summary>
/// Row numbers zero to five, one row per named part.
/// </summary>
public enum FRAME_ROW : int
{
	BODY		= 0,
	TALK		= 1,
	EYES		= 2,
    SHOES_FRONT = 3,
    SHOES_BACK  = 4,
    DECO        = 5
}
