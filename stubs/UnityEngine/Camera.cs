// Stand-in for Unity's Camera: draws nothing; converts between world, screen and rays with plain
// pinhole (or orthographic) maths from its transform, field of view and the screen or target size.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public RenderTexture targetTexture { get; set; }
        int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        float aspect => pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public void Render() { }

        // Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
        float HalfHeight => orthographic ? orthographicSize : MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight * (orthographic ? 1 : l.z), hw = hh * aspect;
            return new Vector3((l.x / hw * 0.5f + 0.5f) * pixelWidth, (l.y / hh * 0.5f + 0.5f) * pixelHeight, l.z);
        }

        /// <summary>z of the screen point is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight * (orthographic ? 1 : position.z), hw = hh * aspect;
            var l = new Vector3((position.x / pixelWidth * 2 - 1) * hw, (position.y / pixelHeight * 2 - 1) * hh, position.z);
            return transform.position + transform.rotation * l;
        }

        /// <summary>The ray starts on the near plane; its direction comes from the rotation, so that it stays exact far
        /// from the world origin.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var local = new Vector3((position.x / pixelWidth * 2 - 1) * HalfHeight * aspect, (position.y / pixelHeight * 2 - 1) * HalfHeight, 1);
            return new Ray(origin, orthographic ? transform.forward : transform.rotation * local);
        }

        /// <summary>World to camera space, where the camera looks down -z (OpenGL's convention, as Unity).</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var rot = transform.rotation;
                Vector3 r = rot * Vector3.right, u = rot * Vector3.up, f = rot * Vector3.forward, p = transform.position;
                return new Matrix4x4(new[]
                {
                    r.x, r.y, r.z, -Vector3.Dot(r, p),
                    u.x, u.y, u.z, -Vector3.Dot(u, p),
                    -f.x, -f.y, -f.z, Vector3.Dot(f, p),
                    0, 0, 0, 1,
                });
            }
        }

        /// <summary>OpenGL-style projection to clip space (-w..w on each axis).</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane, fa = farClipPlane, y = 1 / HalfHeight, x = y / aspect;
                return new Matrix4x4(orthographic
                    ? new[] { x, 0, 0, 0, 0, y, 0, 0, 0, 0, -2 / (fa - n), -(fa + n) / (fa - n), 0, 0, 0, 1 }
                    : new[] { x, 0, 0, 0, 0, y, 0, 0, 0, 0, -(fa + n) / (fa - n), -2 * fa * n / (fa - n), 0, 0, -1, 0 });
            }
        }
    }
}
