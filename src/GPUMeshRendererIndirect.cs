/*
 * Draws `population` instances per submesh of one mesh through indirect instancing, with
 * transforms and colors held in GPU buffers rather than passed in each frame. OnEnable builds the
 * culling bounds and, for each submesh, an arguments buffer and a property buffer bound to that
 * submesh's material as _Properties. Update only issues the draw calls, and OnDisable releases
 * every buffer. Each submesh gets its own independently randomized set of instances.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class GPUMeshRendererIndirect : MonoBehaviour
{
    public Mesh mesh;
    public Material[] materials;
    [Space]
    public int population = 1;
    public float positionSpread = 10f;

    ComputeBuffer[] meshPropertiesBuffers;
    ComputeBuffer[] argsBuffers;

    Bounds bounds;

    void setup()
    {
        // Culling box centred on this object; with positionSpread 10 the cube is 22 units wide,
        // covering the ±10 spawn range plus one unit of margin.
        bounds = new Bounds(transform.position, Vector3.one * 2 * (positionSpread + 1));
        initializeBuffers();
    }

    void initializeBuffers()
    {
        meshPropertiesBuffers = new ComputeBuffer[mesh.subMeshCount];
        argsBuffers = new ComputeBuffer[mesh.subMeshCount];
        for(int m = 0; m < mesh.subMeshCount; m++)
        {
            // The five values are the layout DrawMeshInstancedIndirect reads: indices per
            // instance, instance count, first index, base vertex and start instance.
            uint[] args = new uint[5]
            {
                mesh.GetIndexCount(m),
                (uint)population,
                mesh.GetIndexStart(m),
                mesh.GetBaseVertex(m),
                0
            };
            // One element of 20 bytes holding the five uints.
            argsBuffers[m] = new ComputeBuffer(1, args.Length * sizeof(uint), ComputeBufferType.IndirectArguments);
            argsBuffers[m].SetData(args);



            MeshProperties[] properties = new MeshProperties[population];
            for (int i = 0; i < population; i++)
            {
                MeshProperties props = new MeshProperties();
                Vector3 position = new Vector3(Random.Range(-positionSpread, positionSpread), Random.Range(-positionSpread, positionSpread), Random.Range(-positionSpread, positionSpread)) + transform.position;
                Quaternion rotation = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
                Vector3 scale = Vector3.one;
                props.mat = Matrix4x4.TRS(position, rotation, scale);
                props.color = new Color(Random.Range(0, 1f), Random.Range(0, 1f), Random.Range(0, 1f), 1);

                properties[i] = props;

                Debug.Log("Position [" + i.ToString() + "]: " + position.ToString());
            }
            // The stride comes from MeshProperties.Size and has to match the struct's byte layout.
            meshPropertiesBuffers[m]= new ComputeBuffer(population, MeshProperties.Size());
            meshPropertiesBuffers[m].SetData(properties);
            // This binding is material state, so it stays in place until the material is given
            // another buffer.
            materials[m].SetBuffer("_Properties", meshPropertiesBuffers[m]);
        }
    }

    /// <summary>
    /// Runs again each time the component is re-enabled, after OnDisable released the buffers.
    /// </summary>
    private void OnEnable()
    {
        setup();
    }

    void Update()
    {
        for (int i = 0; i < mesh.subMeshCount; i++)
        {
            // The bounds are used only for culling; the instance count is read from the arguments
            // buffer.
            Graphics.DrawMeshInstancedIndirect(mesh, i, materials[i], bounds, argsBuffers[i], castShadows: UnityEngine.Rendering.ShadowCastingMode.On, receiveShadows: true);
        }
    }

    private void OnDisable()
    {
        if(meshPropertiesBuffers != null)
        {
            for(int i = 0; i < meshPropertiesBuffers.Length; i++)
            {
                if(meshPropertiesBuffers[i] != null)
                {
                    meshPropertiesBuffers[i].Release();
                    meshPropertiesBuffers[i] = null;
                }
            }
        }
        meshPropertiesBuffers = null;

        if(argsBuffers != null)
        {
            for (int i = 0; i < argsBuffers.Length; i++)
            {
                if (argsBuffers[i] != null)
                {
                    argsBuffers[i].Release();
                    argsBuffers[i] = null;
                }
            }
        }
        argsBuffers = null;
    }

    struct MeshProperties
    {
        public Matrix4x4 mat;
        public Vector4 color;

        public static int Size()
        {
            // 16 floats for the matrix plus 4 for the color, 80 bytes; keep this in step with the
            // fields above.
            return sizeof(float) * 4 * 4 + sizeof(float) * 4;
        }
    }
}
