/*
 * Draws `population` copies of one mesh at random positions within positionSpread of this object
 * on each axis, each with a random rotation and color, and spins each copy about its own Z axis
 * every frame. setup fills the matrix array and a property block once in Start. Update then
 * changes those same matrices in place and issues one instanced draw per submesh.
 */
using UnityEngine;

public class GPUMeshRenderer : MonoBehaviour
{
    public Mesh mesh;
    public Material[] materials;
    [Space]
    public int population = 1;
    public float positionSpread = 2f;

    Matrix4x4[] matrices;
    MaterialPropertyBlock block;

    void setup()
    {
        matrices = new Matrix4x4[population];
        Vector4[] colors = new Vector4[population];
        block = new MaterialPropertyBlock();
        for(int i = 0; i < population; i++)
        {
            Vector3 position = new Vector3(Random.Range(-positionSpread, positionSpread), Random.Range(-positionSpread, positionSpread), Random.Range(-positionSpread, positionSpread)) + transform.position;
            Quaternion rotation = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f));
            Vector3 scale = Vector3.one;
            matrices[i] = Matrix4x4.TRS(position, rotation, scale);
            colors[i] = new Color(Random.Range(0, 1f), Random.Range(0, 1f), Random.Range(0, 1f), 1);
        }
        // The block carries one color per instance under _BaseColor, at the same index as its
        // matrix.
        block.SetVectorArray("_BaseColor", colors);
    }

    private void Start()
    {
        setup();
    }

    void Update()
    {
        for(int i = 0; i < population; i++)
        {
            // Post-multiplying rotates each copy in its own local space, at 100 degrees per second
            // about local Z.
            matrices[i] *= Matrix4x4.Rotate(Quaternion.Euler(0, 0, Time.deltaTime * 100));
        }

        for(int i = 0; i < mesh.subMeshCount; i++)
        {
            // materials needs an entry for each submesh index.
            Graphics.DrawMeshInstanced(mesh, i, materials[i], matrices, population, block);
        }
    }
}
