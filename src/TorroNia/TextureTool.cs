/*
 * Copies any Texture into a readable RGBA32 Texture2D by blitting it to a temporary render texture
 * and reading the pixels back on the CPU.
 */
using UnityEngine;

namespace TorroNia
{
    public class TextureTool
    {
        public static Texture2D TextureToTexture2D(Texture texture)
        {
            Texture2D texture2d = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
            // ReadPixels reads the active render texture, so the previous one is saved here and
            // restored afterwards.
            RenderTexture currentRT = RenderTexture.active;
            RenderTexture renderTexture = RenderTexture.GetTemporary(texture.width, texture.height, 32);
            Graphics.Blit(texture, renderTexture);
            RenderTexture.active = renderTexture;
            texture2d.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            texture2d.Apply();
            RenderTexture.active = currentRT;
            RenderTexture.ReleaseTemporary(renderTexture);
            return texture2d;
        }
    }
}
