using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Builds the navmesh from the map's box collider, and rebuilds it each frame while the map
/// shrinks, so AI cars keep to what is left of the platform.
/// </summary>
public class LocalNavMeshBuilder : MonoBehaviour
{
    //地图不变时关闭重建
    [HideInInspector]
    public bool disableDymicNavMesh = false;

    private NavMeshData navMesh;
    private List<NavMeshBuildSource> sources = new List<NavMeshBuildSource>();

    void OnEnable()
    {
        navMesh = new NavMeshData();
        NavMesh.AddNavMeshData(navMesh);
        UpdateNavMesh();
    }

    void Update()
    {
        if (!disableDymicNavMesh)
        {
            UpdateNavMesh();
        }
    }

    void UpdateNavMesh()
    {
        BoxCollider box = GetComponentInChildren<BoxCollider>();
        sources.Clear();
        sources.Add(new NavMeshBuildSource {
            shape = NavMeshBuildSourceShape.Box,
            size = box.size,
            transform = box.transform.localToWorldMatrix
        });
        NavMeshBuilder.UpdateNavMeshData(navMesh, NavMesh.GetSettingsByID(0), sources, new Bounds(transform.position, box.size));
    }
}
