/// <summary>
/// Decoration frame numbers; value 3 is skipped between CAPTAIN and EARPHONES.
/// </summary>
public enum FRAME_DECO : int
{
	PLAYER 		= 1,
	CAPTAIN		= 2,
	EARPHONES	= 4,
	TRAINER		= 5
}
