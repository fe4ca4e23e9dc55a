/*
 * Shows the render texture of the DynamicRenderTexture on the same object in a RawImage. Reading
 * RenderTextureTemp creates the texture if needed and points its camera at it.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TorroNia
{
    /// <summary>
    /// 动态创建3D模型的时候 3D模型放在这个节点下面
    /// </summary>
    public class UGUIRtt : MonoBehaviour
    {
        public RawImage project;
        public DynamicRenderTexture drt;
        public Transform setPos;

        public void Awake()
        {
            drt = GetComponent<DynamicRenderTexture>();
            if (project != null)
            {
                project.texture = drt.RenderTextureTemp;
            }
        }
        public void SetImage(RawImage image)
        {
            image.texture = drt.RenderTextureTemp;
            project = image;
        }

    }
}
