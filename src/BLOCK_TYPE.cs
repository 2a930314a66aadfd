// liefert das Tilesheet-Frame
public enum BLOCK_TYPE : int
{
	/// <summary>
	/// The value is also the tilesheet frame.
	/// </summary>
	NONE		= 0,
	STANDARD	= 1,
	SLIPPY		= 2,
	ITEM		= 3,
	STICKY 		= 4,
	FLOAT 		= 5,
	LIQUID 		= 6,
	TRANSIENT 	= 7,
	DEADLY 		= 8,
    GUN         = 9,
	EMPTY		= NONE,
	NOTYPE		= NONE,
	HALF		= 10

}
