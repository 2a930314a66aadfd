/// <summary>
/// Two emote kinds with values starting at one, so zero matches no member.
/// </summary>
public enum EMO_TYPE : int
{
	SWEATDROP = 1,
	HEART = 2
}
