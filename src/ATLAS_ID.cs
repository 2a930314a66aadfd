/// <summary>
/// Identifiers for texture atlases, passed to Spritemap.Initialize by the worldmap sprites. Values
/// are implicit, counting up from zero in declaration order. Inserting or reordering a member
/// therefore renumbers every later member, which matters wherever these values are stored or
/// compared as integers. The existing note on ITEMBOXEDGE matches its position, 13.
/// </summary>
public enum ATLAS_ID : int
{
	MINIMAP_WIDE,
	MINIMAP_BIG,
	MINIMAP_256,
	MINIMAP_CLOUDS,
	FLAG,
	
	TERRAIN,
    TERRAIN_BG,
	DECO,
	TOPDECO_SPECIAL,
	TOPDECO,
	DECO_TREE,
	DAMAGE,
	ITEMS,
	ITEMBOXEDGE, // 13
	ITEMBAR,
    TERRAIN_MINI,
    TOPLIMIT,

    GUN,
    GUN_FLIPPED,
    GUNDIAN,
    
    GUNDIAN_STONE,
    GUNDIAN_DECO,
    
    DRONE,
    WUTZI,
    BOARDCOMPUTER,
    BOARDCOMPUTER_MOBILE,

    PLAYER,
    CAPTAIN,
    COMMANDER,
    MECHANIC,
    FUNKY,
    LADY,
    GUNDALF,

    CLEANBOT,

    BIRD,
    BIRD_FLY,

    SUN,
    SUN_EYES,

    ARMOR,
    POWER,
    BULLETS,
    CROSSHAIR,
    COUNTDOWN,

    EXPLOSION6,
    SMOKE,
    ITEMBOXEDGE8,
    
    MUZZLE_FLASH,

    SB_WHITE_NORMAL,
    SB_WHITE_TIP,
    SB_WHITE_THINK,
    SB_WHITE_THINK_TIP,

    SB_BLUE_NORMAL,
    SB_BLUE_TIP,
    SB_BLUE_THINK,
    SB_BLUE_THINK_TIP,

    SB_PINK_NORMAL,
    SB_PINK_TIP,
    SB_PINK_THINK,
    SB_PINK_THINK_TIP,

    SPACESHIP_CARGO,
    SPACESHIP_CABIN,
    SPACESHIP_COCKPIT,
    SPACESHIP_DRIVEFLAME,
    SPACESHIP_LIGHT,

    TUTORIAL_DISPLAY,
    BUTTON_SPACE,
    BUTTON_NEXT,

    SHIP_FRONT,
    SHIP_DAMAGE,

    EMOS,

    MINI_SPACESHIP,

    NUMBERS,

    EXPLOSION,

    MANUAL,
    MANUAL_LINES,
    MANUAL_TEXT,
    MANUAL_NUM
}
