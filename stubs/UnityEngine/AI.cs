// Stand-in for Unity's navigation: no mesh is baked; the queries are answered from a triangulation that the player or
// a test sets with NavMesh.SetTriangulation. Paths are straight lines between points that lie on that mesh.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    /// <summary>
    /// Unity's NavMeshHit also has hit and mask members; this stub keeps only position, normal and
    /// distance.
    /// </summary>
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
        public int[] areas;
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];

        /// <summary>A copy on every read, as in Unity.</summary>
        public Vector3[] corners => (Vector3[])points.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public void ClearCorners()
        {
            points = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }
    }

    public static class NavMesh
    {
        /// <summary>How far from the mesh the ends of a path or ray may lie and still count as on it.</summary>
        const float OnMeshDistance = 1f;
        static NavMeshTriangulation mesh = new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0], areas = new int[0] };

        /// <summary>Sets the walkable mesh: three indices per triangle; areas (one per triangle) default to 0.</summary>
        public static void SetTriangulation(Vector3[] vertices, int[] indices, int[] areas = null) =>
            mesh = new NavMeshTriangulation { vertices = vertices, indices = indices, areas = areas ?? new int[indices.Length / 3] };

        public static NavMeshTriangulation CalculateTriangulation() => new NavMeshTriangulation
        {
            vertices = (Vector3[])mesh.vertices.Clone(),
            indices = (int[])mesh.indices.Clone(),
            areas = (int[])mesh.areas.Clone(),
        };

        static IEnumerable<int> Triangles(int areaMask)
        {
            for (int t = 0; t + 2 < mesh.indices.Length; t += 3)
                if ((areaMask & (1 << mesh.areas[t / 3])) != 0) yield return t;
        }

        static Vector3 V(int index) => mesh.vertices[mesh.indices[index]];

        static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / Math.Max(ab.sqrMagnitude, 1e-12f));
        }

        static Vector3 OnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            var n = Vector3.Cross(b - a, c - a);
            if (n.sqrMagnitude > 1e-12f)
            {
                var q = p - n * (Vector3.Dot(p - a, n) / n.sqrMagnitude);
                if (Vector3.Dot(Vector3.Cross(b - a, q - a), n) >= 0 && Vector3.Dot(Vector3.Cross(c - b, q - b), n) >= 0
                    && Vector3.Dot(Vector3.Cross(a - c, q - c), n) >= 0)
                    return q;
            }
            var best = OnSegment(p, a, b);
            foreach (var e in new[] { OnSegment(p, b, c), OnSegment(p, c, a) })
                if ((e - p).sqrMagnitude < (best - p).sqrMagnitude) best = e;
            return best;
        }

        /// <summary>Edges that belong to one triangle only, with the flat normal pointing into the mesh.</summary>
        static List<(Vector3 a, Vector3 b, Vector3 inward)> Border(int areaMask)
        {
            var count = new Dictionary<(int, int), int>();
            var tris = new List<int>(Triangles(areaMask));
            foreach (var t in tris)
                for (int k = 0; k < 3; k++)
                {
                    int i = mesh.indices[t + k], j = mesh.indices[t + (k + 1) % 3];
                    var key = (Math.Min(i, j), Math.Max(i, j));
                    count[key] = count.TryGetValue(key, out var n) ? n + 1 : 1;
                }
            var border = new List<(Vector3, Vector3, Vector3)>();
            foreach (var t in tris)
                for (int k = 0; k < 3; k++)
                {
                    int i = mesh.indices[t + k], j = mesh.indices[t + (k + 1) % 3];
                    if (count[(Math.Min(i, j), Math.Max(i, j))] > 1) continue;
                    Vector3 a = V(t + k), b = V(t + (k + 1) % 3), third = V(t + (k + 2) % 3);
                    var inward = new Vector3(a.z - b.z, 0, b.x - a.x).normalized;
                    if (Vector3.Dot(inward, third - a) < 0) inward = -inward;
                    border.Add((a, b, inward));
                }
            return border;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (var t in Triangles(areaMask))
            {
                var q = OnTriangle(sourcePosition, V(t), V(t + 1), V(t + 2));
                var d = Vector3.Distance(q, sourcePosition);
                if (d > maxDistance || d >= best) continue;
                best = d;
                hit = new NavMeshHit { position = q, normal = Vector3.Cross(V(t + 1) - V(t), V(t + 2) - V(t)).normalized, distance = d };
            }
            return best <= maxDistance;
        }

        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = default;
            if (!SamplePosition(sourcePosition, out var start, OnMeshDistance, areaMask)) return false;
            float best = float.PositiveInfinity;
            foreach (var (a, b, inward) in Border(areaMask))
            {
                var q = OnSegment(start.position, a, b);
                var d = Vector3.Distance(q, start.position);
                if (d >= best) continue;
                best = d;
                hit = new NavMeshHit { position = q, normal = inward, distance = d };
            }
            return !float.IsPositiveInfinity(best);
        }

        /// <summary>Traces from source to target over the mesh seen from above; true when the line leaves the mesh
        /// first (hit at the border) or source is not on the mesh.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            if (!SamplePosition(sourcePosition, out var start, OnMeshDistance, areaMask)) return true;
            Vector3 p = start.position, dir = targetPosition - p;
            float first = 1f;
            foreach (var (a, b, inward) in Border(areaMask))
            {
                if (Vector3.Dot(dir, inward) >= 0) continue;
                var e = b - a;
                float den = dir.x * e.z - dir.z * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                float s = ((a.x - p.x) * e.z - (a.z - p.z) * e.x) / den;
                float u = ((a.x - p.x) * dir.z - (a.z - p.z) * dir.x) / den;
                if (s < 0 || s >= first || u < 0 || u > 1) continue;
                first = s;
                hit = new NavMeshHit { position = a + e * u, normal = inward, distance = dir.magnitude * s };
            }
            if (first < 1f) return true;
            hit = new NavMeshHit { position = targetPosition, distance = dir.magnitude };
            return false;
        }

        /// <summary>
        /// In this stub the status is PathComplete whenever both ends sample onto the mesh, even
        /// where the straight line between them leaves it; Unity searches the mesh and reports
        /// PathPartial when it cannot reach the target.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.ClearCorners();
            if (!SamplePosition(sourcePosition, out var from, OnMeshDistance, areaMask)
                || !SamplePosition(targetPosition, out var to, OnMeshDistance, areaMask))
                return false;
            path.points = new[] { from.position, to.position };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }
}
