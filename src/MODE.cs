/* modes sind die einzelnen Schritte
 * mit denen man im Endeffekt viele verschiedene Game Modi (e.g. Multiplayer,
 * sarcade, zumstoned, etc.) erstellen kann.
 */

public enum MODE : int
{
	/// <summary>
	/// The values are identifiers, not an order of steps.
	/// </summary>
	MODE_NULL 				= 300,
	
	MODE_SET_BLOCKS 		= 150,
	MODE_BLOCK_FALL			= 1500,
  MODE_GUNS_AIMING    = 1000,
	MODE_FIRE 				= 50,
	MODE_PROCESS_BULLETS 	= 333,
	MODE_PROCESS_PILLOWING	= 80,
	MODE_MOVE_BLOCKS 		  = 110,
	MODE_MOVE_GUNS 			  = 120,
	MODE_SPEED_GUN	 		  = 121,

	MODE_WAIT 				    = 100,
	MODE_NEXTROUND 			  = 101,
	MODE_GAMEOVER 			  = 102
}
