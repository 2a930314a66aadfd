/*
 * Static helpers for parsing comma-separated integers, rotating jagged int grids, testing
 * rectangle overlap with negative sizes normalised, and logging a grid.
 */
using System;
using UnityEngine;

public class MathUtils : MonoBehaviour
{
    public static int[] SplitToInt(string str)
    {
        // Each piece goes to int.Parse, so "3,4" gives [3, 4], while an empty string or "1,,2"
        // throws.
        string[] array = str.Split(new char[] { ',' });
        int[] result = new int[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            result[i] = int.Parse(array[i]);
        }
        return result;
    }

    /// <summary>
    /// Rotates clockwise and assumes every row is as long as source[0]. For example, [[1,2],[3,4]]
    /// becomes [[3,1],[4,2]].
    /// </summary>
    public static int[][] Rotate2DArray(int[][] source)
    {
        int columns = source[0].Length;
        int length = source.Length;
        int[][] result = new int[columns][];
        for (int i = columns - 1; i >= 0; i--)
        {
            result[i] = new int[length];
            for (int j = 0; j < length; j++)
            {
                result[i][j] = source[length - j - 1][i];
            }
        }
        return result;
    }

    public static bool Intersect(Rect a, Rect b)
    {
        FlipNegative(ref a);
        FlipNegative(ref b);
        // The comparisons are strict, so rectangles that only share an edge do not count as
        // intersecting.
        bool xOverlap = (a.xMin < b.xMax) && (a.xMax > b.xMin);
        bool yOverlap = (a.yMin < b.yMax) && (a.yMax > b.yMin);
        return xOverlap && yOverlap;
    }

    /// <summary>
    /// Moves the origin so the same area has a positive size. For example, x = 10 with width = -4
    /// becomes x = 6 with width = 4.
    /// </summary>
    public static void FlipNegative(ref Rect r)
    {
        float swap;
        if (r.width < 0)
        {
            float x = r.x;
            r.width = swap = r.width * -1;
            r.x = x - swap;
        }
        if (r.height < 0)
        {
            float y = r.y;
            r.height = swap = r.height * -1;
            r.y = y - swap;
        }
    }

    public static void TraceArray(int[][] arr)
    {
        string str = string.Empty;
        print(arr.Length + " " + arr[0].Length);
        for (int i = 0; i < arr.Length; i++)
        {
            for (int j = 0; j < arr[i].Length; j++)
            {
                string o = arr[i][j].ToString();
                // Values are joined with no separator, so multi-digit entries run together in the
                // log.
                str = str + o;
            }
            str = str + "\n";
        }
        Debug.Log(str);
    }
}
