/// <summary>
/// Layer values for object groups; several share a number, e.g. FOREGROUND, ANIMALS and ITEMBAR all
/// -30.
/// </summary>
public enum LAYER : int
{
	BACKGROUND 	= 20,
	FOREGROUND	= -30,
	BLOCKFG		= -29,
	COMPUTER	= 15,
	BLOCKBOTTOM	= 2,
	
	WATER		= -9,

	GUN			= -15,
	GUNBG		= -11,
	ENEMY		= -10,
	ANIMALS		= -30,
	
	GRASS		= -2,
	TOPDECO		= 2,
	TOP			= -3,
	DECO		= -3,
	DAMAGE		= -10,
	ITEM		= -5,
	ITEMBAR		= -30,

	TRAJECTORY	= -1,
	AIM			= -20,

	SMOKE 		= -40
}
