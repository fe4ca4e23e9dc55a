using UnityEngine;
using UnityEngine.AI;

namespace TorroNia
{
    /// <summary>
    /// 导航生成工具
    /// </summary>
    public class NavTool
    {
        /// <summary>
        /// 获取一个随地生成地点
        /// </summary>
        /// <returns></returns>
        public static Vector3 GetRandomLocation()
        {
            NavMeshTriangulation navMeshData = NavMesh.CalculateTriangulation();
            // Picks a random triangle, every one of them alike; a mesh with no triangle throws.
            int t = UnityEngine.Random.Range(0, navMeshData.indices.Length / 3) * 3;
            // Lerping twice gives a point inside the triangle, though the spread is not uniform
            // over its area.
            Vector3 point = Vector3.Lerp(
            navMeshData.vertices[navMeshData.indices[t]],
            navMeshData.vertices[navMeshData.indices[t + 1]],
            UnityEngine.Random.value);
            point = Vector3.Lerp(
            point,
            navMeshData.vertices[navMeshData.indices[t + 2]],
            UnityEngine.Random.value);
            return point;
        }
    }
}
