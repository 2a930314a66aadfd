    /// <summary>
    /// Update directions; ALL and UP_DOWN both equal zero, the default value.
    /// </summary>
    public enum GUN_UPDATE : int
    {
        UP = 1,
        DOWN = 2,
        ALL = 0,
        UP_DOWN = ALL
    }
