using UnityEngine;

namespace TorroNia
{
    public static class GeometryRandomTool
    {
        /// <summary>
        /// 在圆外取点
        /// </summary>
        /// <param name="radio"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static Vector2 OutSideCircle2D(float radio, Vector2 origin)
        {
            // The point is sampled in a square centered on origin, then pushed along its offset from
            // origin by a random amount between radio minus the distance and radio.
            Vector2 point = origin + new Vector2(Random.Range(-radio, radio), Random.Range(-radio, radio));

            Vector2 offect = point - origin;
            float distance = Vector2.Distance(origin, point);
            point += offect.normalized * Random.Range(radio - distance, radio);
            return point;
        }
        /// <summary>
        /// 三角体中随机一个点
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="point3"></param>
        /// <returns></returns>
        public static Vector3 InTrianglePoint(Vector3 point1, Vector3 point2, Vector3 point3)
        {
            Vector3 point4;
            Vector3 point5;

            // One random vertex-pair layout is chosen, then the result is interpolated between two
            // edge points; the result always lies within the triangle, but not evenly spread.
            int thisRandom = Random.Range(0, 3);

            if (thisRandom == 0)
            {
                point4 = Vector3.Lerp(point1, point2, Random.value);
                point5 = Vector3.Lerp(point2, point3, Random.value);
            }
            else if (thisRandom == 1)
            {
                point4 = Vector3.Lerp(point1, point3, Random.value);
                point5 = Vector3.Lerp(point1, point2, Random.value);
            }
            else
            {
                point4 = Vector3.Lerp(point2, point3, Random.value);
                point5 = Vector3.Lerp(point1, point3, Random.value);
            }
            return Vector3.Lerp(point4, point5, Random.value);
        }
        /// <summary>
        /// 方形两点 随机面
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="point3"></param>
        /// <param name="point4"></param>
        /// <returns></returns>
        public static Vector3 InSquarePoint(Vector3 point1, Vector3 point2, Vector3 point3, Vector3 point4)
        {
            Vector3 point5;
            Vector3 point6;

            // Assumes the points are given in perimeter order; opposite edges are picked at random
            // and the result is interpolated between them.
            if (Random.Range(0, 2) == 0)
            {
                point5 = Vector3.Lerp(point1, point2, Random.value);
                point6 = Vector3.Lerp(point3, point4, Random.value);
            }
            else
            {
                point5 = Vector3.Lerp(point1, point4, Random.value);
                point6 = Vector3.Lerp(point2, point3, Random.value);
            }
            return Vector3.Lerp(point5, point6, Random.value);
        }


        /// <summary>
        /// 在一个锥形区域随机指向一方向
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="radius"></param>
        ///  <param name="trans"></param>
        public static Quaternion RandomConeDir(Vector3 start, Vector3 end, float radius, Transform trans)
        {
            float pointsDistance = Vector3.Distance(end, start);
            // The half-angle in degrees of a cone with this radius at this distance; Asin returns
            // NaN when radius exceeds the distance.
            float arc = Mathf.Asin(radius / pointsDistance) / Mathf.PI * 180;

            // Each axis of the transform is scaled into Euler angles, so the random spread is a
            // rough cone around the transform's rotation.
            Quaternion rotX = Quaternion.Euler(trans.right * Random.Range(-arc, arc));
            Quaternion rotY = Quaternion.Euler(trans.up * Random.Range(-arc, arc));
            Quaternion rotZ = Quaternion.Euler(trans.forward * Random.Range(-arc, arc));

            return trans.rotation * (rotX * rotY * rotZ);
        }
    }
}
