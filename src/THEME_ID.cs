/// <summary>
/// Themes; Worldmap treats Night and DeepSpace as night and shows stars for them.
/// </summary>
public enum THEME_ID : int
{
	Day,
	Night,
	Dusk,
	Sunset,
	Dawn,
	Snow,
	Sand,
	Lava,
	DeepSpace
}
