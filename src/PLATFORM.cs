/// <summary>
/// Target platforms; PC is zero and is therefore the default value.
/// </summary>
public enum PLATFORM : int
{
	PC,
	PS_VITA
}
