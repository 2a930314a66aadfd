/// <summary>
/// Tutorial frame numbers; six is skipped between ROTATE and FACE.
/// </summary>
public enum TUT_FRAME : int
{
  EMPTY = 1,
  SET = 2,
  AIM = 3,
  LINES = 4,
  ROTATE = 5,
  FACE = 7,
  FACE_TALK = 8
}
