    /// <summary>
    /// Frame numbers; EAT and WALK share frame four.
    /// </summary>
    public enum WUTZI_FRAME : int
    {
        STAND = 1,
        SEARCH = 3,
        EAT = 4,
        WALK = 4,
        CAPTAIN = 8
    }
