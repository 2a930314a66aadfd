/*
 * Converts between Color32 values and six-digit RGB hex strings. Alpha is dropped when writing and
 * set to 255 when reading.
 */
using System.Globalization;
using System;
using UnityEngine;

public class ColorUtils
{
  public static string ColorToHex(Color32 color)
  {
    string hex =  color.r.ToString("X2") +
                  color.g.ToString("X2") +
                  color.b.ToString("X2");

    return hex;
  }

  public static Color HexToColor(string hex)
  {
    // The string needs at least six hex digits and no leading '#', for example "FF8000" gives
    // (255, 128, 0); a shorter or non-hex string throws.
    Byte r = Byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
    Byte g = Byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
    Byte b = Byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
    return new Color32(r, g, b, 255);
  }
}
