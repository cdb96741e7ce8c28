using System.Collections.Generic;
using UnityEngine;

public static class MeshUtils
{
    // How far from an edge a point still counts as lying on the outline.
    const float EdgeEpsilon = 0.01f;

    /// <summary>
    /// The area the mesh's triangles cover in the x/y plane.
    /// </summary>
    public static float GetMeshArea(Mesh mesh)
    {
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        float area = 0;
        for (int i = 0; i + 2 < triangles.Length; i += 3)
        {
            Vector3 a = vertices[triangles[i]];
            Vector3 b = vertices[triangles[i + 1]];
            Vector3 c = vertices[triangles[i + 2]];
            area += Mathf.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2f;
        }
        return area;
    }

    /// <summary>
    /// Even-odd rule: a ray from the point crosses the outline an odd number of times.
    /// </summary>
    public static bool IsPointInside(Vector2 point, List<Vector2> polygon)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            Vector2 a = polygon[i];
            Vector2 b = polygon[j];
            if ((a.y > point.y) != (b.y > point.y)
                && point.x < a.x + (b.x - a.x) * (point.y - a.y) / (b.y - a.y))
            {
                inside = !inside;
            }
        }
        return inside;
    }

    /// <summary>
    /// A point lying on the outline answers onEdgeIsInside; any other point follows the even-odd
    /// rule.
    /// </summary>
    public static bool IsPointInsideSkipEdges(Vector2 point, List<Vector2> polygon, bool onEdgeIsInside)
    {
        if (IsPointOnOutline(point, polygon))
        {
            return onEdgeIsInside;
        }
        return IsPointInside(point, polygon);
    }

    /// <summary>
    /// True when every point is inside by the rule above.
    /// </summary>
    public static bool IsPointInsideSkipEdges(List<Vector2> points, List<Vector2> polygon, bool onEdgeIsInside)
    {
        foreach (Vector2 point in points)
        {
            if (!IsPointInsideSkipEdges(point, polygon, onEdgeIsInside))
            {
                return false;
            }
        }
        return true;
    }

    static bool IsPointOnOutline(Vector2 point, List<Vector2> polygon)
    {
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            Vector2 a = polygon[j];
            Vector2 ab = polygon[i] - a;
            Vector2 ap = point - a;
            float lengthSqr = ab.x * ab.x + ab.y * ab.y;
            // Projection of the point onto the edge, clamped to its ends.
            float t = lengthSqr > 0 ? Mathf.Clamp01((ap.x * ab.x + ap.y * ab.y) / lengthSqr) : 0;
            float dx = ap.x - ab.x * t;
            float dy = ap.y - ab.y * t;
            if (dx * dx + dy * dy <= EdgeEpsilon * EdgeEpsilon)
            {
                return true;
            }
        }
        return false;
    }
}
