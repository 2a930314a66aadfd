/*
 * Color helpers that write RGB as six hex digits, and read them back with a chosen alpha and a
 * white fallback for short input.
 */
using System;
using UnityEngine;

public class SpriteUtils
{
  public static string ColorToHex(Color32 color)
  {
    string hex =  color.r.ToString("X2") +
                  color.g.ToString("X2") +
                  color.b.ToString("X2");

    return hex;
  }

  public static Color HexToColor(string hex = "ffffff", float alpha = 1f)
  {
    // A null string or one with fewer than six characters is logged and replaced with white.
    if(hex == null || hex.Length <= 5) 
    {
      Debug.Log ("error");
      hex = "ffffff";
    }
    Byte r = Byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
    Byte g = Byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
    Byte b = Byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
    // For example, alpha 0.5 gives RoundToInt(127.5) = 128, while alpha outside 0–1 produces a
    // number outside the byte range and Byte.Parse throws.
    Byte a = Byte.Parse(Mathf.RoundToInt(alpha * 255).ToString());
    return new Color32(r, g, b, a);
  }

  public static int test()
  {
    // The upper bound of the integer Range is exclusive, so this returns 1 to 9.
    return UnityEngine.Random.Range(1, 10);
  }

  private void Update()
  {

  }
}
