// Stand-in for the Unity engine (UnityEngine.AI): the navmesh is the top faces of the box sources
// handed to NavMeshBuilder; agents walk straight to their destination clamped onto it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathInvalid }
    public enum NavMeshBuildSourceShape { Box }

    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public struct NavMeshBuildSettings { }

    public struct NavMeshBuildSource
    {
        public NavMeshBuildSourceShape shape;
        public Vector3 size;
        public Matrix4x4 transform;
    }

    public class NavMeshData : Object
    {
        internal List<Bounds> tops = new List<Bounds>();
    }

    public struct NavMeshDataInstance { }

    public static class NavMeshBuilder
    {
        public static bool UpdateNavMeshData(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
        {
            // This ignores buildSettings and localBounds and turns each box source into just its
            // top face, whereas Unity voxelizes the sources within the bounds using the agent
            // settings.
            data.tops.Clear();
            foreach (NavMeshBuildSource s in sources) {
                Vector3 lo = s.transform.MultiplyPoint(s.size * -0.5f), hi = s.transform.MultiplyPoint(s.size * 0.5f);
                Vector3 min = new Vector3(Math.Min(lo.x, hi.x), Math.Max(lo.y, hi.y), Math.Min(lo.z, hi.z));
                Vector3 max = new Vector3(Math.Max(lo.x, hi.x), min.y, Math.Max(lo.z, hi.z));
                data.tops.Add(new Bounds((min + max) * 0.5f, max - min));
            }
            return true;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static List<NavMeshData> datas = new List<NavMeshData>();

        public static NavMeshDataInstance AddNavMeshData(NavMeshData data)
        {
            datas.Add(data);
            return new NavMeshDataInstance();
        }

        public static NavMeshBuildSettings GetSettingsByID(int agentTypeID) { return new NavMeshBuildSettings(); }

        // The nearest walkable point, or false when the area is empty.
        internal static bool Nearest(Vector3 p, out Vector3 nearest)
        {
            nearest = Vector3.zero;
            float best = float.MaxValue;
            foreach (Bounds top in datas.SelectMany(d => d.tops)) {
                Vector3 q = new Vector3(Math.Clamp(p.x, top.min.x, top.max.x), top.center.y, Math.Clamp(p.z, top.min.z, top.max.z));
                if ((q - p).sqrMagnitude < best) {
                    best = (q - p).sqrMagnitude;
                    nearest = q;
                }
            }
            return best < float.MaxValue;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            hit.hit = Nearest(sourcePosition, out hit.position) && (hit.position - sourcePosition).magnitude <= maxDistance;
            return hit.hit;
        }

        // Hits when the target lies off the walkable area.
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition };
            Vector3 flat = new Vector3(targetPosition.x, 0, targetPosition.z);
            // This checks only whether the target's nearest walkable point is the target itself
            // and ignores sourcePosition, whereas Unity traces from source to target along the
            // navmesh.
            hit.hit = !Nearest(targetPosition, out Vector3 q) || (new Vector3(q.x, 0, q.z) - flat).sqrMagnitude > 1e-8f;
            return hit.hit;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        [NonSerialized] bool hasPath;
        [NonSerialized] Vector3 destination;

        public bool SetDestination(Vector3 target)
        {
            hasPath = NavMesh.Nearest(target, out destination);
            return hasPath;
        }

        Vector3 Offset { get { return new Vector3(destination.x - transform.position.x, 0, destination.z - transform.position.z); } }
        public float remainingDistance { get { return hasPath ? Offset.magnitude : 0f; } }
        public NavMeshPathStatus pathStatus { get { return hasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; } }

        internal void Step()
        {
            if (!enabled || !hasPath) return;
            Vector3 offset = Offset;
            float dist = offset.magnitude, step = speed * Time.deltaTime;
            if (dist < 1e-6f) return;
            // The agent turns instantly and moves at full speed in a straight line, ignoring
            // acceleration and angularSpeed, unlike a Unity agent following its path.
            transform.rotation = Quaternion.LookRotation(offset);
            transform.position += offset * (Math.Min(step, dist) / dist);
        }
    }
}
