/// <summary>
/// Alignment as a signed value: LEFT -1, CENTER 0, RIGHT 1.
/// </summary>
public enum EMO_ALIGN : int
{
  LEFT = -1,
  RIGHT = 1,
  CENTER = 0
}
