// liefert das Tilesheet-Frame
internal enum DECO_FRAME : int
{
	/// <summary>
	/// Tilesheet frame index.
	/// </summary>
	GRASS	= 0,
	SNOW	= 1
}
