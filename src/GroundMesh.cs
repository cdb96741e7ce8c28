/*
 * Builds a filled disc of the given radius at startup as a mesh, a matching 2D polygon collider
 * and a darker copy rendered behind it, and reports areas as percentages of that disc. Start adds
 * the collider, filter and renderer before InitialiseCircle, because GenerateMesh writes into the
 * collider and the mesh filter. GenerateMesh triangulates the outline, stores it in ver and then
 * calls GenerateShadow, which clones this object and strips its logic and collision. GenerateWalls
 * places one death collider per outline vertex, tracks their extent in minX..maxY and resizes and
 * rescans the A* grid graph to cover them.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Pathfinding;

public class GroundMesh : MonoBehaviour
{
    /// <summary>
    /// Set only when empty, so a later instance's Awake, including the shadow clone's, keeps the
    /// first one.
    /// </summary>
    public static GroundMesh ins = null;
    public GameObject DeathCollider;
    private float radius = 13;

    public float Radius
    {
        get
        {
            return radius;
        }

        set
        {
            radius = value;
        }
    }
    private int segments = 100;
    public int Segments
    {
        get
        {
            return segments;
        }

        set
        {
            segments = value;
        }
    }

    public Material mat;

    public Material Mat
    {
        get
        {
            return mat;
        }

        set
        {
            mat = value;
        }
    }

    MeshFilter mesh_MeshFilter;

    public MeshRenderer Mesh_MeshRenderer
    {
        get
        {
            return mesh_MeshRenderer;
        }

        set
        {
            mesh_MeshRenderer = value;
        }
    }

    MeshRenderer mesh_MeshRenderer;
    PolygonCollider2D mesh_PolygonCollider2D;
    public Vector2[] ver;
    GameObject _shadow;

    /// <summary>
    /// Disc area from InitialiseCircle, used by GetPercent as the 100% reference.
    /// </summary>
    public float aera;

    public List<GameObject> _walls;



    private void Awake()
    {
        if (ins == null)
        {
            ins = this;
        }
    }

    public float minX, maxX, minY, maxY;

    void Start()
    {

        // Initial square bounds of the disc around this object, centred on its position.
        minX = transform.position.x - Radius;
        minY = transform.position.y - Radius;
        maxX = transform.position.x + Radius;
        maxY = transform.position.y + Radius;
        // Must be added before InitialiseCircle, since GenerateMesh assigns its points.
        mesh_PolygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
        mesh_PolygonCollider2D.isTrigger = false;

        mesh_MeshFilter = gameObject.AddComponent<MeshFilter>();

        
        Mesh_MeshRenderer = gameObject.AddComponent<MeshRenderer>();
        Mesh_MeshRenderer.material = mat;

        InitialiseCircle(); // Create a circle

    }

    public void InitialiseCircle()
    {
        // Walks from 2π downward in Segments equal steps, so vertices run clockwise; with 100
        // segments each step is 2π/100 rad and the first vertex sits at angle 2π, on the +x axis.
        var points = Segments;

        Vector2[] vectors = new Vector2[points];

        float degrees = 360;

        float angle = Mathf.Deg2Rad * degrees;

        float startAngle = angle;

        var diffAngle = angle / Segments;


        for (var i = 0; i < points; i++)
        {
            var cos = Mathf.Cos(startAngle);
            var sin = Mathf.Sin(startAngle);
            // Radius is cast to int before scaling, so a radius of 13.7 gives vertices at distance
            // 13.
            vectors[i] = new Vector2((int)Radius * cos, (int)Radius * sin);
            startAngle -= diffAngle;
        }


        // Uses the uncast Radius, e.g. 13 gives 169π ≈ 530.9.
        aera = Radius * Radius * Mathf.PI;

        GenerateMesh(vectors, GetComponent<MeshFilter>());

    }



    public void GenerateMesh(Vector2[] vertices2D, MeshFilter mesh)
    {
        /**创建多边形*/
        TriangulatorOLD tr = new TriangulatorOLD(vertices2D);  //计算三角剖分后的三角形 
        int[] indices = tr.Triangulate();

        // Lifts the 2D outline to z = 0 so the mesh lies in the XY plane.
        Vector3[] vertices3D = new Vector3[vertices2D.Length];
        for (int i = 0; i < vertices3D.Length; i++)
        {
            vertices3D[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
        }

        Mesh msh = new Mesh
        {
            vertices = vertices3D,
            triangles = indices
        };
        // UVs equal local positions, so the texture repeats once per world unit.
        msh.uv = vertices2D;
        //在重新生成网格之前将重新计算法线和边界。
        msh.RecalculateNormals();

        msh.RecalculateBounds();

        mesh.mesh = msh;
        // Keeps the outline, and feeds the same points to the collider so collision matches the
        // drawn shape.
        ver = vertices2D;
        mesh_PolygonCollider2D.points = vertices2D;

        GenerateShadow();

    }


    void GenerateShadow()
    {
        // Cloning copies this object's components, so the steps below remove script, line and
        // collider from the copy.
        _shadow = Instantiate(gameObject, transform);//调用实例化函数创建一个阴影
        _shadow.name = "shadow";//重命名为shadow
        _shadow.tag = "Untagged";//将shadow的标签设置为空
        if (_shadow.GetComponent<GroundMesh>() != null)//如果阴影身上有GroundMesh脚本
        {
            // Disabled before the deferred Destroy so the clone's Start never runs and cannot add
            // components or spawn another shadow.
            _shadow.GetComponent<GroundMesh>().enabled = false;//关闭
            Destroy(_shadow.GetComponent<GroundMesh>());
        }
        if (_shadow.GetComponent<LineRenderer>() != null)//如果阴影身上有画线
        {
            Destroy(_shadow.GetComponent<LineRenderer>());//删除画线
        }
        if (_shadow.GetComponent<Collider2D>() != null)//如果阴影身上有碰撞组件
        {
            Destroy(_shadow.GetComponent<Collider2D>());//摧毁碰撞组件
        }
        // Queue 2001 draws the shadow just after default opaque geometry (2000).
        _shadow.GetComponent<Renderer>().material.renderQueue = 2001;//调制第二次显示序列

        // Offset along +z places the copy behind the main disc for a camera looking down +z.
        _shadow.transform.localPosition = Vector3.forward * 0.8f;//阴影的位置

        SetShadowColor();
    }

    public Color ShadowColor { get; private set; }


    public void SetShadowColor()
    {
        if (_shadow != null)
        {
            // Writes the colour as a per-renderer override on both _Color and _ColorConstant.
            MaterialPropertyBlock prop = new MaterialPropertyBlock();
            _shadow.GetComponent<Renderer>().GetPropertyBlock(prop);
            prop.SetColor("_Color", ShadowColor);
            prop.SetColor("_ColorConstant", ShadowColor);
            _shadow.GetComponent<Renderer>().SetPropertyBlock(prop);
        }
    }

    public float GetPercent(float areaToCompare)
    {
        // Adds 0.005 before scaling, then caps at 100; e.g. 53.09 of 530.9 gives (0.1 + 0.005) ×
        // 100 = 10.5.
        return Mathf.Min(100, (areaToCompare / aera + 0.005f) * 100);
    }

    void GenerateWalls(Vector2[] vertices2D)
    {
        // Angle step fraction; with Radius 13, a ≈ 0.0111, so each wall advances 2π·a ≈ 0.07 rad
        // (about 4°) along a ring of radius 13.5.
        var a = 0.15f / (Radius + 0.5f);
        float b = 0;
        int q = (int)(1.0f / a + 1.0f);

        // Sentinels so the first wall's fwd point replaces them in the Min/Max updates below.
        minX = 100000;
        minY = 100000;
        maxX = -100000;
        maxY = -100000;

        for (int i = 0; i < vertices2D.Length; i++)
        {





            var g = Instantiate(DeathCollider, transform);
            _walls.Add(g);

            Vector3 fwd;
            if (Main.ins.m_Map.StartCutNew)
            {
                g.transform.position = new Vector3(vertices2D[i].x, vertices2D[i].y);
                var dirToTarget = Vector3.zero;
                // dirToTarget is zero, so Atan2(0, 0) yields 0 and the wall keeps an unrotated
                // orientation before being pushed 0.5 along its up axis.
                float angle1 = Mathf.Atan2(dirToTarget.z, dirToTarget.x) * Mathf.Rad2Deg;
                g.transform.rotation = Quaternion.AngleAxis(angle1, Vector3.forward);
                g.transform.position -= g.transform.up * 0.5f;
                g.transform.localScale = new Vector3(1.25f, 1, 1);
                //获取墙体生成防区范围
                fwd = g.transform.position - g.transform.up * 20;
            }
            else
            {
                b += 2 * Mathf.PI * a;
                var x0 = (Radius + 0.5f) * Mathf.Cos(b);
                var y0 = (Radius + 0.5f) * Mathf.Sin(b);

                Vector2 newPoint = new Vector2(x0, y0);
                g.transform.position = newPoint;
                fwd = newPoint;

                // Adding 90° turns the wall tangent to the ring at angle b.
                g.transform.eulerAngles = new Vector3(0, 0, Mathf.Rad2Deg * b + 90);

            }



            minX = Mathf.Min(minX, fwd.x);
            minY = Mathf.Min(minY, fwd.y);
            maxX = Mathf.Max(maxX, fwd.x);
            maxY = Mathf.Max(maxY, fwd.y);
            // Layer set before updating the graph so the A* update sees the wall on that layer.
            g.layer = 9;
            AstarPath.active.UpdateGraphs(g.GetComponent<Collider>().bounds);//更新寻路节点
        }

        //扫描寻径区域
        AstarPath.active.data.gridGraph.SetDimensions((int)Mathf.Max(Mathf.Abs(minX), Mathf.Abs(maxX)) * 2, (int)Mathf.Max(Mathf.Abs(minY), Mathf.Abs(maxY)) * 2, 1f);
        AstarPath.active.data.gridGraph.center = Vector3.zero;
        AstarPath.active.Scan();
    }
}
