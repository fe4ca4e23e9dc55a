/*
 * Holds a shared System.Random and a camera-shake coroutine, plus profiling hooks whose calls
 * exist only in builds defining PL_Debug or UNITY_EDITOR.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace TorroNia
{
    public class UnityTool
    {
        public static System.Random mRandom = new System.Random();

        private static bool mCancelShake;

        //shakeTime:震动的总时间，默认值0.3秒
        //shakeStrength:震动幅度，默认是0.1
        //rate：震动频率默认值是 8
        public static IEnumerator ShakeCamera(Transform transform, float shakeStrength = 0.1f, float rate = 8f, float shakeTime = 0.3f)
        {
            var t = 0f;
            var speed = 1f / shakeTime;
            Vector3 orgPosition = transform.localPosition;
            // t runs from 0 to 1 over shakeTime; the offset circles at rate radians per unit of t,
            // with a radius shrinking linearly from shakeStrength to 0.
            while (t < 1f)
            {
                if (mCancelShake)
                {
                    break;
                }
                t += Time.deltaTime * speed;
                transform.localPosition = orgPosition + new Vector3(Mathf.Sin(rate * t), Mathf.Cos(rate * t), 0f) * Mathf.Lerp(shakeStrength, 0f, t);
                yield return null;
            }
            // On finish or cancel, the shared flag is cleared and the starting local position is
            // restored.
            mCancelShake = false;
            transform.localPosition = orgPosition;
        }

        [Conditional("PL_Debug")]
        [Conditional("UNITY_EDITOR")]
        public static void BeginSample(string s)
        {
        }

        [Conditional("PL_Debug")]
        [Conditional("UNITY_EDITOR")]
        public static void EndSample()
        {
        }
    }

}
