/*
 * Tests the outline maths. Triangulating a concave outline gives its true area whichever way it
 * winds. GetPolygonSurface's sign follows the winding. The inside tests let the caller decide
 * whether a point on an edge counts. TriangulatedArea chains TriangulatorOLD into
 * MeshUtils.GetMeshArea, so one number checks both.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The outline maths that claims rest on: triangulation, areas and inside tests.
/// </summary>
public class GeometryTests
{
    // An L of area 3, anticlockwise, with a duplicate point and a point in the middle of an edge.
    static readonly Vector2[] L =
    {
        new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(2, 1),
        new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2)
    };

    /// <summary>
    /// Lifts each outline point to z = 0 as a mesh vertex and uses TriangulatorOLD's index list as
    /// the triangles, so a wrong or missing triangle shows up as a wrong area.
    /// </summary>
    static float TriangulatedArea(Vector2[] outline)
    {
        var mesh = new Mesh { vertices = outline.Select(p => (Vector3)p).ToArray(), triangles = new TriangulatorOLD(outline).Triangulate() };
        return MeshUtils.GetMeshArea(mesh);
    }

    [Fact]
    public void ConcaveOutlinesTriangulateToTheirAreaEitherWay()
    {
        // The area is the 2 by 1 bottom strip plus the 1 by 1 top-left square, so 3. The duplicate
        // point and the point in the middle of an edge must not add or drop area.
        Assert.Equal(3, TriangulatedArea(L), 4);
        Assert.Equal(3, TriangulatedArea(L.Reverse().ToArray()), 4);
        // Two points enclose nothing, so the result must be an empty index list.
        Assert.Empty(new TriangulatorOLD(new[] { Vector2.zero, new Vector2(1, 1) }).Triangulate());
    }

    [Fact]
    public void SurfaceIsPositiveForClockwiseOutlines()
    {
        // The L as listed runs anticlockwise and gives -3. Reversed, it gives +3, so only the sign
        // carries the winding.
        Assert.Equal(-3, MathUtils.GetPolygonSurface(L.ToList()), 4);
        Assert.Equal(3, MathUtils.GetPolygonSurface(L.Reverse().ToList()), 4);
    }

    [Fact]
    public void PointsOnTheOutlineCountAsAsked()
    {
        List<Vector2> square = new List<Vector2> { new Vector2(0, 0), new Vector2(0, 2), new Vector2(2, 2), new Vector2(2, 0) };
        Vector2 onEdge = new Vector2(2, 1), inside = new Vector2(1, 1), outside = new Vector2(3, 1);

        // The point (2, 1) lies on the square's right edge, so the flag alone decides the answer.
        Assert.True(MeshUtils.IsPointInsideSkipEdges(onEdge, square, true));
        Assert.False(MeshUtils.IsPointInsideSkipEdges(onEdge, square, false));
        Assert.True(MeshUtils.IsPointInsideSkipEdges(inside, square, false));
        // With a list, every point must pass; adding (3, 1), which lies outside, turns the answer
        // false.
        Assert.True(MeshUtils.IsPointInsideSkipEdges(new List<Vector2> { onEdge, inside }, square, true));
        Assert.False(MeshUtils.IsPointInsideSkipEdges(new List<Vector2> { onEdge, inside, outside }, square, true));
        Assert.False(MeshUtils.IsPointInside(outside, square));
    }
}
