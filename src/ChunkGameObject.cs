/*
 * Displays one chunk as Unity meshes, using a separate child object per block material so each
 * material gets its own MeshFilter and MeshRenderer. Init must run first to build those children.
 * CreateFromChunk then copies the chunk's per-material vertex, UV, color and index lists into
 * them. hasConvertToUnityMesh records whether that copy has happened since the last Reset.
 */
using UnityEngine;

public class ChunkGameObject : MonoBehaviour
{
    public Shader[] shaders;

    public GameObject[] ojHolders;
    MeshFilter[] meshFilters;
    MeshRenderer[] meshRenders;

    public Vector3 newPos;
    public bool hasConvertToUnityMesh;

    /// <summary>
    /// Child i is named after its index and gets material i, so the controller's materials array
    /// must hold at least materialCount entries.
    /// </summary>
    public void Init()
    {
        int materialCount = MonoInstance<BlockMaterialController>.instance.materialCount;
        meshFilters = new MeshFilter[materialCount];
        meshRenders = new MeshRenderer[materialCount];
        ojHolders = new GameObject[materialCount];

        for (int i = 0; i < ojHolders.Length; i++)
        {
            ojHolders[i] = new GameObject(i.ToString());
            ojHolders[i].transform.parent = transform;
            ojHolders[i].transform.localPosition = Vector3.zero;

            if (i == 0)
            {
                ojHolders[i].layer = 13;
            }
        }

        for (int i = 0; i < ojHolders.Length; i++)
        {
            meshFilters[i] = ojHolders[i].AddComponent<MeshFilter>();
            meshRenders[i] = ojHolders[i].AddComponent<MeshRenderer>();
            meshRenders[i].sharedMaterial = MonoInstance<BlockMaterialController>.instance.materials[i];
        }
    }

    public void Reset()
    {
        hasConvertToUnityMesh = false;
    }

    /// <summary>
    /// Every mesh is cleared first, so a material absent from this chunk shows nothing. Vertices
    /// are assigned before triangles because Unity rejects triangle indices past the current vertex
    /// count.
    /// </summary>
    public void CreateFromChunk(Chunk chunk)
    {
        for (int i = 0; i < ojHolders.Length; i++)
        {
            meshFilters[i].mesh.Clear();
            if (chunk.indeiceMap[i].size > 0)
            {
                meshFilters[i].mesh.vertices = chunk.verticeMap[i].ToArray();
                meshFilters[i].mesh.uv = chunk.uvMap[i].ToArray();
                meshFilters[i].mesh.colors32 = chunk.colorMap[i].ToArray();
                meshFilters[i].mesh.triangles = chunk.indeiceMap[i].ToArray();
            }
        }

        gameObject.SetActiveRecursively(true);

        hasConvertToUnityMesh = true;
    }
}
