/*
 * Static vector helpers: Rect and vector conversions, per-component arithmetic with a scalar,
 * distances that ignore one axis, polyline length, the angle between directions projected on a
 * plane, and a random direction within a cone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public class VectorTool
    {
        /// <summary>
        /// Returns the rect's center with z 0, e.g. x 10 and width 20 give 20.
        /// </summary>
        public static Vector3 ToV3(Rect r)
        {
            return new Vector3(r.x + r.width / 2, r.y + r.height / 2);
        }

        public static Vector3 ToV3(Vector2 r)
        {
            return new Vector3(r.x, r.y);
        }

        /// <summary>
        /// Also the center; the Vector3 is converted to Vector2, dropping z.
        /// </summary>
        public static Vector2 ToV2(Rect r)
        {
            return new Vector3(r.x + r.width / 2, r.y + r.height / 2);
        }

        public static Vector2 ToV2(Vector3 r)
        {
            return new Vector3(r.x, r.y);
        }

        /// <summary>
        /// 构造v3 - float
        /// </summary>
        public static Vector3 Sub(Vector3 v3, float val)
        {
            // v3 is a struct copy, so the caller's vector is unchanged; e.g. (1, 2, 3) minus 1
            // returns (0, 1, 2).
            v3.x -= val;
            v3.y -= val;
            v3.z -= val;
            return v3;
        }

        /// <summary>
        /// 构造v2 - float
        /// </summary>
        public static Vector2 Sub(Vector2 v2, float val)
        {
            v2.x -= val;
            v2.y -= val;
            return v2;
        }

        /// <summary>
        /// 构造v3 + float
        /// </summary>
        public static Vector3 Add(Vector3 v3, float val)
        {
            v3.x += val;
            v3.y += val;
            v3.z += val;
            return v3;
        }

        /// <summary>
        /// 构造v2 + float
        /// </summary>
        public static Vector2 Add(Vector2 v2, float val)
        {
            v2.x += val;
            v2.y += val;
            return v2;
        }

        /// <summary>
        /// Component-wise product, e.g. (1, 2, 3) and (2, 0, 4) give (2, 0, 12).
        /// </summary>
        public static Vector3 Multiply(Vector3 a, Vector3 b)
        {
            a.x = a.x * b.x;
            a.y = a.y * b.y;
            a.z = a.z * b.z;
            return a;
        }

        /// <summary>
        /// Transform的 Pos转换成 Vector3 数组
        /// </summary>
        public static Vector3[] GetVector3Ary(Transform[] tf, Space space = Space.Self)
        {
            var v3 = new Vector3[tf.Length];
            for (int i = 0; i < tf.Length; i++)
            {
                // Any space other than World reads localPosition.
                if (space == Space.World)
                {
                    v3[i] = tf[i].position;
                }
                else
                {
                    v3[i] = tf[i].localPosition;
                }
            }
            return v3;
        }

        /// <summary>
        /// 忽略y轴高度,计算距离
        /// </summary>
        public static float IgnoreYDistance(Vector3 a, Vector3 b)
        {
            // Flattening both points onto y 0 gives the horizontal distance, e.g. (0, 5, 0) to (3,
            // 0, 4) is 5.
            a.y = 0;
            b.y = 0;
            return Vector3.Distance(a, b);
        }

        /// <summary>
        /// 忽略z轴高度,计算距离
        /// </summary>
        public static float IgnoreZDistance(Vector3 a, Vector3 b)
        {
            a.z = 0;
            b.z = 0;
            return Vector3.Distance(a, b);
        }

        /// <summary>
        /// 计算贝塞尔曲线总长度
        /// </summary>
        public static float CalVectorLen(List<Vector3> points)
        {
            float length = 0.0f;
            // Sums the straight segment lengths between consecutive points; fewer than two points
            // give 0.
            for (int num = 0; num < points.Count - 1; num++)
            {
                length += Vector3.Distance(points[num], points[num + 1]);
            }
            return length;
        }


        /// <summary>
        /// 获取两个向量Normal平面夹角 0 ~ 180
        /// </summary>
        public static float ProjectPlaneAngle(Vector3 dirA, Vector3 dirB, Vector3 normal)
        {
            dirA = Vector3.ProjectOnPlane(dirA, normal);
            dirB = Vector3.ProjectOnPlane(dirB, normal);
            // Vector3.Angle is unsigned, so the result is 0 to 180 with no turning direction.
            return Vector3.Angle(dirB, dirA);
        }

        /// <summary>
        /// 获取一个方向范围内的随机点(扇形)
        /// </summary>
        public static Vector3 SpotVectorRandom(Vector3 origin, Vector3 forward, float distance, float radius)
        {
            // dir reduces to forward times distance.
            var dir = origin + forward * distance - origin;

            float 斜边 = Vector3.Distance(new Vector3(0, radius, distance), Vector3.zero);

            // Half-angle of the cone whose base has the given radius at the given distance, e.g.
            // distance 4 and radius 3 give a hypotenuse of 5 and asin(0.6), about 36.9 degrees.
            float 角度 = Mathf.Asin(radius / 斜边) * Mathf.Rad2Deg;

            // Each Euler axis gets an independent random angle within plus or minus that
            // half-angle, and the rotated dir is added back to origin.
            Quaternion 随机角度 = Quaternion.Euler(UnityEngine.Random.Range(-角度, 角度),

                                              UnityEngine.Random.Range(-角度, 角度),

                                              UnityEngine.Random.Range(-角度, 角度));

            return origin + 随机角度 * dir;
        }
    }
}
