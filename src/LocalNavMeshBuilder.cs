using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Builds the nav mesh in a box of m_Size around this object from the sources NavMeshSourceTag
/// collects. It registers itself as MainValues.MeshBuilder for the level scripts.
/// </summary>
[DefaultExecutionOrder(-102)]
public class LocalNavMeshBuilder : MonoBehaviour
{
    public Vector3 m_Size = new Vector3(10, 2, 10);

    private NavMeshData navMesh;
    private NavMeshDataInstance instance;
    private List<NavMeshBuildSource> sources = new List<NavMeshBuildSource>();

    void Awake()
    {
        MainValues.MeshBuilder = this;
    }

    public void CreateNavMeshData()
    {
        instance.Remove();
        navMesh = new NavMeshData();
        instance = NavMesh.AddNavMeshData(navMesh);
    }

    public void UpdateOnce()
    {
        NavMeshSourceTag.Collect(ref sources);
        NavMeshBuilder.UpdateNavMeshData(navMesh, NavMesh.GetSettingsByID(0), sources, new Bounds(transform.position, m_Size));
    }
}
