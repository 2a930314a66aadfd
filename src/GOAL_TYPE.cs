/// <summary>
/// Goal kinds numbered zero to three, so NONE is the default.
/// </summary>
public enum GOAL_TYPE : int
{
	NONE,
	PRIMARY,
	SECONDARY,
	SECRET
}
