/// <summary>
/// Body frame numbers set explicitly; the default zero matches no member.
/// </summary>
public enum FRAME_BODY : int
{
	OFF 	= 1,
	DEFAULT = 4,
	DAMAGED = 7,
	CARRY	= 8
}
