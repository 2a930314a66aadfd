    /// <summary>
    /// Character categories; GUN is an alias with the same value as GUNCHAR, zero.
    /// </summary>
    public enum CHAR_TYPE : int
    {
        GUNCHAR,
        GUNDIAN,
        DRONE,
        WUTZI,
        CLEANBOT,
        GUN = GUNCHAR
    }
