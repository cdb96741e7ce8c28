/*
 * Builds and reshapes a 2D polygon area that belongs to one player. The area is kept as a
 * local-space vertex ring in mesh_Vertices, and that ring drives a triangulated mesh, a shadow
 * mesh on a child object and a PolygonCollider2D. Start adds these components and calls
 * InitialiseCircle, so every other mesh method depends on Start having run. To grow the area,
 * BornMeshVertexPoint snaps the trail ends to ring vertices (index_Out, index_Enter) and hands the
 * trail to DrawZone, which splits the ring in two, draws the piece GenerateZoneMeshCut rates
 * larger and may kill other players left in the other piece. CutZone removes overlap with another
 * zone, either by ring-inside-ring tests or, under Main.ins.m_Map.StartCutNew, through
 * CutZoneNew's collider linecasts. A recorded exit vertex (playerExitPosition, with Vector3.zero
 * meaning none) steers which piece survives a cut.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using System.Linq;

public class MeshZone : MonoBehaviour
{
    /// <summary>
    /// InitialiseCircle casts this to int before scaling, so a value of 1.5 would still build a
    /// ring of radius 1.
    /// </summary>
    float Radius = 1.0f;
    /// <summary>
    /// Vertex count of the starting ring; with 40, neighbouring vertices lie 9 degrees apart (360 /
    /// 40).
    /// </summary>
    int Segments = 40;
    public MeshZone m_Player;
    /// <summary>
    /// Id of the owning player. DrawZone compares it with Players.player_Id to spare the owner, and
    /// other methods pass it to ZoneManager.GetPlayerByID to find the owner for exit positions and
    /// SetPercent.
    /// </summary>
    [HideInInspector] public int own_Id;
    public Joystick joystick;
    /// <summary>
    /// The outline ring in this object's local space, in drawing order. It is the shared state that
    /// every cut reads and replaces, and that GetExitPosition and SetIndexExit index into; Start
    /// creates it empty.
    /// </summary>
    [HideInInspector]
    public List<Vector3> mesh_Vertices;
    public MeshFilter mesh_MeshFilter;
    public MeshRenderer mesh_MeshRenderer;
    /// <summary>
    /// Added in Start and given the outline by each GenerateMesh call; IsPointInside2DCollider
    /// queries it, and GetIntersections linecasts against it.
    /// </summary>
    PolygonCollider2D mesh_PolygonCollider2D;
    public Material material;
    LineRenderer line;
    /// <summary>
    /// MeshFilter of the child object named _shadow, created in Start.
    /// </summary>
    public MeshFilter ShadowMesh { get; set; }
    public Color ShadowColor { get; set; }
    public int IndexColor { get; set; }

    public Color Color { get; set; }
    public Color ScoreColor { get; set; }
    /// <summary>
    /// Players registered by EnterZone; Die forces each of them out and then empties the list.
    /// </summary>
    [HideInInspector]
    public List<Players> playeInZone = new List<Players>();


    [HideInInspector]
    public List<Vector3> cut_Vectexs;
    /// <summary>
    /// Set by BornMeshVertexPoint to the ring vertex nearest the trail's last point. DrawZone uses
    /// it with index_Out to choose the two arcs, and ClearMeshData resets it to -1.
    /// </summary>
    public int index_Enter;//判断边的index
    /// <summary>
    /// During a draw, the ring vertex nearest the trail's first point; after SetIndexExit, the
    /// owner's exit vertex. -1 means unset, which makes GetExitPosition return zero.
    /// </summary>
    public int index_Out;
    /// <summary>
    /// Plain mean of the kept outline's vertices, written by GenerateZoneMeshCut.
    /// </summary>
    Vector2 center;
    /// <summary>
    /// Local-space ring vertex where the owner last left the zone, as snapped by
    /// SetPlayerExitPosition; every test that reads it treats Vector3.zero as no recorded exit.
    /// </summary>
    [HideInInspector]
    public Vector3 playerExitPosition;
    /// <summary>
    /// First vertex normal of the last cut mesh, plus whether that mesh's triangles were reversed;
    /// GenerateZoneMeshCut sets both.
    /// </summary>
    Vector3 _normal;
    bool _reversed;
    /// <summary>
    /// Set by Die; CutZone and CutZoneNew do nothing while it is true.
    /// </summary>
    public bool IsDestroyed;
    MaterialPropertyBlock propBlock;
    /// <summary>
    /// Child object that holds the shadow mesh and renderer; Start offsets it along local z.
    /// </summary>
    GameObject _shadow;

    /// <summary>
    /// Adds MeshFilter, MeshRenderer and PolygonCollider2D at runtime, so the mesh fields stay null
    /// until Start has run. InitialiseCircle comes last because GenerateMesh needs both the
    /// collider and the _shadow child.
    /// </summary>
    void Start()
    {
        transform.tag = "zone";
        mesh_MeshFilter = gameObject.AddComponent<MeshFilter>();
        mesh_MeshRenderer = gameObject.AddComponent<MeshRenderer>();
        mesh_PolygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
        mesh_PolygonCollider2D.isTrigger = false;
        mesh_MeshRenderer.material = material;
        mesh_MeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

        mesh_Vertices = new List<Vector3>();
        // -1 marks "no exit vertex" until a draw or SetPlayerExitPosition sets one.
        index_Out = -1;
        _shadow = new GameObject("_shadow");
        _shadow.transform.parent = this.gameObject.transform;
        // The shadow sits 0.21 units along the parent's local z from the zone mesh, which is built
        // at z 0.
        _shadow.transform.localPosition = new Vector3(0, 0, 0.21f);
        ShadowMesh = _shadow.AddComponent<MeshFilter>();
        _shadow.AddComponent<MeshRenderer>();
        _shadow.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        InitialiseCircle();
    }


    /// <summary>
    /// Tints the zone renderer with Color and the shadow renderer with ShadowColor through
    /// MaterialPropertyBlocks. Each renderer's current block is read first, so other values already
    /// in it are kept; the shadow also gets render queue 2000 through its material.
    /// </summary>
    public void SetMaterial()
    {
        propBlock = new MaterialPropertyBlock();
        mesh_MeshFilter.GetComponent<Renderer>().GetPropertyBlock(propBlock);
        propBlock.SetColor("_Color", Color);
        mesh_MeshFilter.GetComponent<Renderer>().SetPropertyBlock(propBlock);
        propBlock = new MaterialPropertyBlock();
        propBlock.SetColor("_Color", ShadowColor);
        ShadowMesh.GetComponent<Renderer>().material.renderQueue = 2000;

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        ShadowMesh.GetComponent<Renderer>().GetPropertyBlock(block);
        block.SetColor("_Color", ShadowColor);
        ShadowMesh.GetComponent<Renderer>().SetPropertyBlock(block);
    }

    /// <summary>
    /// Starts at 2π and steps down by 2π/Segments, so the ring runs clockwise from (Radius, 0).
    /// With 40 segments, vertex 10 sits at 270 degrees, which is (0, -1) for radius 1. The same
    /// array feeds the zone mesh, the shadow mesh and, through GenerateMesh, the collider.
    /// </summary>
    public void InitialiseCircle()
    {
        int vertexCount = Segments;
        Vector2[] vertices2D = new Vector2[vertexCount];
        float degrees = 360;

        float angle = Mathf.Deg2Rad * degrees;


        float currentAngle = angle;
        float step = angle / Segments;
        for (int i = 0; i < vertexCount; i++)
        {
            float cosTheta = Mathf.Cos(currentAngle);
            float sinTheta = Mathf.Sin(currentAngle);
            // Each vertex is also appended to mesh_Vertices, which Start has just emptied, so the
            // ring list and the mesh start out identical, both with z 0.
            vertices2D[i] = new Vector2((int)Radius * cosTheta, (int)Radius * sinTheta);
            mesh_Vertices.Add(vertices2D[i]);
            currentAngle -= step;
        }
        GenerateMesh(vertices2D, GetComponent<MeshFilter>());
        // The UVs reuse the vertex positions, so a radius-1 ring spans UV -1 to 1; only the main
        // mesh gets UVs.
        GetComponent<MeshFilter>().mesh.uv = vertices2D;
        GenerateMesh(vertices2D, _shadow.GetComponent<MeshFilter>());
    }
    /// <summary>
    /// Puts the shadow one render queue step above the 2000 that SetMaterial uses, then reapplies
    /// ShadowColor.
    /// </summary>
    void GenerateShadow()
    {
        _shadow.GetComponent<Renderer>().material.renderQueue = 2001;
        SetShadowColor();
    }

    /// <summary>
    /// Writes ShadowColor to both _Color and _ColorConstant on the shadow's property block; the
    /// null check covers calls made before Start has created the child.
    /// </summary>
    public void SetShadowColor()
    {
        if (_shadow != null)
        {
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            _shadow.GetComponent<Renderer>().GetPropertyBlock(block);
            block.SetColor("_Color", ShadowColor);
            block.SetColor("_ColorConstant", ShadowColor);
            _shadow.GetComponent<Renderer>().SetPropertyBlock(block);
        }
    }
    /// <summary>
    /// Triangulates the 2D outline with TriangulatorOLD, lifts it to z 0 and assigns a fresh Mesh
    /// to the given filter. Whatever filter is passed, the collider's points are also replaced with
    /// this outline, so building the shadow last also resets the collider.
    /// </summary>
    public void GenerateMesh(Vector2[] vertices2D, MeshFilter mesh)
    {
        // Use the triangulator to get indices for creating triangles
        TriangulatorOLD tr = new TriangulatorOLD(vertices2D);
        int[] indices = tr.Triangulate();

        // Create the Vector3 vertices
        Vector3[] vertices = new Vector3[vertices2D.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
        }

        // Create the mesh
        Mesh msh = new Mesh
        {
            vertices = vertices,
            triangles = indices
        };
        // Normals and bounds are recomputed because the Mesh was built from bare vertices and
        // indices.
        msh.RecalculateNormals();
        msh.RecalculateBounds();
        mesh.mesh = msh;
        mesh_PolygonCollider2D.points = vertices2D;
    }
    void GenerateZoneMesh(Vector2[] vertices2D)
    {
        GenerateMesh(vertices2D, mesh_MeshFilter);
    }

    /// <summary>
    /// Returns a new list in which each local outline point is moved into world space by adding the
    /// zone filter's world position; the input list is left unchanged.
    /// </summary>
    public List<Vector3> SetVertexsArr(List<Vector3> meshVertex)
    {
        List<Vector3> _meshVertex = new List<Vector3>(meshVertex.Count);
        for (int i = 0; i < meshVertex.Count; i++)
        {
            _meshVertex.Add(meshVertex[i] + mesh_MeshFilter.transform.position);
        }
        return _meshVertex;
    }
    /// <summary>
    /// Drops z; both converters keep order and count.
    /// </summary>
    public Vector2[] GetVertexToArr(List<Vector3> ve3)
    {
        var v = new Vector2[ve3.Count];
        for (int i = 0; i < ve3.Count; i++)
        {
            v[i] = new Vector2(ve3[i].x, ve3[i].y);
        }
        return v;
    }
    public List<Vector2> GetVertexToList(List<Vector3> ve3)
    {
        var v = new List<Vector2>();
        for (int i = 0; i < ve3.Count; i++)
        {
            v.Add(new Vector2(ve3[i].x, ve3[i].y));
        }
        return v;
    }

    /// <summary>
    /// Moves points from the other zone's local space into this zone's: subtracting (this - zone)
    /// equals adding zone.position and then subtracting this.position. With this zone at (5,0), the
    /// other at (2,0) and a point (1,0), the result is (-2,0). z is forced to 0.
    /// </summary>
    public List<Vector3> SetVertexOffset(List<Vector3> vector3s, MeshZone zone)
    {
        var deltaX = this.transform.position.x - zone.transform.position.x;
        var deltaY = this.transform.position.y - zone.transform.position.y;
        List<Vector3> _meshVertex = new List<Vector3>(vector3s.Count);
        for (int i = 0; i < vector3s.Count; i++)
        {
            _meshVertex.Add(new Vector3(vector3s[i].x - deltaX, vector3s[i].y - deltaY, 0));
        }
        return _meshVertex;
    }

    /// <summary>
    /// Same shift for 2D points.
    /// </summary>
    public List<Vector2> SetVertexOffset(List<Vector2> vector3s, MeshZone zone)
    {
        var deltaX = this.transform.position.x - zone.transform.position.x;
        var deltaY = this.transform.position.y - zone.transform.position.y;
        List<Vector2> _meshVertex = new List<Vector2>(vector3s.Count);
        for (int i = 0; i < vector3s.Count; i++)
        {
            _meshVertex.Add(new Vector2(vector3s[i].x - deltaX, vector3s[i].y - deltaY));
        }
        return _meshVertex;
    }

    /// <summary>
    /// Converts the world-space trail to local space in place, so the caller's list changes. It
    /// then snaps the trail's last point to index_Enter and its first point to index_Out before
    /// passing the local trail to DrawZone. It needs at least one point.
    /// </summary>
    public void BornMeshVertexPoint(List<Vector3> ve3)
    {
        var v = new Vector2[ve3.Count];
        for (int i = 0; i < ve3.Count; i++)
        {
            // Subtracting the zone's world position rewrites each element of the caller's list in
            // local space.
            ve3[i] -= transform.position;
            v[i] = new Vector2(ve3[i].x, ve3[i].y);
        }

        Vector3 enter_V3 = v[v.Length - 1];
        Vector3 out_V3 = v[0];
        // Only ring vertices within 100 units can be picked; if none qualifies, the index keeps
        // its earlier value. The <= comparison lets a later vertex at equal distance win.
        float oldValue_enter = 100f;
        float oldValue_out = 100f;
        Vector3 _enter_V = Vector3.zero;
        Vector3 _out_V = Vector3.zero;
        for (int i = 0; i < mesh_Vertices.Count; i++)
        {
            var _newEnter = Vector3.Distance(enter_V3, mesh_Vertices[i]);
            if (_newEnter <= oldValue_enter)
            {
                oldValue_enter = _newEnter;
                _enter_V = mesh_Vertices[i];
                index_Enter = i;
            }
        }

        for (int i = 0; i < mesh_Vertices.Count; i++)
        {
            var _newOut = Vector3.Distance(out_V3, mesh_Vertices[i]);
            if (_newOut <= oldValue_out)
            {
                oldValue_out = _newOut;
                _out_V = mesh_Vertices[i];
                index_Out = i;
            }
        }

        List<Vector2> cuttingPoints = new List<Vector2>();
        for (int i = 0; i < v.Length; i++)
        {
            cuttingPoints.Add(v[i]);
        }

        this.DrawZone(cuttingPoints);
    }

    /// <summary>
    /// Splits the ring at index_Out and index_Enter into the arc between them and the wrap-around
    /// arc, and closes each with the trail. firstZoneList keeps the arc judged longer by comparing
    /// indexB with half the ring size, and secondZoneList keeps the other. Each NewZone list
    /// records the arc its zone dropped. GenerateZoneMeshCut then picks which zone to draw; the arc
    /// that zone dropped, closed by the trail, becomes the leftover area checked for players.
    /// </summary>
    public void DrawZone(List<Vector2> points)
    {
        List<Vector2> zoneToKeep;
        //　concurrent zone retains only mesh vertices
        List<Vector2> geVertexToList = new List<Vector2>();
        geVertexToList.AddRange(GetVertexToList(mesh_Vertices).ToList());

        //　list represents the zone which will be cut
        List<Vector2> firstZoneList = new List<Vector2>();
        firstZoneList.AddRange(geVertexToList);
        List<Vector2> secondZoneList = new List<Vector2>();
        secondZoneList.AddRange(geVertexToList);

        // 方向
        List<Vector2> PostPoints = new List<Vector2>();
        // PostPoints starts as the reversed trail, running from the index_Enter end back to the
        // index_Out end. It is used where the kept arc ends next to index_Enter, so the ring
        // continues without a jump.
        PostPoints.AddRange(points);
        PostPoints.Reverse();

        // new Lines to cut in Zone
        List<Vector2> firstZoneNewZone = new List<Vector2>();
        List<Vector2> secondZoneNewZone = new List<Vector2>();

        List<Vector2> pointsTemp = new List<Vector2>();
        int indexA = 0;
        int indexB = 0;
        // Example with 40 vertices, index_Out 5 and index_Enter 12: indexA is 5 and indexB is 7,
        // which is not above 20. firstZoneList becomes vertices 0..4, the trail from out to enter,
        // then 13..39. secondZoneList becomes vertices 5..11 followed by the reversed trail.
        if (index_Out < index_Enter)
        {
            indexA = index_Out;
            indexB = index_Enter - index_Out;
        }
        else
        {
            indexA = index_Enter;
            indexB = index_Out - index_Enter;
        }


        // pointsTemp starts as a copy of the forward trail, running from the index_Out end to the
        // index_Enter end.
        pointsTemp.AddRange(points.ToArray());


        //起点: 应该被切掉的范围
        if (indexB > geVertexToList.Count / 2f)
        {

            // The arc between the indices covers more than half the ring, so firstZoneList drops
            // the wrap-around arc instead.
            if (index_Out < index_Enter)
            {
                pointsTemp = PostPoints;
                //保留位置
                firstZoneNewZone.AddRange(geVertexToList.GetRange(index_Enter, geVertexToList.Count - index_Enter));
                firstZoneNewZone.AddRange(geVertexToList.GetRange(0, index_Out));

                //删除节点
                firstZoneList.RemoveRange(index_Enter, geVertexToList.Count - index_Enter);
                firstZoneList.RemoveRange(0, index_Out);
            }
            else
            {
                if (index_Enter == index_Out)
                {
                    index_Enter += 1;
                }
                firstZoneNewZone.AddRange(geVertexToList.GetRange(index_Out, geVertexToList.Count - index_Out));
                firstZoneNewZone.AddRange(geVertexToList.GetRange(0, index_Enter));

                firstZoneList.RemoveRange(index_Out, geVertexToList.Count - index_Out);
                firstZoneList.RemoveRange(0, index_Enter);
            }
            // AddRange and InsertRange copy the trail points, so later changes to pointsTemp do
            // not reach the zone lists.
            firstZoneList.AddRange(pointsTemp);
        }
        else
        {
            // When both ends snap to one vertex, indexB is 0. Moving index_Out on by one keeps the
            // arc bounds apart, and because the field itself changes, the second-zone pass below
            // sees index_Out one above index_Enter.
            if (index_Enter == index_Out)
            {
                index_Out += 1;
            }
            if (index_Out > index_Enter)
            {
                pointsTemp = PostPoints;
            }
            //保留位置
            firstZoneNewZone.AddRange(geVertexToList.GetRange(indexA, indexB + 1));

            //删除节点
            firstZoneList.RemoveRange(indexA, indexB + 1);


            //删除  插入   
            firstZoneList.InsertRange(indexA, pointsTemp);
        }
        // If the first pass pointed pointsTemp at PostPoints, Clear and AddRange refill PostPoints
        // itself with the forward trail, so later uses of PostPoints in this call see forward
        // order.
        pointsTemp.Clear();
        pointsTemp.AddRange(points.ToArray());
        // secondZone



        //起点: 保留的Vertex范围
        if (indexB <= geVertexToList.Count / 2f)
        {
            if (index_Out < index_Enter)
            {

                secondZoneNewZone.AddRange(geVertexToList.GetRange(index_Enter, geVertexToList.Count - index_Enter));
                secondZoneNewZone.AddRange(geVertexToList.GetRange(0, index_Out));
                pointsTemp = PostPoints;

                secondZoneList.RemoveRange(index_Enter, geVertexToList.Count - index_Enter);
                secondZoneList.RemoveRange(0, index_Out);
            }
            else
            {
                if (index_Enter == index_Out)
                {
                    index_Enter += 1;
                }
                secondZoneNewZone.AddRange(geVertexToList.GetRange(index_Out, geVertexToList.Count - index_Out));
                secondZoneNewZone.AddRange(geVertexToList.GetRange(0, index_Enter));

                secondZoneList.RemoveRange(index_Out, geVertexToList.Count - index_Out);
                secondZoneList.RemoveRange(0, index_Enter);
            }

            secondZoneList.AddRange(pointsTemp);
        }
        else
        {
            if (index_Enter == index_Out)
            {
                index_Out += 1;
            }
            if (index_Out > index_Enter)
            {
                pointsTemp = PostPoints;
            }

            // 保留位置
            secondZoneNewZone.AddRange(geVertexToList.GetRange(indexA, indexB + 1));

            //  firstZoneList第一个节点 删除  indexB+1
            secondZoneList.RemoveRange(indexA, indexB + 1);

            // firstZoneList第一个节点 插入  indexA
            secondZoneList.InsertRange(indexA, pointsTemp);
        }

        //删除顺序         

        for (int i = firstZoneList.Count - 1; i >= 0; i--)
        {
            // Walking backwards, the earlier vertex of any neighbour pair farther than 30 or
            // closer than 0.1 apart is dropped. The survivor then sits at i - 1 and is compared
            // again on the next step. The closing pair from the last vertex back to the first is
            // not checked.
            if (i > 0)
            {
                var dist = Vector2.Distance(firstZoneList[i - 1], firstZoneList[i]);
                if (dist > 30 || dist < 0.1f)
                {
                    // 删除
                    firstZoneList.RemoveAt(i - 1);
                }
            }
        }
        // Same pruning for the second zone.
        for (int i = secondZoneList.Count - 1; i >= 0; i--)
        {
            if (i > 0)
            {
                var dist = Vector2.Distance(secondZoneList[i - 1], secondZoneList[i]);
                if (dist > 30 || dist < 0.1f)
                {
                    // 删除
                    secondZoneList.RemoveAt(i - 1);
                }
            }
        }

        //Set firstZone
        var ve2a = new Vector2[firstZoneList.Count];
        // mesh_Vertices takes the first zone here and the second below if GenerateZoneMeshCut
        // draws the second, larger one.
        mesh_Vertices.Clear();
        for (int i = 0; i < firstZoneList.Count; i++)
        {
            ve2a[i] = firstZoneList[i];
            mesh_Vertices.Add(firstZoneList[i]);
        }

        //Set secondZone
        var ve2b = new Vector2[secondZoneList.Count];
        for (int i = 0; i < secondZoneList.Count; i++)
        {
            ve2b[i] = secondZoneList[i];
        }
        // GenerateZoneMeshCut draws whichever outline has the larger surface, with ties going to
        // the first, and returns 1 or 2 to say which.
        int resultIndex = GenerateZoneMeshCut(ve2a, ve2b);
        if (resultIndex == 2)
        {
            // mesh_Vertices switches to the second outline only when that outline was the one
            // drawn.
            mesh_Vertices = ve2b.Select(v => (Vector3)v).ToList();
        }
        // Rebuilds the shadow from the chosen outline. Through GenerateMesh this also sets the
        // collider to it, replacing what GenerateZoneMeshCut wrote from mesh_Vertices;
        // ClearMeshData then marks the draw indices unset.
        GenerateMesh(resultIndex == 1 ? ve2a : ve2b, _shadow.GetComponent<MeshFilter>());
        ClearMeshData();

        // The arc the chosen zone dropped lies on the far side of the trail; closed with the
        // trail, it outlines the area that was not kept.
        if (resultIndex == 1)
        {
            zoneToKeep = firstZoneNewZone;
        }
        else
        {
            zoneToKeep = secondZoneNewZone;
        }



        if (zoneToKeep.Count > 0)
        {
            // Orients the arc so it ends near the trail's first point before the trail is
            // appended. If the arc starts nearer points[0] than the last trail point, it is
            // reversed: an arc A..B with A beside points[0] becomes B..A, then points[0] through
            // the last point, which leads back toward B.
            float firstDist = Vector2.Distance(zoneToKeep[0], points[0]);
            float secondDist = Vector2.Distance(zoneToKeep[0], points[points.Count - 1]);
            if (firstDist < secondDist)
            {
                zoneToKeep.Reverse();
            }
            zoneToKeep.AddRange(points.ToArray());
        }

        var kt_ve2b = new Vector2[zoneToKeep.Count];
        for (int i = 0; i < zoneToKeep.Count; i++)
        {
            kt_ve2b[i] = zoneToKeep[i];
        }
        // Shifts the leftover ring to world space so it matches player positions.
        for (int i = 0; i < kt_ve2b.Length; i++)
        {
            kt_ve2b[i] = new Vector2(kt_ve2b[i].x + transform.position.x, kt_ve2b[i].y + transform.position.y);
        }

        // Only under StartCutNew are other players inside the leftover ring killed; the owner is
        // skipped by id.
        if (Main.ins.m_Map.StartCutNew)
        {
            foreach (Players p in ZoneManager.Instance.Players)
            {
                if (p != null)
                {
                    if (p.player_Id != own_Id && IsUserOverwhelmByCutter(p, kt_ve2b.ToList()))
                    {
                        // Player 1 is not killed here; players later in the list are still
                        // checked.
                        if (p.player_Id == 1)
                        {
                            continue;
                        }

                        p.Die(true);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Computed by MeshUtils from the main filter's current mesh, not from mesh_Vertices.
    /// </summary>
    public float GetMeshArea()
    {
        return MeshUtils.GetMeshArea(GetComponent<MeshFilter>().mesh);
    }

    /// <summary>
    /// Tests, in world space, whether another player falls inside DrawZone's leftover ring; a null
    /// player gives false.
    /// </summary>
    private bool IsUserOverwhelmByCutter(Players p, List<Vector2> concurrentZone)
    {
        if (p != null)
        {
            if (p.Zone != null)
            {
                // When the other player has a recorded exit vertex, that point, moved to world
                // space, is tested instead of the player's current position. Vector2.zero stands
                // for "no exit".
                if (p.Zone.GetExitPosition() != Vector2.zero)
                {
                    return MeshUtils.IsPointInside(p.Zone.GetExitPosition() + (Vector2)p.Zone.transform.position, concurrentZone);
                }
                else
                {
                    return MeshUtils.IsPointInside(p.transform.position, concurrentZone);
                }
            }
            else
            {
                return MeshUtils.IsPointInside(p.transform.position, concurrentZone);
            }
        }
        else
        {
            return false;
        }

    }


    /// <summary>
    /// Returns the point of the mesh
    /// which was the exit point of the owning player
    /// </summary>
    /// <returns>Vector 2 exit position</returns>
    public Vector2 GetExitPosition()
    {
        // Returns the local ring vertex at index_Out. It returns Vector2.zero when the ring is
        // empty, when index_Out is -1 (after ClearMeshData or ReinitPlayerExitPosition), or when
        // index_Enter is not below the ring size; callers read zero as no exit.
        if (mesh_Vertices.Count > 0 && index_Out > -1 && index_Enter < mesh_Vertices.Count)
        {
            return mesh_Vertices[index_Out];
        }
        else
        {
            return Vector2.zero;
        }
    }

    /// <summary>
    /// Marks both draw indices unset; GetExitPosition then returns zero until SetIndexExit or
    /// another draw sets index_Out again.
    /// </summary>
    public void ClearMeshData()
    {
        index_Enter = -1;
        index_Out = -1;
    }

    public void CutZone(MeshZone concurrentZone, List<Vector2> cuttingPoints)
    {
        // StartCutNew selects the collider and intersection based cut. The else branch, like it,
        // skips a zone already marked IsDestroyed.
        if (Main.ins.m_Map.StartCutNew)
        {

            CutZoneNew(concurrentZone, cuttingPoints);
        }
        else
        {
            if (!IsDestroyed)
            {
                // Vertex-based path. It drops this ring's vertices that lie inside the other zone
                // and splits what remains into pieces at the gaps. It then gathers the other
                // zone's vertices that lie inside this ring as runs, and stitches pieces and runs
                // into the new outline.
                List<Vector2> newZon = new List<Vector2>();
                newZon.AddRange(GetVertexToList(mesh_Vertices).ToList());
                List<Vector2> concurrentZoneVertices = concurrentZone.GetVertexToList(concurrentZone.mesh_Vertices);
                // Untouched copy of this ring, used for the inside tests on the other zone's
                // vertices.
                List<Vector2> newZoneF = new List<Vector2>(newZon);
                Vector3 roleExitPoint = Vector3.zero;
                if (playerExitPosition == Vector3.zero)
                {
                    roleExitPoint = ZoneManager.Instance.GetPlayerByID(own_Id).transform.position;
                }
                else
                {
                    roleExitPoint = playerExitPosition;
                }


                //删除相同区域
                int _firstCutIndex = -1;
                List<int> _cutIndexs = new List<int>();
                // Walking backwards, each removed run leaves in _cutIndexs the position, in the
                // shrunk list, of the first kept vertex after it; removing a vertex shifts
                // positions already recorded down by one. Example: of 10 vertices, 3, 4 and 7 lie
                // inside, giving [5, 3], reversed to [3, 5]. The shrunk list is 0,1,2,5,6,8,9,
                // where position 3 holds vertex 5 and position 5 holds vertex 8.
                for (int i = newZon.Count - 1; i >= 0; i--)
                {
                    // A vertex that also appears in the other ring is kept even when it lies
                    // inside it.
                    if (concurrentZone.IsPointInside(newZon[i], concurrentZoneVertices) && !ManualPointsContain(concurrentZoneVertices, newZon[i]))
                    {
                        newZon.RemoveAt(i);
                        _firstCutIndex = i;
                        for (int j = 0; j < _cutIndexs.Count; j++)
                        {
                            _cutIndexs[j] -= 1;
                        }
                    }
                    else
                    {
                        if (_firstCutIndex >= 0)
                        {
                            _cutIndexs.Add(_firstCutIndex);
                            _firstCutIndex = -1;
                        }
                    }
                }
                // A run still open when the loop ends reached vertex 0; it is recorded with
                // position 0.
                if (_firstCutIndex != -1)
                {
                    _cutIndexs.Add(_firstCutIndex);
                }
                _cutIndexs.Reverse();

                List<List<Vector2>> newZonesList = new List<List<Vector2>>();

                // Piece i runs from the previous cut position up to, but not including, the next
                // one. With more than one cut, the tail after the last cut is put in front of the
                // first piece because the ring wraps. With [3, 5] over 7 vertices, piece 0 is
                // positions 5, 6, 0, 1, 2 and piece 1 is positions 3, 4.
                for (int i = 0; i < _cutIndexs.Count; i++)
                {
                    int fromIndex = 0;
                    int Counts = _cutIndexs[i];

                    if (i > 0)
                    {
                        fromIndex = _cutIndexs[i - 1];
                        Counts = _cutIndexs[i] - _cutIndexs[i - 1];
                    }
                    newZonesList.Add(newZon.GetRange(fromIndex, Counts));

                    if (i == 0 && _cutIndexs.Count > 1)
                    {
                        if (_cutIndexs[_cutIndexs.Count - 1] < newZon.Count)
                        {
                            newZonesList[i].InsertRange(0, newZon.GetRange(_cutIndexs[_cutIndexs.Count - 1], newZon.Count - _cutIndexs[_cutIndexs.Count - 1]));
                        }
                    }
                }
                List<List<Vector2>> concurrentZoneList = new List<List<Vector2>>();

                List<Vector2> insideRun = null;
                // Collects the other ring's non-shared vertices that lie inside this ring's
                // original outline as runs of consecutive vertices. A vertex outside ends a run; a
                // shared vertex is skipped without ending it.
                for (int i = 0; i < concurrentZoneVertices.Count; i++)
                {
                    if (!ManualPointsContain(newZoneF, concurrentZoneVertices[i]))
                    {
                        if (MeshUtils.IsPointInside(concurrentZoneVertices[i], newZoneF))
                        {
                            if (insideRun == null) { insideRun = new List<Vector2>(); }

                            insideRun.Add(concurrentZoneVertices[i]);
                        }
                        else
                        {
                            if (insideRun != null)
                            {
                                concurrentZoneList.Add(insideRun);
                                insideRun = null;
                            }
                        }
                    }
                }

                // Closes the run left open at the end of the other ring.
                if (insideRun != null)
                {
                    concurrentZoneList.Add(insideRun);
                    insideRun = null;
                }

                // With several pieces and several runs, each piece is matched to the run ends
                // nearest its first and last vertices, and pieces are joined into closed
                // candidates.
                if (newZonesList.Count > 1 && concurrentZoneList.Count > 1)
                {
                    //--------------------------------
                    List<ZoneCollisionInfo> _zoneInfos = new List<ZoneCollisionInfo>();
                    for (int i = 0; i < newZonesList.Count; i++)
                    {
                        if (newZonesList[i].Count == 0)
                            continue;
                        // StartPoints is the nearest run, oriented to end at its point closest to
                        // the piece's first vertex. EndPoints is oriented to begin at its point
                        // closest to the piece's last vertex. The indices name the run used, or
                        // stay -1 if no run lies within a million units.
                        float _oldPointStart = 1000000;
                        float _oldPointEnd = 1000000;
                        List<Vector2> _newPointStart = null;
                        List<Vector2> _newPointEnd = null;
                        int _fromNewPointStartIndex = -1;
                        int _fromNewPointEndIndex = -1;
                        for (int j = 0; j < concurrentZoneList.Count; j++)
                        {
                            if (concurrentZoneList[j].Count != 0)
                            {
                                // Both ends of every nonempty run are measured against both ends
                                // of the piece. Only a strictly closer match replaces an earlier
                                // one, so ties keep the earlier run.
                                var _newDis1 = Vector3.Distance(newZonesList[i][0], concurrentZoneList[j][0]);
                                var _newDis2 = Vector3.Distance(newZonesList[i][newZonesList[i].Count - 1], concurrentZoneList[j][0]);
                                if (_newDis1 < _oldPointStart)
                                {
                                    _fromNewPointStartIndex = j;
                                    _oldPointStart = _newDis1;
                                    _newPointStart = new List<Vector2>(concurrentZoneList[j]);
                                    _newPointStart.Reverse();
                                }
                                if (_newDis2 < _oldPointEnd)
                                {
                                    _fromNewPointEndIndex = j;
                                    _oldPointEnd = _newDis2;
                                    _newPointEnd = new List<Vector2>(concurrentZoneList[j]);
                                }

                                _newDis1 = Vector3.Distance(newZonesList[i][0], concurrentZoneList[j][concurrentZoneList[j].Count - 1]);
                                _newDis2 = Vector3.Distance(newZonesList[i][newZonesList[i].Count - 1], concurrentZoneList[j][concurrentZoneList[j].Count - 1]);
                                if (_newDis1 < _oldPointStart)
                                {
                                    _fromNewPointStartIndex = j;
                                    _oldPointStart = _newDis1;
                                    _newPointStart = new List<Vector2>(concurrentZoneList[j]);

                                }
                                if (_newDis2 < _oldPointEnd)
                                {
                                    _fromNewPointEndIndex = j;
                                    _oldPointEnd = _newDis2;
                                    _newPointEnd = new List<Vector2>(concurrentZoneList[j]);
                                    _newPointEnd.Reverse();
                                }
                            }
                        }
                        _zoneInfos.Add(new ZoneCollisionInfo(newZonesList[i], _newPointStart, _fromNewPointStartIndex, _newPointEnd, _fromNewPointEndIndex));
                    }
                    //--------------------------------
                    List<List<Vector2>> _mergeZones = new List<List<Vector2>>();
                    List<int> _canCompleteIndex = new List<int>();
                    // A piece whose two ends meet the same run closes on itself: its points
                    // followed by StartPoints. Otherwise it joins the first unused piece whose
                    // EndIndex equals its StartIndex, in the order StartPoints and Points of this
                    // piece, then StartPoints and Points of the other.
                    for (int i = 0; i < _zoneInfos.Count; i++)
                    {
                        if (_zoneInfos[i].StartIndex == _zoneInfos[i].EndIndex)
                        {
                            List<Vector2> _newMergelist = new List<Vector2>();
                            _newMergelist.AddRange(_zoneInfos[i].Points);
                            _newMergelist.AddRange(_zoneInfos[i].StartPoints);
                            _canCompleteIndex.Add(i);
                            _mergeZones.Add(_newMergelist);
                            continue;
                        }
                        for (int j = 0; j < _zoneInfos.Count; j++)
                        {
                            if (!_canCompleteIndex.Contains(j))
                            {
                                if (_zoneInfos[j].EndIndex == _zoneInfos[i].StartIndex)
                                {
                                    List<Vector2> _newMergelist = new List<Vector2>();
                                    _newMergelist.AddRange(_zoneInfos[i].StartPoints);
                                    _newMergelist.AddRange(_zoneInfos[i].Points);
                                    _newMergelist.AddRange(_zoneInfos[j].StartPoints);
                                    _newMergelist.AddRange(_zoneInfos[j].Points);
                                    _canCompleteIndex.Add(i);
                                    _canCompleteIndex.Add(j);
                                    _mergeZones.Add(_newMergelist);
                                    break;
                                }
                            }
                        }
                    }
                    // GetZoneToKeep picks the candidate with the vertex nearest the recorded exit,
                    // or else the one containing the owner.
                    List<Vector2> finalNewZone = GetZoneToKeep(_mergeZones);
                    // With no candidate, the method returns before any mesh change, so the zone
                    // keeps its current shape.
                    if (finalNewZone.Count <= 0)
                    {
                        //删除死亡玩家
                        if (own_Id == 1)
                        {
                            newZon = newZoneF;
                        }
                        return;
                    }
                    else
                    {
                        //Finish
                        newZon = finalNewZone;
                    }
                }
                else
                {
                    //设置合理 Start , End
                    if (concurrentZoneList.Count > 0 && _cutIndexs.Count > 0)
                    {
                        // Single-piece case: the first run is reversed and inserted at the first
                        // gap, so the other zone's inner boundary takes the place of the removed
                        // vertices.
                        concurrentZoneList[0].Reverse();

                        newZon.InsertRange(_cutIndexs[0], concurrentZoneList[0]);
                    }
                }

                //删除顺序         
                for (int i = newZon.Count - 1; i >= 0; i--)
                {
                    // Walking backwards, the earlier of any two neighbours more than 5 apart is
                    // dropped; unlike DrawZone, there is no lower limit here.
                    if (i > 0)
                    {
                        var _distance = Vector2.Distance(newZon[i - 1], newZon[i]);
                        if (_distance > 5)
                        {
                            // 删除节点
                            newZon.RemoveAt(i - 1);
                        }
                    }
                }
                var ve2b = new Vector2[newZon.Count];

                for (int i = 0; i < newZon.Count; i++)
                {
                    ve2b[i] = newZon[i];
                }

                // Rebuilds the main mesh and, through GenerateMesh, the collider. This path does
                // not reassign mesh_Vertices, and SetIndexExit below searches that list.
                GenerateZoneMesh(ve2b);

                if (playerExitPosition != Vector3.zero)
                {
                    SetIndexExit(playerExitPosition);
                }
                // After the rebuild, the owner's SetPercent is called when GetPlayerByID finds the
                // owner.
                Players _p = ZoneManager.Instance.GetPlayerByID(own_Id);
                if (_p != null)
                {
                    _p.SetPercent();
                }

            }
        }

    }


    /// <summary>
    /// Under StartCutNew, the test is PolygonCollider2D.OverlapPoint, which works on world
    /// positions and ignores meshcout; otherwise MeshUtils tests the point against meshcout.
    /// </summary>
    public bool IsPointInside(Vector3 aLocalPoint, List<Vector2> meshcout)
    {
        if (Main.ins.m_Map.StartCutNew)
        {
            return IsPointInside2DCollider(aLocalPoint);
        }
        else
        {
            return MeshUtils.IsPointInside(aLocalPoint, meshcout);
        }
    }

    public bool IsPointInside2DCollider(Vector3 aLocalPoint)
    {
        return mesh_PolygonCollider2D.OverlapPoint(aLocalPoint);
    }



    /// <summary>
    /// Linear search with Vector2's == operator, which in Unity treats nearly equal vectors as
    /// equal, unlike List.Contains.
    /// </summary>
    private bool ManualPointsContain(List<Vector2> concurrentZonePoints, Vector2 pointToSearch)
    {
        for (int i = 0, count = concurrentZonePoints.Count; i < count; i++)
        {
            if (concurrentZonePoints[i] == pointToSearch)
            {
                return true;
            }
        }
        return false;
    }
    /* For each potential zone, we must check wheter
         * it contains the exit point of the owning player.
         * The method then returns the zone matching that conditiuon.
         */
    List<Vector2> GetZoneToKeep(List<List<Vector2>> lists)
    {
        // With no exit recorded, the owner's current position picks the first candidate that
        // contains it, or an empty list if none does; a missing owner gets a random candidate.
        // With an exit recorded, containment is not tested: the candidate holding the single
        // vertex nearest the exit wins, ties go to the earlier candidate, and an empty list comes
        // back only when every candidate is empty.
        bool check = false;
        Vector3 playerExitPoint = new Vector3();
        if (playerExitPosition == Vector3.zero)
        {
            Players role = ZoneManager.Instance.GetPlayerByID(own_Id);
            if (role == null)
            {
                // that should not happen cause the mesh has been created
                // from a cutting pattern started by the owning player
                return lists[UnityEngine.Random.Range(0, lists.Count)];
            }
            else
            {
                playerExitPoint = role.transform.position;
            }
        }
        else
        {
            playerExitPoint = playerExitPosition;
            check = true;
        }
        if (check)
        {
            float oldDis = 100000;
            int nearestIndex = -1;
            for (int i = 0; i < lists.Count; i++)
            {
                for (int n = 0; n < lists[i].Count; n++)
                {
                    float dis = Vector2.Distance(lists[i][n], playerExitPoint);
                    if (dis < oldDis)
                    {
                        nearestIndex = i;
                        oldDis = dis;
                    }
                }

            }

            if (nearestIndex == -1)
            {
                return new List<Vector2>();
            }
            return lists[nearestIndex];
        }
        else
        {
            List<Vector2> newZone = new List<Vector2>();
            for (int i = 0; i < lists.Count; i++)
            {
                if (MeshUtils.IsPointInside(playerExitPoint, lists[i]))
                {
                    return lists[i];
                }
            }
            return newZone;
        }
    }

    #region cut with formulas
    /// <summary>
    /// Works in world space: the ring is shifted by the zone's position, cut by each run of trail
    /// points that GetIntersections found touching this zone's collider, then shifted back. A run
    /// is used only if it has more than two points and both its ends lie within 5 units of a ring
    /// vertex. The first run in the list needs no further check; later runs also need
    /// CuttingSegmentIsInCurrentZone. Each accepted run replaces the ring before the next run is
    /// tested.
    /// </summary>
    public void CutZoneNew(MeshZone concurrentZone, List<Vector2> cuttingPoints)
    {
        if (!IsDestroyed)
        {
            List<Vector2> concurrentZoneVertices = concurrentZone.GetVertexToList(concurrentZone.mesh_Vertices);
            List<List<Vector2>> intersections = GetIntersections(cuttingPoints);
            List<Vector2> newZoneAvecIntersection = GetVertexToList(mesh_Vertices);

            List<Vector2> newZone = new List<Vector2>();
            for (int i = 0; i < newZoneAvecIntersection.Count; i++)
            {
                newZone.Add(new Vector2(newZoneAvecIntersection[i].x + transform.position.x, newZoneAvecIntersection[i].y + transform.position.y));
            }
            int count = -1;

            foreach (List<Vector2> intersectionSegment in intersections)
            {
                count++;
                if (intersectionSegment.Count > 2)
                {
                    // GetNearestIndex snaps both run ends to ring vertices; the 5-unit check that
                    // follows rejects runs whose ends are far from any vertex.
                    var position = newZone[GetNearestIndex(newZone, intersectionSegment[0])];
                    var positionLast = newZone[GetNearestIndex(newZone, intersectionSegment[intersectionSegment.Count - 1])];
                    var distance = Vector2.Distance(position, intersectionSegment[0]);
                    var distance2 = Vector2.Distance(positionLast, intersectionSegment[intersectionSegment.Count - 1]);

                    if ((distance <= 5 && distance2 <= 5))
                    {
                        if (count <= 0 || CuttingSegmentIsInCurrentZone(intersectionSegment, newZone, concurrentZoneVertices))
                        {
                            // The two ring pieces between the snapped vertices; GetZoneToKeep
                            // closes each with the run and returns one.
                            List<List<Vector2>> segments = GetSegmentCutted(newZone, intersectionSegment[0], intersectionSegment[intersectionSegment.Count - 1]);
                            List<Vector2> zoneToKeep = GetZoneToKeep(segments, intersectionSegment);
                            // Forward prune from index 1: the next vertex is dropped when it is
                            // more than 5 or less than 0.05 from the current one. After a drop i
                            // still advances, so the following pair is compared without the
                            // current vertex.
                            for (int i = 0; i < zoneToKeep.Count - 1; i++)
                            {
                                if (i > 0)
                                {
                                    var dist = Vector2.Distance(zoneToKeep[i + 1], zoneToKeep[i]);
                                    if (dist > 5 || dist < 0.05f)
                                    {
                                        // 删除
                                        zoneToKeep.RemoveAt(i + 1);
                                    }
                                }
                            }

                            if (zoneToKeep.Count > 0)
                            {
                                // The first vertex of the chosen section is dropped before the
                                // section replaces newZone.
                                zoneToKeep.RemoveAt(0);
                            }
                            newZone = zoneToKeep;
                        }
                    }
                }
            }

            // Back to local space before storing.
            for (int i = 0; i < newZone.Count; i++)
            {
                newZone[i] = new Vector2(newZone[i].x - transform.position.x, newZone[i].y - transform.position.y);
            }

            List<Vector3> newList = new List<Vector3>(newZone.Count);

            // An empty result leaves the mesh, the collider and mesh_Vertices as they were.
            if (newZone.Count > 0)
            {
                //Set mesh origin
                for (int i = 0; i < newZone.Count; i++)
                {
                    newList.Add(newZone[i]);
                }

                mesh_Vertices = newList;

                var ve2b = GetVertexToArr(newList);
                // Builds the main mesh and collider, then the shadow, from the same outline.
                // ClearMeshData resets the indices, and SetIndexExit then re-snaps index_Out to
                // the recorded exit on the new ring.
                GenerateZoneMesh(ve2b);
                GenerateMesh(ve2b, _shadow.GetComponent<MeshFilter>());
                ClearMeshData();

                if (playerExitPosition != Vector3.zero)
                {
                    SetIndexExit(playerExitPosition);
                }
                Players p = ZoneManager.Instance.GetPlayerByID(own_Id);
                if (p != null)
                {
                    p.SetPercent();
                }
            }
        }
    }

    /// <summary>
    /// Picks the ring vertex nearest position, comparing x and y only. Ties keep the earlier
    /// vertex, and an empty ring leaves index_Out unchanged.
    /// </summary>
    void SetIndexExit(Vector3 position)
    {
        float minDist = 1000000;
        for (int i = 0; i < mesh_Vertices.Count; i++)
        {
            var dist = Vector2.Distance(mesh_Vertices[i], position);
            if (dist < minDist)
            {
                index_Out = i;
                minDist = dist;
            }
        }

    }

    public void SetPlayerExitPosition(Vector3 position)
    {
        // The position is in world space and the vertices are local.
        SetIndexExit(position - transform.position);
        // The stored exit is the snapped ring vertex, not the raw position; with an empty ring
        // nothing is stored.
        if (mesh_Vertices.Count > 0)
        {
            playerExitPosition = mesh_Vertices[index_Out];
        }
    }

    /// <summary>
    /// Clears the exit; Vector2.zero converts to Vector3.zero, the no-exit value tested elsewhere.
    /// </summary>
    public void ReinitPlayerExitPosition()
    {
        index_Out = -1;
        playerExitPosition = Vector2.zero;
    }

    /// <summary>
    /// Collects the parts of the trail that touch this zone's collider. The object is moved to
    /// layer 31, and the mask int.MinValue has only bit 31 set, so Linecast reports only colliders
    /// on layer 31; the layer is set back to 0 at the end. Consecutive segments that hit form one
    /// group of hit points, and a segment that misses closes the current group.
    /// </summary>
    List<List<Vector2>> GetIntersections(List<Vector2> cuttingPoints)
    {
        gameObject.layer = 31;
        int mask = int.MinValue;
        List<List<Vector2>> groupIntersections = new List<List<Vector2>>();
        List<Vector2> group = new List<Vector2>();
        List<Vector2> pointsForGroup = new List<Vector2>();
        List<Vector2> noCastPoints = new List<Vector2>();
        bool isFirst = true;
        // Starting at 1 pairs each point with its predecessor; a trail of 0 or 1 points yields no
        // groups.
        for (int i = 1; i < cuttingPoints.Count; i++)
        {
            // Linecast reports the first contact along the segment from the earlier trail point to
            // the later one.
            RaycastHit2D hit = Physics2D.Linecast(cuttingPoints[i - 1], cuttingPoints[i], mask);

            if (hit.collider != null)
            {
                Vector2 point;
                if (isFirst)
                {
                    point = hit.point;
                }
                else
                {
                    point = cuttingPoints[i];
                }

                group.Add(point);
                pointsForGroup.Add(point);
            }
            else
            {
                noCastPoints.Add(cuttingPoints[i]);
                if (group.Count > 0)
                {
                    // When a run of hits ends, the last point of the group is replaced by the
                    // exact hit point of the previous segment, so each group ends on the boundary
                    // rather than on a trail point. Needs i >= 2; for i == 1 group is still
                    // empty, so this line is not reached.
                    RaycastHit2D hit2 = Physics2D.Linecast(cuttingPoints[i - 2], cuttingPoints[i - 1], mask);

                    if (hit2.collider != null)
                    {
                        group[group.Count - 1] = hit2.point;
                    }
                    groupIntersections.Add(group.ToList());
                    group.Clear();
                }
            }
        }
        // A group still open at the end of the trail is kept.
        if (group.Count > 0)
        {
            groupIntersections.Add(group.ToList());
        }


        gameObject.layer = 0;


        return groupIntersections;
    }

    /// <summary>
    /// Returns the index of the closest point; an empty list gives 0, and ties keep the earlier
    /// index.
    /// </summary>
    int GetNearestIndex(List<Vector2> points, Vector2 position)
    {
        float distance = Mathf.Infinity;
        int count = 0;
        for (int i = 0; i < points.Count; i++)
        {
            float newDistance = Vector2.Distance(points[i], position);
            if (newDistance < distance)
            {
                count = i;
                distance = newDistance;
            }
        }
        return count;
    }

    /// <summary>
    /// True only when the run has at least two points, at least one of them is not already a vertex
    /// of currentPoints, and MeshUtils.IsPointInsideSkipEdges reports the run inside currentPoints.
    /// List.Contains compares exactly here.
    /// </summary>
    bool CuttingSegmentIsInCurrentZone(List<Vector2> segmentCutter, List<Vector2> currentPoints, List<Vector2> concurrentZonePoints)
    {
        bool allPointsAreInsidezone = true;
        foreach (Vector2 point in segmentCutter)
        {
            if (!currentPoints.Contains(point))
            {
                allPointsAreInsidezone = false;
                break;
            }
        }
        if (segmentCutter.Count <= 1)
        {
            return false;
        }
        bool isSegmentIsInsideArroundZone = MeshUtils.IsPointInsideSkipEdges(segmentCutter, currentPoints, true);
        return (!allPointsAreInsidezone && isSegmentIsInsideArroundZone);
    }

    /// <summary>
    /// Splits the ring at the vertices nearest pointA and pointB. segment1 holds the indices from
    /// the smaller to the larger, inclusive; segment2 holds the rest in index order, so its wrap
    /// sits in the middle. With 10 vertices cut at 2 and 6, segment1 is 2..6 and segment2 is 0, 1,
    /// 7, 8, 9.
    /// </summary>
    List<List<Vector2>> GetSegmentCutted(List<Vector2> points, Vector2 pointA, Vector2 pointB)
    {
        int indexA = GetNearestIndex(points, pointA);
        int indexB = GetNearestIndex(points, pointB);

        int minIndex = Mathf.Min(indexA, indexB);
        int maxIndex = Mathf.Max(indexA, indexB);
        List<Vector2> segment1 = new List<Vector2>();
        List<Vector2> segment2 = new List<Vector2>();

        for (int i = 0; i < points.Count; i++)
        {
            if (i >= minIndex && i <= maxIndex)
            {
                segment1.Add(points[i]);
            }
            else if (i >= maxIndex || i <= minIndex)
            {
                segment2.Add(points[i]);
            }
        }
        List<List<Vector2>> result = new List<List<Vector2>>();
        result.Add(segment1);
        result.Add(segment2);
        return result;
    }

    /// <summary>
    /// Closes each ring piece with the cutting run and returns one of them. MergeSegmentsForNewZone
    /// may reverse cuttingPoints in place, so the second section is built from whatever order the
    /// first call left.
    /// </summary>
    List<Vector2> GetZoneToKeep(List<List<Vector2>> segments, List<Vector2> cuttingPoints)
    {

        Vector2 intersectionA = cuttingPoints[0];

        List<Vector2> section_1 = MergeSegmentsForNewZone(cuttingPoints, segments[0], intersectionA);
        List<Vector2> section_2 = MergeSegmentsForNewZone(cuttingPoints, segments[1], intersectionA);
        // With no recorded exit, the owner's current position decides: the section containing it
        // wins, else the one holding the nearest vertex, with ties going to section_1. A missing
        // owner gives an empty list.
        if (playerExitPosition == Vector3.zero)
        {
            Players player = ZoneManager.Instance.GetPlayerByID(own_Id);
            if (player != null)
            {
                if (MeshUtils.IsPointInsideSkipEdges(player.transform.position, section_1, false))
                {
                    return section_1;
                }
                else
                {
                    if (!MeshUtils.IsPointInsideSkipEdges(player.transform.position, section_2, false))
                    {
                        float oldDis = Mathf.Infinity;
                        int nearestIndex = 0;
                        foreach (Vector2 v in section_1)
                        {
                            float dis = Vector2.Distance(player.transform.position, v);
                            if (dis < oldDis)
                            {
                                oldDis = dis;
                                nearestIndex = 1;
                            }
                        }
                        foreach (Vector2 v in section_2)
                        {
                            float dis = Vector2.Distance(player.transform.position, v);
                            if (dis < oldDis)
                            {
                                oldDis = dis;
                                nearestIndex = 2;
                            }
                        }

                        if (nearestIndex == 1)
                        {
                            return section_1;
                        }
                    }
                    return section_2;
                }
            }
            else
            {
                return new List<Vector2>();
            }
        }
        else
        {
            // The sections are in world space and the exit is local to this zone.
            float oldDis1 = Mathf.Infinity;
            foreach (Vector2 v in section_1)
            {
                float dis = Vector2.Distance(v, playerExitPosition + transform.position);
                if (dis < oldDis1)
                {

                    oldDis1 = dis;

                }
            }
            float oldDis2 = Mathf.Infinity;
            foreach (Vector2 v in section_2)
            {
                float dis = Vector2.Distance(v, playerExitPosition + transform.position);
                if (dis < oldDis2)
                {

                    oldDis2 = dis;

                }
            }
            // Ties go to section_2.
            if (oldDis1 < oldDis2)
            {
                return section_1;
            }

            return section_2;
        }

    }




    /// <summary>
    /// Walks the whole piece once, starting at the vertex nearest intersectionA and heading toward
    /// its nearer neighbour (forward on a tie), wrapping at either end. It then appends the cutter,
    /// reversing it first if its first point is closer to the walk's start than to its end. With
    /// [a, b, c, d], c nearest and d no farther than b, the walk is c, d, a, b.
    /// </summary>
    List<Vector2> MergeSegmentsForNewZone(List<Vector2> cutterSegment, List<Vector2> segmentToKeep, Vector2 intersectionA)
    {
        int intersectionIndexA = GetNearestIndex(segmentToKeep, intersectionA);

        int index = intersectionIndexA;
        int nextIndex = intersectionIndexA + 1;
        int previousIndex = intersectionIndexA - 1;

        if (nextIndex >= segmentToKeep.Count)
        {
            nextIndex = 0;
        }

        if (previousIndex < 0)
        {
            previousIndex = segmentToKeep.Count - 1;
        }
        int direction = 1;
        float distanceForward = Vector2.Distance(segmentToKeep[index], segmentToKeep[nextIndex]);
        float distanceBackward = Vector2.Distance(segmentToKeep[index], segmentToKeep[previousIndex]);

        if (distanceForward > distanceBackward)
        {
            direction = -1;
        }

        List<Vector2> mergeSegmentsResult = new List<Vector2>();


        do
        {
            mergeSegmentsResult.Add(segmentToKeep[index]);
            index += direction;
            if (index >= segmentToKeep.Count)
            {
                index = 0;
            }
            if (index < 0)
            {
                index = segmentToKeep.Count - 1;
            }
        } while (mergeSegmentsResult.Count < segmentToKeep.Count);

        if (Vector2.Distance(cutterSegment[0], mergeSegmentsResult[0]) < Vector2.Distance(cutterSegment[0], mergeSegmentsResult[mergeSegmentsResult.Count - 1]))
        {
            cutterSegment.Reverse();
        }
        mergeSegmentsResult.AddRange(cutterSegment);

        return mergeSegmentsResult;
    }

    /// <summary>
    /// Same choice as the two-argument overload, with this zone's own ring as the polygon.
    /// </summary>
    public bool IsPointInside(Vector3 aLocalPoint)
    {
        if (Main.ins.m_Map.StartCutNew)
        {
            return IsPointInside2DCollider(aLocalPoint);
        }
        else
        {
            return MeshUtils.IsPointInside(aLocalPoint, GetVertexToList(mesh_Vertices));
        }
    }
    #endregion

    /// <summary>
    /// Draws whichever outline MathUtils.GetPolygonSurface rates larger, the first on ties, on both
    /// the main and shadow filters, and returns 1 or 2 for the choice. If the chosen list is empty,
    /// it returns at once without changing the mesh.
    /// </summary>
    public int GenerateZoneMeshCut(Vector2[] vertices2DShort, Vector2[] vertices2DLong)
    {

        List<Vector2> finalKeepZoneShort = new List<Vector2>();
        List<Vector2> finalKeepZoneLong = new List<Vector2>();
        //vertices2DShort 切割后的受益区域

        //vertices2DLong 切割后的不受益区域

        Vector3[] verticesShort = new Vector3[vertices2DShort.Length];
        for (int i = 0; i < verticesShort.Length; i++)
        {
            verticesShort[i] = new Vector3(vertices2DShort[i].x, vertices2DShort[i].y, 0);
            finalKeepZoneShort.Add(vertices2DShort[i]);
        }

        Vector3[] verticesLong = new Vector3[vertices2DLong.Length];
        for (int j = 0; j < verticesLong.Length; j++)
        {
            verticesLong[j] = new Vector3(vertices2DLong[j].x, vertices2DLong[j].y, 0);
            finalKeepZoneLong.Add(vertices2DLong[j]);
        }

        Mesh msh = new Mesh();
        List<Vector2> _shortzone = new List<Vector2>();
        _shortzone.AddRange(vertices2DShort);

        List<Vector2> _longzone = new List<Vector2>();
        _longzone.AddRange(vertices2DLong);

        float _shortzoneSurface = MathUtils.GetPolygonSurface(_shortzone);
        float _longzoneSurface = MathUtils.GetPolygonSurface(_longzone);
        int indexZone = 0;
        List<Vector2> concurrentZone = new List<Vector2>();
        if (_shortzoneSurface >= _longzoneSurface)
        {
            indexZone = 1;

            if (finalKeepZoneShort.Count <= 0) { return 1; }

            TriangulatorOLD _newTriangulator = new TriangulatorOLD(vertices2DShort);
            int[] indeces = _newTriangulator.Triangulate();

            msh.vertices = verticesShort;
            msh.triangles = indeces;
            msh.RecalculateNormals();
            msh.RecalculateBounds();

            mesh_MeshFilter.mesh = msh;
            ShadowMesh.mesh = msh;
            concurrentZone.AddRange(vertices2DShort);
        }
        else
        {
            indexZone = 2;

            if (finalKeepZoneLong.Count <= 0) { return 2; }
            TriangulatorOLD tr = new TriangulatorOLD(vertices2DLong);
            int[] indices = tr.Triangulate();

            msh.vertices = verticesLong;
            msh.triangles = indices;
            msh.RecalculateNormals();
            msh.RecalculateBounds();

            mesh_MeshFilter.mesh = msh;
            // Both filters receive the same new Mesh object here.
            ShadowMesh.mesh = msh;
            concurrentZone.AddRange(vertices2DLong);
        }


        //避免顶点处理错误 ，出现错误地方乱计算bounds 从而出现乱划的情况

        _normal = mesh_MeshFilter.mesh.normals[0];
        // A first normal whose rounded z is above -1 means the mesh does not face -z. Reversing
        // the whole index array flips every triangle's winding, so [0,1,2,0,2,3] becomes
        // [3,2,0,2,1,0], and normals are then recalculated.
        if (Mathf.Round(_normal.z) > -1)
        {
            mesh_MeshFilter.mesh.triangles = mesh_MeshFilter.mesh.triangles.Reverse().ToArray();
            mesh_MeshFilter.mesh.RecalculateNormals();
            mesh_MeshFilter.mesh.RecalculateBounds();
            ShadowMesh.mesh.triangles = ShadowMesh.mesh.triangles.Reverse().ToArray();
            ShadowMesh.mesh.RecalculateNormals();
            ShadowMesh.mesh.RecalculateBounds();
            _reversed = true;
        }
        else
        {
            _reversed = false;
        }

        //Center
        Vector2 _posSum = Vector2.zero;
        // Plain mean of the chosen vertices; the empty check above keeps Count above zero.
        foreach (Vector2 p in concurrentZone)
        {
            _posSum += p;
        }
        center = _posSum / concurrentZone.Count;


        mesh_MeshFilter.mesh.RecalculateNormals();
        mesh_MeshFilter.mesh.RecalculateBounds();
        mesh_MeshFilter.mesh.RecalculateTangents();
        // Under StartCutNew, the collider is rebuilt from mesh_Vertices. When called from
        // DrawZone, that list still holds the first outline at this point, and DrawZone resets the
        // collider afterward through GenerateMesh.
        if (Main.ins.m_Map.StartCutNew)
        {
            mesh_PolygonCollider2D.points = GetVertexToList(mesh_Vertices).ToArray();
        }
        return indexZone;
    }


    /// <summary>
    /// Draws a single outline by passing an empty second one. If the comparison picks the empty
    /// outline, the call returns 2 without touching the mesh; the result is discarded.
    /// </summary>
    public void GenerateCutZoneMesh(Vector2[] vertices)
    {
        GenerateZoneMeshCut(vertices, new Vector2[0]);
    }
    #region Generate

    /// <summary>
    /// Deregisters from ZoneManager and sets IsDestroyed before forcing players out. ToArray takes
    /// a snapshot, so the loop still works even if ForceZoneExit removes entries from playeInZone.
    /// </summary>
    public void Die()
    {
        ZoneManager.Instance.DeregisterZone(this);
        IsDestroyed = true;
        foreach (Players p in playeInZone.ToArray())
        {
            if (p != null)
            {
                p.ForceZoneExit(this);
            }
        }
        playeInZone.Clear();
    }


    /// <summary>
    /// A player already in the list is ignored, so each player appears at most once.
    /// </summary>
    public void EnterZone(Players p)
    {
        if (!playeInZone.Contains(p))
        {
            playeInZone.Add(p);
        }
    }

    /// <summary>
    /// Removing a player that is not in the list does nothing.
    /// </summary>
    public void ExitZone(Players p)
    {
        if (playeInZone.Contains(p))
        {
            playeInZone.Remove(p);
        }
    }


    #endregion
}
