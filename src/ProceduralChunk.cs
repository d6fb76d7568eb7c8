/*
 * Builds a block mesh for one rectangular window of columns in a shared 3D block array, with one
 * quad for each face of a solid block that touches an empty cell. Block values double as submesh
 * indices, so each block value gets its own submesh and its own material slot on the renderer.
 * Render replaces the previous mesh on each call and fills in geometry only when isCubic is set;
 * otherwise the result is a mesh with eight empty submeshes. Neighbours are read from the full
 * array, so a face between this chunk and a solid cell of the next chunk is culled like an inner
 * face.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ProceduralChunk : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer meshRenderer;
    [SerializeField]
    private MeshFilter meshFilter;
    /// <summary>
    /// Added to every vertex after scaling, so it moves the whole mesh without changing block size.
    /// </summary>
    public Vector3 RenderOffset { get; set; } = Vector3.zero;
    /// <summary>
    /// Edge length of one block in mesh units; it multiplies every vertex coordinate.
    /// </summary>
    public float RenderScale { get; set; } = 1;
    [SerializeField]
    private bool isCubic;

    /// <summary>
    /// Holds the vertex count of the latest Render call, which is four per emitted face.
    /// </summary>
    public int generatedVertices = 0;

    private Mesh renderedMesh;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// xStart and zStart offset the window into blocks, and x and z run from 1 up to the widths, so
    /// the array needs at least xStart + xWidth + 1 cells along x and likewise along z. Every block
    /// value must lie in 0 to 7 because it indexes the eight index lists; the value 0 counts as
    /// empty.
    /// </summary>
    public void Render(int[,,] blocks, int xStart, int zStart, int xWidth, int zWidth)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<int>[] indices = new List<int>[8];

        if (renderedMesh != null)
        {
            // Destroy is not allowed outside play mode, so in the editor the old mesh is freed
            // with DestroyImmediate; in both cases the previous mesh is released before a new one
            // takes its place.
            if (Application.isPlaying) Destroy(renderedMesh); else DestroyImmediate(renderedMesh);
        }
        renderedMesh = new Mesh();
        meshFilter.mesh = renderedMesh;
        meshFilter.mesh.Clear();
        meshFilter.mesh.subMeshCount = 8;

        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = new List<int>();
        }

        if (isCubic)
        {
            // Loop indices are 1-based within the window, and (x - 1) * RenderScale puts block x =
            // 1 at local 0: with RenderScale 2 it spans 0 to 2, and block x = 3 spans 4 to 6.
            for (int z = 1; z <= zWidth; z++)
            {
                for (int x = 1; x <= xWidth; x++)
                {
                    // Layer y = 0 is never drawn itself, but it is still the neighbour checked by
                    // the down faces of layer 1.
                    for (int y = 1; y < blocks.GetLength(1); y++)
                    {
                        int thisBlock = blocks[x + xStart, y, z + zStart];

                        //down
                        if (isInRange(blocks, x + xStart, y - 1, z + zStart) && thisBlock != 0
                            && blocks[x + xStart, y - 1, z + zStart] == 0)
                        {
                            // A face is emitted only when this block is nonzero and the neighbour
                            // cell lies inside the array and holds 0; a neighbour outside the
                            // array suppresses the face, so no faces are built on the array's
                            // outer boundary.
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y - 1) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y - 1) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y - 1) * RenderScale, (z) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y - 1) * RenderScale, (z) * RenderScale) + RenderOffset);
                            // Each face adds four new vertices and two triangles, (0,1,2) and
                            // (1,3,2) relative to those vertices, which share the edge between the
                            // second and third corners. No vertex is shared between faces, so
                            // RecalculateNormals gives every face a flat normal.
                            indices[thisBlock].Add(vertices.Count - 4);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 2);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 1);
                            indices[thisBlock].Add(vertices.Count - 2);
                        }

                        //up
                        if (isInRange(blocks, x + xStart, y + 1, z + zStart) && thisBlock != 0
                            && blocks[x + xStart, y + 1, z + zStart] == 0)
                        {

                            // The corner order of each face makes its triangles face the empty
                            // neighbour. For this up face, the first triangle's edges (0,0,1) and
                            // (1,0,0) give the cross product (0,1,0), which points into the empty
                            // cell above.
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y) * RenderScale, (z) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y) * RenderScale, (z) * RenderScale) + RenderOffset);

                            indices[thisBlock].Add(vertices.Count - 4);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 2);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 1);
                            indices[thisBlock].Add(vertices.Count - 2);
                        }

                        //left
                        if (isInRange(blocks, x + xStart - 1, y, z + zStart) && thisBlock != 0
                            && blocks[x + xStart - 1, y, z + zStart] == 0)
                        {
                            // Left, right, forward and back test the x - 1, x + 1, z - 1 and z + 1
                            // neighbours and place the quad on the matching side plane of the
                            // cell.
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y - 1) * RenderScale, (z) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y) * RenderScale, (z) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y - 1) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y) * RenderScale, (z - 1) * RenderScale) + RenderOffset);

                            indices[thisBlock].Add(vertices.Count - 4);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 2);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 1);
                            indices[thisBlock].Add(vertices.Count - 2);
                        }

                        //right
                        if (isInRange(blocks, x + xStart + 1, y, z + zStart) && thisBlock != 0
                            && blocks[x + xStart + 1, y, z + zStart] == 0)
                        {
                            vertices.Add(new Vector3((x) * RenderScale, (y - 1) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y - 1) * RenderScale, (z) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y) * RenderScale, (z) * RenderScale) + RenderOffset);

                            indices[thisBlock].Add(vertices.Count - 4);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 2);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 1);
                            indices[thisBlock].Add(vertices.Count - 2);
                        }

                        //forward
                        if (isInRange(blocks, x + xStart, y, z + zStart - 1) && thisBlock != 0
                            && blocks[x + xStart, y, z + zStart - 1] == 0)
                        {
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y - 1) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y - 1) * RenderScale, (z - 1) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y) * RenderScale, (z - 1) * RenderScale) + RenderOffset);

                            indices[thisBlock].Add(vertices.Count - 4);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 2);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 1);
                            indices[thisBlock].Add(vertices.Count - 2);
                        }

                        //back
                        if (isInRange(blocks, x + xStart, y, z + zStart + 1) && thisBlock != 0
                            && blocks[x + xStart, y, z + zStart + 1] == 0)
                        {
                            vertices.Add(new Vector3((x) * RenderScale, (y - 1) * RenderScale, (z) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x) * RenderScale, (y) * RenderScale, (z) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y - 1) * RenderScale, (z) * RenderScale) + RenderOffset);
                            vertices.Add(new Vector3((x - 1) * RenderScale, (y) * RenderScale, (z) * RenderScale) + RenderOffset);

                            indices[thisBlock].Add(vertices.Count - 4);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 2);
                            indices[thisBlock].Add(vertices.Count - 3);
                            indices[thisBlock].Add(vertices.Count - 1);
                            indices[thisBlock].Add(vertices.Count - 2);
                        }
                    }
                }
            }
        }

        // Vertices are set before any triangles because SetTriangles rejects indices beyond the
        // current vertex count.
        generatedVertices = vertices.Count;
        meshFilter.mesh.SetVertices(vertices.ToArray());
        for (int i = 0; i < indices.Length; i++)
        {
            // Submesh i receives the faces of blocks with value i; list 0 stays empty because a
            // face needs a nonzero block.
            meshFilter.mesh.SetTriangles(indices[i].ToArray(), i);
        }

        meshFilter.mesh.RecalculateNormals();
    }

    /// <summary>
    /// True only when all three indices fall inside the array's bounds, so Render skips an
    /// out-of-range neighbour's face instead of throwing.
    /// </summary>
    private static bool isInRange(int[,,] array, int x, int y, int z)
    {
        if (x >= 0 && y >= 0 && z >= 0 &&
            x < array.GetLength(0) && y < array.GetLength(1) && z < array.GetLength(2))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Flattens a column position to a row-major index: x = 3, z = 2 and xWidth 10 give 23.
    /// </summary>
    private int xzToIndex(int x, int z, int xWidth)
    {
        return x + z * xWidth;
    }
}
