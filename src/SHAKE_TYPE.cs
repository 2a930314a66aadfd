/* verschiedene Shake-Typen */
public enum SHAKE_TYPE : int
{
	/// <summary>
	/// Axes the shake moves along; MiniSpaceship uses TWO_D.
	/// </summary>
	ONE_D_X,
	ONE_D_Y,
	TWO_D,
	THREE_D
}
