// Stand-in for the Unity engine's run-time nav mesh building API: NavMesh (AddNavMeshData,
// RemoveNavMeshData, GetSettingsByID), NavMeshData, NavMeshDataInstance, NavMeshBuilder,
// NavMeshBuildSource, NavMeshBuildSourceShape and NavMeshBuildSettings. Building records the sources
// and bounds it was given in the NavMeshData; the agents walk on a flat plane (see NavMeshAgent) and
// do not read it.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshBuildSourceShape
    {
        Mesh = 0,
        Terrain = 1,
        Box = 2,
        Sphere = 3,
        Capsule = 4,
        ModifierBox = 5
    }

    public struct NavMeshBuildSource
    {
        public NavMeshBuildSourceShape shape;
        public Object sourceObject;
        public Matrix4x4 transform;
        public Vector3 size;
        public int area;
        public Component component;
    }

    public struct NavMeshBuildSettings
    {
        public int agentTypeID;
        public float agentRadius;
        public float agentHeight;
        public float agentSlope;
        public float agentClimb;
    }

    public class NavMeshData : Object
    {
        [NonSerialized] private List<NavMeshBuildSource> m_Sources = new List<NavMeshBuildSource>();

        public NavMeshData()
        {
        }

        public NavMeshData(int agentTypeID)
        {
            this.agentTypeID = agentTypeID;
        }

        public int agentTypeID { get; }
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Bounds sourceBounds { get; internal set; }

        // Stand-in record: the sources of the last build and how many builds were made.
        public IReadOnlyList<NavMeshBuildSource> Sources { get { return m_Sources; } }
        public int BuildCount { get; private set; }

        internal void Build(List<NavMeshBuildSource> sources, Bounds bounds)
        {
            m_Sources = new List<NavMeshBuildSource>(sources);
            sourceBounds = bounds;
            BuildCount++;
        }
    }

    public struct NavMeshDataInstance
    {
        internal NavMeshData data;

        public bool valid
        {
            get { return data != null && NavMesh.s_Loaded.Contains(data); }
        }

        // Safe on a default (never added) instance, as in the engine.
        public void Remove()
        {
            if (data != null)
            {
                NavMesh.s_Loaded.Remove(data);
            }
        }
    }

    public static class NavMesh
    {
        internal static List<NavMeshData> s_Loaded = new List<NavMeshData>();

        public static NavMeshDataInstance AddNavMeshData(NavMeshData navMeshData)
        {
            if (navMeshData == null)
            {
                throw new ArgumentNullException(nameof(navMeshData));
            }
            if (!s_Loaded.Contains(navMeshData))
            {
                s_Loaded.Add(navMeshData);
            }
            return new NavMeshDataInstance { data = navMeshData };
        }

        public static NavMeshDataInstance AddNavMeshData(NavMeshData navMeshData, Vector3 position, Quaternion rotation)
        {
            navMeshData.position = position;
            navMeshData.rotation = rotation;
            return AddNavMeshData(navMeshData);
        }

        public static void RemoveNavMeshData(NavMeshDataInstance handle)
        {
            handle.Remove();
        }

        // The one agent type: the engine's default humanoid settings.
        public static NavMeshBuildSettings GetSettingsByID(int agentTypeID)
        {
            return new NavMeshBuildSettings
            {
                agentTypeID = agentTypeID,
                agentRadius = 0.5f,
                agentHeight = 2f,
                agentSlope = 45f,
                agentClimb = 0.75f
            };
        }
    }

    public static class NavMeshBuilder
    {
        public static bool UpdateNavMeshData(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (sources == null)
            {
                throw new ArgumentNullException(nameof(sources));
            }
            data.Build(sources, localBounds);
            return true;
        }
    }
}
