/*
 * Helpers for Unity physics and mesh work. They stop colliders within one hierarchy from hitting
 * each other, prepare a ragdoll, cast several rays until one hits, and move a mesh's geometry onto
 * its transform's pivot. They also build evenly spaced offset arrays and run point-in-capsule and
 * highest-vertex checks. The methods share no state.
 */
using UnityEngine;

namespace Plugins.TorroNia
{
    public class PhysicsTool
    {
        /// <summary>
        /// Every ordered pair is passed, so each unordered pair is ignored twice: 4 colliders give
        /// 12 calls. Colliders on inactive children are included.
        /// </summary>
        public static void IgnoreChildCollider(GameObject go)
        {
            Collider[] cols = go.GetComponentsInChildren<Collider>(true);
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = 0; j < cols.Length; j++)
                {
                    if (i != j)
                    {
                        Physics.IgnoreCollision(cols[i], cols[j]);
                    }
                }
            }
        }

        /// <summary>
        /// 角色会和自己身体碰撞，忽略是最好的
        /// </summary>
        public static void IgnoreChildCollider(GameObject go, Collider col)
        {
            // col is paired with each collider found except itself, so col may also sit outside
            // this hierarchy.
            Collider[] cols = go.GetComponentsInChildren<Collider>(true);
            for (int j = 0; j < cols.Length; j++)
            {
                if (col != cols[j])
                {
                    Physics.IgnoreCollision(cols[j], col);
                }
            }
        }
        
        /// <summary>
        /// Same pairing as the 3D version, applied to 2D colliders and including inactive children.
        /// </summary>
        public static void IgnoreChildCollider2D(GameObject go)
        {
            Collider2D[] cols = go.GetComponentsInChildren<Collider2D>(true);
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = 0; j < cols.Length; j++)
                {
                    if (i != j)
                    {
                        Physics2D.IgnoreCollision(cols[i], cols[j]);
                    }
                }
            }
        }
        
        /// <summary>
        /// Only linear velocity is cleared and colliders enabled; isKinematic and angular velocity
        /// are left unchanged. Without the true flag, inactive children are skipped.
        /// </summary>
        public static void OpenRagDoll(Transform tran)
        {
            var rigidbodyAry = tran.GetComponentsInChildren<Rigidbody>(); 
            foreach (var item in rigidbodyAry)
            { 
                item.velocity = Vector3.zero;
            } 
            var colAry = tran.GetComponentsInChildren<Collider>(); 
            foreach (var item in colAry) 
            {
                item.enabled = true; 
            }
        }

        /// <summary>
        /// Wraps the single ray in an array so that both overloads share one loop.
        /// </summary>
        public static bool RayGroup(Ray ray,out RaycastHit hit, float distance,int layerMask,bool debug=false)
        {
            return RayGroup(new[] {ray}, out hit, distance, layerMask,debug);
        }
        
        /// <summary>
        /// Rays are tried in order and the first hit wins, leaving hit with that ray's result. With
        /// no hit, hit holds whatever the last Raycast wrote; with an empty array it stays default.
        /// </summary>
        public static bool RayGroup(Ray[] rayAry,out RaycastHit hit, float distance,int layerMask,bool debug=false)
        {
            hit = default;
            for (int i = 0; i < rayAry.Length; i++)
            {
                var isHit =Physics.Raycast(rayAry[i],out hit,distance,layerMask);
                if (debug)
                {
                    // Drawn for every ray tested up to the hit, at full length whether or not it
                    // hit, and kept for one second.
                    Debug.DrawLine(rayAry[i].origin,rayAry[i].origin+rayAry[i].direction*distance,Color.red,1);    
                }
                if (isHit)
                {
                    
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 移动一个mesh到中心位置，顶点会从原始位置偏移
        /// </summary>
        public static void PivotCenter(MeshFilter meshFilter, Transform target)
        {
            // Each vertex moves by the world offset from the bounds centre to the pivot, and the
            // transform then moves to the old centre, so the mesh stays where it was in the world.
            // E.g. a pivot at (0,0,0) and a centre at (2,0,0) give an offset of (-2,0,0). The
            // vertices shift by -2 in x and the object moves to x = 2.
            Mesh mesh = meshFilter.mesh;
            Vector3[] verticles = mesh.vertices;

            Vector3 centerPoint = target.TransformPoint(mesh.bounds.center);
            Vector3 offset = target.position - centerPoint;
            
            Vector3 worldPoint = Vector3.zero;
            for (int i = 0; i < verticles.Length; i++)
            {
                worldPoint = target.TransformPoint(verticles[i]);

                worldPoint =worldPoint+offset;
                verticles[i] = target.InverseTransformPoint(worldPoint);

            }

            mesh.SetVertices(verticles);
            meshFilter.mesh = mesh;
            target.position = centerPoint;
            // sharedMesh is cleared and then set again, so the collider is given the edited mesh
            // anew.
            var meshCollider = target.GetComponent<MeshCollider>();
            if (meshCollider != null)
            {
                meshCollider.sharedMesh = null;
                meshCollider.sharedMesh = meshFilter.mesh;
            }
        }
        
        /// <summary>
        /// Returns rayCount offsets starting at -distance/2 in steps of distance/rayCount, so the
        /// last one is distance/2 minus one step. E.g. distance 4 and 4 rays give -2, -1, 0, 1; a
        /// count of 0 gives an empty array.
        /// </summary>
        public static float[] OffsetAry(float distance, int rayCount)
        {
            float offsetDis = distance / rayCount;
            float[] cenAry = new float[rayCount];
            for (int i = 0; i < cenAry.Length; i++)
            {
                cenAry[i] = i*offsetDis-distance/2f;
            }

            return cenAry;
        }

        /// <summary>
        /// Returns rayCount + 1 offsets from 0 to distance inclusive, e.g. 4 and 4 give 0, 1, 2, 3,
        /// 4; index 0 keeps its default of 0.
        /// </summary>
        public static float[] OffsetZeroAry(float distance, int rayCount)
        {
            float offsetDis = distance / rayCount;
            float[] cenAry = new float[rayCount + 1];
            for (int i = 1; i < cenAry.Length; i++)
            {
                cenAry[i] = i*offsetDis;
            }

            return cenAry;
        }
        
        
        /// <summary>
        /// 用角色中心位置和胶囊体的轴线做判断，确定角色是否处于胶囊体内
        /// </summary>
        public static bool CheckInCapsule(Vector3 worldPoint,Vector3 center, Vector3 point1, Vector3 point2,float radius)
        {
            // The capsule axis is taken to run along z. A point is inside when its x-y distance to
            // center is within radius and its z lies strictly between p2.z and p1.z, which needs
            // p1.z > p2.z. It is also inside when it is closer than radius to either end point.
            // With radius 1, center at the origin and ends at z 2 and -2, (0.5,0,1) is inside,
            // (0.5,0,2.5) is inside by its 0.71 distance to p1, and (1.5,0,0) is outside.
            var p1 = point1;
            var p2 = point2;

            var c = center;
            c.z = 0;
            var w = worldPoint;
            w.z = 0;
            if (Vector2.Distance(w, c) > radius)
            {
                return false;
            }

            if (worldPoint.z > p2.z && worldPoint.z < p1.z)
            {
                return true;
            }

            if (Vector3.Distance(p1, worldPoint) < radius)
            {
                return true;
            }

            if (Vector3.Distance(p2, worldPoint) < radius)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Instance method, unlike the others. Returns the world-space vertex with the greatest y;
        /// ties keep the earlier vertex, and an empty mesh returns Vector3.zero.
        /// </summary>
        public Vector3 FindMaxY(Transform center, Mesh mesh)

        {

            Vector3 returnPos = Vector3.zero;

            Vector3[] pointAry = mesh.vertices;

            for (int i = 0; i < pointAry.Length; i++)
            {

                Vector3 nowPoint = center.TransformPoint(pointAry[i]);

                if (i == 0)

                {

                    returnPos = nowPoint;

                }

                else 
                    if (returnPos.y < nowPoint.y)

                {

                    returnPos = nowPoint;

                }

            }

            return returnPos;

        }
        
    }
}
