// Plain stand-in for the engine's rendering objects (UnityEngine.Renderer and its kinds, Material,
// MaterialPropertyBlock, Mesh, MeshFilter, Light, Graphics, ComputeBuffer, RenderSettings),
// written from the scripts' calls. Nothing is drawn: objects hold what is set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Vector2 mainTextureOffset;

        /// <summary>
        /// Unity has no constructor without a shader; this one makes a material with no properties
        /// set.
        /// </summary>
        public Material()
        {
        }

        /// <summary>A copy of the source's shader and properties, as the engine makes it.</summary>
        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            keywords = new HashSet<string>(source.keywords);
        }

        /// <summary>The "_Color" property; white until set.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { textures.TryGetValue("_MainTex", out Texture tex); return tex; }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : Color.white;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        /// <summary>
        /// The buffer is dropped in this stub, unlike Unity, which binds it to the shader property.
        /// </summary>
        public void SetBuffer(string name, ComputeBuffer value)
        {
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Vector4[]> vectorArrays = new Dictionary<string, Vector4[]>();

        public void SetVectorArray(string name, Vector4[] values)
        {
            vectorArrays[name] = values;
        }
    }

    public class Renderer : Component
    {
        private bool rendererEnabled = true;
        private Material[] materials = new Material[] { new Material() };
        private int materialOwnerID;

        public bool enabled
        {
            get { return rendererEnabled; }
            set { rendererEnabled = value; }
        }

        /// <summary>The renderer's own copy of its first material, made on first use as the engine does.</summary>
        public Material material
        {
            get
            {
                if (materialOwnerID != GetInstanceID())
                {
                    // The copy keeps the source's name, unlike Unity, which adds " (Instance)" to
                    // the name of the material it makes here.
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    materialOwnerID = GetInstanceID();
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                materialOwnerID = GetInstanceID();
            }
        }

        public Material sharedMaterial
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                if (materials.Length == 0)
                {
                    materials = new Material[1];
                }
                else
                {
                    materials = (Material[])materials.Clone();
                }
                materials[0] = value;
                materialOwnerID = 0;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materials.Clone(); }
            set
            {
                materials = value != null ? (Material[])value.Clone() : new Material[0];
                materialOwnerID = 0;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public bool emitting = true;

        /// <summary>The stand-in keeps no trail points, so there is nothing to clear.</summary>
        public void Clear()
        {
        }
    }

    public class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];
        private readonly List<int[]> triangles = new List<int[]> { new int[0] };

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = (Vector3[])value.Clone(); }
        }

        public int subMeshCount
        {
            get { return triangles.Count; }
            set
            {
                while (triangles.Count < value)
                {
                    triangles.Add(new int[0]);
                }
                if (triangles.Count > value)
                {
                    triangles.RemoveRange(value, triangles.Count - value);
                }
            }
        }

        public void Clear()
        {
            meshVertices = new Vector3[0];
            for (int i = 0; i < triangles.Count; i++)
            {
                triangles[i] = new int[0];
            }
        }

        public void SetVertices(Vector3[] inVertices)
        {
            vertices = inVertices;
        }

        public void SetTriangles(int[] inTriangles, int submesh)
        {
            // Indices are not checked against the vertex count in this stub, unlike Unity, which
            // rejects triangles that point past the last vertex.
            triangles[submesh] = (int[])inTriangles.Clone();
        }

        public void RecalculateNormals()
        {
        }

        public uint GetIndexCount(int submesh)
        {
            return (uint)triangles[submesh].Length;
        }

        public uint GetIndexStart(int submesh)
        {
            uint start = 0;
            for (int i = 0; i < submesh; i++)
            {
                start += (uint)triangles[i].Length;
            }
            return start;
        }

        public uint GetBaseVertex(int submesh)
        {
            return 0;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh meshInstance;

        /// <summary>The filter's mesh; an empty one until set.</summary>
        public Mesh mesh
        {
            get
            {
                if (meshInstance == null)
                {
                    meshInstance = new Mesh();
                }
                return meshInstance;
            }
            set { meshInstance = value; }
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public enum ComputeBufferType
    {
        IndirectArguments = 256
    }

    public sealed class ComputeBuffer
    {
        public ComputeBuffer(int count, int stride)
        {
        }

        public ComputeBuffer(int count, int stride, ComputeBufferType type)
        {
        }

        public void SetData(Array data)
        {
        }

        public void Release()
        {
        }
    }

    public static class Graphics
    {
        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count, MaterialPropertyBlock properties)
        {
        }

        public static void DrawMeshInstancedIndirect(Mesh mesh, int submeshIndex, Material material, Bounds bounds, ComputeBuffer bufferWithArgs, int argsOffset = 0, MaterialPropertyBlock properties = null, Rendering.ShadowCastingMode castShadows = Rendering.ShadowCastingMode.On, bool receiveShadows = true)
        {
        }
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material();
    }
}
