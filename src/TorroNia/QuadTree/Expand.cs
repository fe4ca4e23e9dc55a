/*
 * Tests whether an axis-aligned box may be visible to a camera. CheckBoundIsInCamera projects the
 * box's eight corners into clip space with a cached projection-times-view matrix and asks Check
 * for each corner's six outside-plane bits. It ANDs these together and reports the box hidden only
 * when every corner lies outside one same plane. The matrices are shared static state captured on
 * the first call.
 */
using UnityEngine;

namespace TorroNia.QuadTree {
    /// <summary>
    /// 一些扩展
    /// </summary>
    public static class Expand {
        /// <summary>
        /// Set once the matrices are captured; while it stays true, later calls reuse them even for
        /// a different camera, so clear it to recapture.
        /// </summary>
        public static bool isTestM4x4;
        public static Matrix4x4 project4x4;
        public static Matrix4x4 worldM4x4;
        public static Matrix4x4 worldAndPro;
        /// <summary>
        /// 绑定盒是否在摄像机中
        /// </summary>
        /// <param name="bound">绑定盒</param>
        /// <param name="camera">摄像机</param>
        /// <param name="viewRatio">视野比例</param>
        /// <returns></returns>
        public static bool CheckBoundIsInCamera(Bounds bound, Camera camera, float viewRatio = 1) {
            Vector4 test = Vector4.one;
            // Starts with all six bits Check can set; each corner's AND clears the planes that
            // corner is inside.
            int nums = 0x3f;
            if (!isTestM4x4) {
                project4x4 = camera.projectionMatrix;
                worldM4x4 = camera.worldToCameraMatrix;
                worldAndPro = camera.projectionMatrix * camera.worldToCameraMatrix;
                isTestM4x4 = true;
            }
            var centerv3 = bound.center;
            var extents = bound.extents;
            for (int i = -1; i <= 1; i += 2) {
                for (int j = -1; j <= 1; j += 2) {
                    for (int k = -1; k <= 1; k += 2) {
                        test.x = centerv3.x + i * extents.x;
                        test.y = centerv3.y + j * extents.y;
                        test.z = centerv3.z + k * extents.z;
                        var clip = worldAndPro * test;
                        // viewRatio scales x, y and z but not w: with ratio 2, a corner at x =
                        // 0.6w becomes 1.2w and is flagged outside, so ratios above 1 shrink the
                        // accepted region.
                        nums &= Check(new Vector4(clip.x * viewRatio, clip.y * viewRatio, clip.z * viewRatio, clip.w));
                    }
                }
            }
            if (nums != 0)
                return false;
            return true;
        }
        /// <summary>
        /// 计算左右下上前后的裁剪标记
        /// </summary>
        /// <param name="projectionPos">世界换算到摄像机下的点</param>
        /// <returns></returns>
        public static int Check(Vector4 projectionPos) {
            int flag = 0;
            if (projectionPos.x < -projectionPos.w) {
                flag |= 1 << 0;
            }
            if (projectionPos.x > projectionPos.w) {
                flag |= 1 << 1;
            }
            if (projectionPos.y < -projectionPos.w) {
                flag |= 1 << 2;
            }
            if (projectionPos.y > projectionPos.w) {
                flag |= 1 << 3;
            }
            if (projectionPos.z < -projectionPos.w) {
                flag |= 1 << 4;
            }
            if (projectionPos.z > projectionPos.w) {
                flag |= 1 << 5;
            }
            return flag;
        }
    }
}
