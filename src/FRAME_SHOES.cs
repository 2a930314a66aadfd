    /// <summary>
    /// Shoe frame numbers one through five; the default zero matches no member.
    /// </summary>
    public enum FRAME_SHOES : int
    {
        DEFAULT = 1,
        FALL = 2,
        JUMP = 3,
        CARRY = 4,
        SIT = 5
    }
