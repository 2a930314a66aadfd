/// <summary>
/// Character subtypes numbered implicitly from zero, from PLAYER to GUNDIAN_STONE.
/// </summary>
public enum CHAR_SUBTYPE : int
{
    PLAYER,
    CAPTAIN,
    COMMANDER,
    FUNKY,
    MECHANIC,
    LADY,
    GUNDALF,
    GUNDIAN_STONE
}
