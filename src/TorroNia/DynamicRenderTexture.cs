/*
 * Owns a temporary RenderTexture for one camera. The RenderTextureTemp getter allocates it on
 * first use at rect.x by rect.y pixels, with fractions truncated, and points cameraMain at it on
 * every access. Dispose detaches the camera and releases the texture, after which the next access
 * allocates it again. Instances subscribe to a shared static event when enabled, and
 * DisposeRenderTexture(name) makes each subscribed instance whose texture has that name release
 * it.
 */
using UnityEngine;

namespace TorroNia
{
    public class DynamicRenderTexture : MonoBehaviour
    {
        public Camera cameraMain;
        public string textureName;
        private RenderTexture renderTexture;
        public RenderTexture RenderTextureTemp
        {
            get
            {
                if (renderTexture == null)
                {
                    renderTexture = RenderTexture.GetTemporary((int)rect.x, (int)rect.y, depth);
                    renderTexture.name = textureName;
                }
                if (cameraMain != null)
                {
                    cameraMain.targetTexture = renderTexture;
                }
                return renderTexture;
            }
        }
        public Vector2 rect;
        public int depth;
        public void Awake()
        {
            // Read only to make the texture and the camera target exist on load.
            var r = RenderTextureTemp;

        }

        //关闭时是否释放纹理
        public bool immediatelyDispose = true;

        private static event System.Action<string> DisposeEvent;
        private void OnEnable()
        {
            DisposeEvent += OnDispose;
        }
        private void OnDisable()
        {
            if (!immediatelyDispose) { return; }
            Dispose();
            DisposeEvent -= OnDispose;
        }
        private void OnDispose(string name)
        {
            if (renderTexture != null && name != renderTexture.name) { return; }
            Dispose();
        }
        public void Dispose()
        {
            if (cameraMain != null)
            {
                cameraMain.targetTexture = null;
            }
            RenderTexture.ReleaseTemporary(renderTexture);
            renderTexture = null;
        }


        public static void DisposeRenderTexture(string name)
        {
            if (DisposeEvent != null)
            {
                DisposeEvent.Invoke(name);
            }
        }
    }
}
