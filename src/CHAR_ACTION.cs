    /// <summary>
    /// Three character actions with implicit values: OFF 0, FIRE 1, MOVE 2.
    /// </summary>
    public enum CHAR_ACTION : int
    {
        OFF,
        FIRE,
        MOVE
    }
