// Plain stand-in for the Unity engine (not Unity itself): meshes and the rendering state scripts
// set and read. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        int[] _triangles = new int[0];
        Vector2[] _uv = new Vector2[0];
        Vector3[] _normals = new Vector3[0];

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            // Unlike Unity, where assigning triangles checks each index against the vertices and
            // recalculates the bounds, this stub does neither, so bounds change only through
            // RecalculateBounds or the bounds setter.
            set { _triangles = (int[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = (Vector2[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { _normals = (Vector3[])value.Clone(); }
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
            _uv = new Vector2[0];
            _normals = new Vector3[0];
        }

        /// <summary>
        /// Each vertex gets the mean of the normals of the triangles it belongs to; a triangle
        /// wound clockwise as seen from -z faces -z.
        /// </summary>
        public void RecalculateNormals()
        {
            var normals = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                Vector3 n = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]).normalized;
                normals[a] += n;
                normals[b] += n;
                normals[c] += n;
            }
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = normals[i].normalized;
            }
            _normals = normals;
        }

        public void RecalculateBounds()
        {
            bounds = Bounds.FromPoints(_vertices);
        }

        /// <summary>
        /// Tangents only matter to lighting, which is not drawn here.
        /// </summary>
        public void RecalculateTangents()
        {
        }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// This stub returns the mesh as stored, while Unity's mesh property hands back a copy of a
        /// shared mesh on first read.
        /// </summary>
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        [NonSerialized] Dictionary<string, Color> _block = new Dictionary<string, Color>();
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public int sortingOrder;

        /// <summary>
        /// Made on first read when none was set.
        /// </summary>
        public Material material
        {
            get { return _material ?? (_material = new Material(Shader.Find("Standard"))); }
            set { _material = value; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties._colors = new Dictionary<string, Color>(_block);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block = new Dictionary<string, Color>(properties._colors);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];
        public bool useWorldSpace = true;
        public float startWidth = 1;
        public float endWidth = 1;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        /// <summary>
        /// Resizing keeps the positions already set.
        /// </summary>
        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }

        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, count);
            return count;
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader in this stub, while Unity returns null for a shader it
            // cannot find.
            return new Shader { name = name };
        }
    }

    public class Texture : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        public Shader shader;
        public Color color = Color.white;
        /// <summary>
        /// This stub keeps a fixed 2000 whatever the shader, while Unity takes the queue from the
        /// shader unless one was set.
        /// </summary>
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return _colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}
