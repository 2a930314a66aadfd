/// <summary>
/// Three-state flag where UNKNOWN (-1) differs from the zero default, NO.
/// </summary>
public enum PILLOWED : int
{
	UNKNOWN = -1,
	NO		= 0,
	YES		= 1
}
