/// <summary>
/// Two hit-point markers with the explicit values 99 and 88.
/// </summary>
public enum HP_TYPE : int
{
	SOLID 		= 99,
	TOUGH 		= 88
}
