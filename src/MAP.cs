public enum MAP : int
{
	/// <summary>
	/// Locked draws the 'show black image' symbol.
	/// </summary>
	Locked, // draws the 'show black image'-symbol
	Primary,
	Secondary
}
