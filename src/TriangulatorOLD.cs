using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ear clipping of a simple polygon given in either winding. The triangles come out clockwise,
/// the winding that faces a camera looking down +z. Degenerate outlines never stop it: flat
/// vertices (duplicates, collinear runs) are dropped, and when no ear is left the most convex
/// vertex is clipped anyway.
/// </summary>
public class TriangulatorOLD
{
    // A turn this small is taken as flat: the vertex is dropped without a triangle.
    const float FlatTurn = 1e-6f;

    Vector2[] _points;
    // 1 when the outline is anticlockwise, -1 when it is clockwise.
    float _sign;

    public TriangulatorOLD(Vector2[] points)
    {
        _points = points;
    }

    public int[] Triangulate()
    {
        List<int> triangles = new List<int>();
        if (_points.Length < 3)
        {
            return triangles.ToArray();
        }

        float area = 0;
        for (int i = 0; i < _points.Length; i++)
        {
            Vector2 a = _points[i];
            Vector2 b = _points[(i + 1) % _points.Length];
            area += a.x * b.y - b.x * a.y;
        }
        _sign = area < 0 ? -1f : 1f;

        List<int> remaining = new List<int>(_points.Length);
        for (int i = 0; i < _points.Length; i++)
        {
            remaining.Add(i);
        }

        // Every pass removes one vertex, so the loop ends after at most Length - 3 passes.
        int start = 0;
        while (remaining.Count > 3)
        {
            int count = remaining.Count;
            int clip = -1;
            for (int k = 0; k < count; k++)
            {
                int i = (start + k) % count;
                if (IsEar(remaining, i))
                {
                    clip = i;
                    break;
                }
            }
            if (clip < 0)
            {
                clip = MostConvex(remaining);
            }

            if (Turn(remaining, clip) > FlatTurn)
            {
                AddTriangle(triangles, remaining, clip);
            }
            remaining.RemoveAt(clip);
            // The neighbours of the clipped vertex are the likeliest next ears.
            start = (clip - 1 + remaining.Count) % remaining.Count;
        }
        if (Turn(remaining, 1) > FlatTurn)
        {
            AddTriangle(triangles, remaining, 1);
        }
        return triangles.ToArray();
    }

    // Positive when the vertex turns the same way as the outline (convex), 0 when flat.
    float Turn(List<int> remaining, int i)
    {
        int count = remaining.Count;
        Vector2 a = _points[remaining[(i - 1 + count) % count]];
        Vector2 b = _points[remaining[i]];
        Vector2 c = _points[remaining[(i + 1) % count]];
        return Cross(a, b, c) * _sign;
    }

    // A flat vertex counts as an ear too: removing it changes no area.
    bool IsEar(List<int> remaining, int i)
    {
        float turn = Turn(remaining, i);
        if (Mathf.Abs(turn) <= FlatTurn)
        {
            return true;
        }
        if (turn < 0)
        {
            return false;
        }
        int count = remaining.Count;
        int previous = (i - 1 + count) % count;
        int next = (i + 1) % count;
        Vector2 a = _points[remaining[previous]];
        Vector2 b = _points[remaining[i]];
        Vector2 c = _points[remaining[next]];
        for (int k = 0; k < count; k++)
        {
            if (k == previous || k == i || k == next)
            {
                continue;
            }
            Vector2 p = _points[remaining[k]];
            // A vertex inside or on the triangle (a reflex vertex on the diagonal) blocks the ear;
            // duplicates of the triangle's own corners do not.
            if (p == a || p == b || p == c)
            {
                continue;
            }
            if (Cross(a, b, p) * _sign >= 0 && Cross(b, c, p) * _sign >= 0 && Cross(c, a, p) * _sign >= 0)
            {
                return false;
            }
        }
        return true;
    }

    int MostConvex(List<int> remaining)
    {
        int best = 0;
        float bestTurn = float.NegativeInfinity;
        for (int i = 0; i < remaining.Count; i++)
        {
            float turn = Turn(remaining, i);
            if (turn > bestTurn)
            {
                bestTurn = turn;
                best = i;
            }
        }
        return best;
    }

    void AddTriangle(List<int> triangles, List<int> remaining, int i)
    {
        int count = remaining.Count;
        int a = remaining[(i - 1 + count) % count];
        int b = remaining[i];
        int c = remaining[(i + 1) % count];
        // Written clockwise whatever the outline's winding.
        if (_sign > 0)
        {
            triangles.Add(a);
            triangles.Add(c);
            triangles.Add(b);
        }
        else
        {
            triangles.Add(a);
            triangles.Add(b);
            triangles.Add(c);
        }
    }

    // Twice the signed area of the triangle, positive when a, b, c turn anticlockwise.
    static float Cross(Vector2 a, Vector2 b, Vector2 c)
    {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }
}
