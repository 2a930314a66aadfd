/// <summary>
/// Game states; Worldmap goes from WORLDMAP_INIT to WORLDMAP, then to LOADING.
/// </summary>
public enum GAME_STATE : int
{
	INIT,
	MENU,
    WORLDMAP_INIT,
    WORLDMAP,
    LOADING,
    INTRO,
    GAME,
    BOSS
}
