    /// <summary>
    /// Eye frame numbers running consecutively from one to six; zero matches no member.
    /// </summary>
    public enum FRAME_EYES : int
    {
        DEFAULT = 1,
        BLINK = 2,
        OFF = 3,
        SWIM = 4,
        CARRY = 5,
        DAMAGED = 6
    }
