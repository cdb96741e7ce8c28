using System.Collections.Generic;
using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// Signed area by the shoelace formula, positive for a clockwise outline (as the zones are
    /// laid out) and negative for an anticlockwise one.
    /// </summary>
    public static float GetPolygonSurface(List<Vector2> polygon)
    {
        float sum = 0;
        for (int i = 0; i < polygon.Count; i++)
        {
            Vector2 a = polygon[i];
            Vector2 b = polygon[(i + 1) % polygon.Count];
            sum += b.x * a.y - a.x * b.y;
        }
        return sum / 2f;
    }
}
