using UnityEngine;

public class MeshUV : MonoBehaviour
{

    public Vector3[] newVertices;
    public Vector2[] newUV;
    public int[] newTriangles;

    // Use this for initialization
    void Start()
    {
        Mesh mesh = new Mesh();

        GetComponent<MeshFilter>().mesh = mesh;
        mesh.vertices = newVertices;
        mesh.uv = newUV;
        mesh.triangles = newTriangles;
        Debug.Log(GetComponent<MeshFilter>().mesh);
    }

    /// <summary>
    /// Clears the mesh and reassigns the arrays every frame so edits to them show live; triangle
    /// indices must stay below the vertex count.
    /// </summary>
    void Update()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.vertices = newVertices;
        mesh.uv = newUV;
        mesh.triangles = newTriangles;
    }
}
