/*
 * Captures screen or camera pixels into Texture2D objects, downloads images into textures, and
 * resizes textures with bilinear sampling. The capture and download methods are coroutines: they
 * only run when passed to StartCoroutine. They hand their texture to the callback instead of
 * returning it, and they skip that call when the callback is null. CaptureScreen and
 * CaptureScreenSave wait for the end of the frame before reading the screen, while
 * CaptureScreenByCamera renders the camera on demand and reads the pixels at once. The two resize
 * methods blend four source pixels in the same way and differ only in how they choose the output
 * size and the source step.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace TorroNia
{
    public class CaptureScreenTool
    {
        public static IEnumerator CaptureScreen(Rect rect, Action<Texture2D> callback)
        {
            // The texture is sized from rect and uses RGB24, so the capture has no alpha channel.
            var screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            // ReadPixels reads from the active render target, and waiting for the end of the frame
            // lets all drawing finish, so the capture is a complete frame.
            yield return new WaitForEndOfFrame();
            // Copies the screen region given by rect into the texture, starting at the texture's
            // (0, 0).
            screenShot.ReadPixels(rect, 0, 0);
            // Apply uploads the CPU-side pixels, so the texture shows the capture when it is
            // drawn.
            screenShot.Apply();

            if (callback != null)
            {
                Debug.Log("----> CaptureScreen callback ");
                callback(screenShot);
            }
        }
        
               
        public static IEnumerator CaptureScreenByCamera(Camera camera, Action<Texture2D> callback)
        {
            
            // The whole screen area serves as both the render texture size and the region read
            // back.
            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		    RenderTexture render = new RenderTexture((int)rect.width, (int)rect.height, 0);
            // Pointing the camera at the render texture and calling Render draws one frame into it
            // immediately, outside the normal render loop.
            camera.targetTexture = render;
            camera.Render();
            // Making the render texture active makes the following ReadPixels read from it instead
            // of from the screen.
            RenderTexture.active = render;
		    Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.Apply();
            camera.targetTexture = null;
            RenderTexture.active = null; //记得把Camera.main.targetTexture = null; RenderTexture.active = null;否则一直是一个画面，而且游戏画面会变暗
            // The render texture is only needed for the read-back, so it is destroyed once its
            // pixels are in screenShot.
            UnityEngine.Object.Destroy(render);

            // The capture is already complete here; this wait only delays the callback to the end
            // of the frame.
            yield return new WaitForEndOfFrame();

            if (callback != null)
            {
                Debug.Log("----> CaptureScreen callback ");
                callback(screenShot);
            }
        }

        public static IEnumerator CaptureScreenSave(Rect rect, Action<Texture2D> callback)
        {
            var screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            yield return new WaitForEndOfFrame();
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.Apply();

            
            // The PNG is encoded from the captured texture, but the callback still receives the
            // texture, not the file path.
            byte[] bytes = screenShot.EncodeToPNG();


            string filename = string.Empty;
            // The file name is fixed, so each capture overwrites the previous ScreenShot.png in
            // the persistent data folder.
            filename = Application.persistentDataPath + "/ScreenShot.png";
            File.WriteAllBytes(filename, bytes);

            bool bHave = false;
            // WaitUntil checks File.Exists once per frame and resumes only when it is true, so the
            // callback runs after the file is visible on disk.
            yield return new WaitUntil(() =>
            {
                bHave = File.Exists(filename);
                return bHave;
            }
            );

            if (!bHave)
            {
                Debug.Log("----> 截屏出错！");
                yield break;
            }

            if (callback != null)
            {
                Debug.Log("----> GetCapture callback ");
                callback(screenShot);
            }
        }


        public static IEnumerator GetDownLoadImage(Rect rect, string url, Action<Texture2D> callback)
        {
            // Sends a GET request for url and waits for it to finish.
            UnityWebRequest www = UnityWebRequest.Get(url);
            yield return www.SendWebRequest();

            // If the request reports an error, nothing further happens and the callback is not
            // invoked.
            if (www.isDone && www.error == null)
            {
                // 80 by 80 is only a starting size, because LoadImage resizes the texture to the
                // dimensions of the decoded image.
                var texture = new Texture2D(80, 80);
                texture.LoadImage(www.downloadHandler.data);
                
                if (callback != null)
                {
                   // The callback runs at the end of the frame in which the download completed.
                   yield return new WaitForEndOfFrame();
                    Debug.Log("---> texture.width " + texture.width + " texture.height " + texture.height + " url " + url);
                    callback(texture);
                }
            }
        }


        /// <summary>
        /// Scales both dimensions by scaleFactor and rounds the new size up: a 4 by 4 texture with
        /// factor 2 gives 8 by 8, and 10 by 10 with factor 0.25 gives 3 by 3. GetPixel needs the
        /// source to be CPU-readable, and the new texture uses the default constructor format, so
        /// alpha is kept.
        /// </summary>
        public static Texture2D ScaleTextureBilinear(Texture2D originalTexture, float scaleFactor)
        {
            var newTexture = new Texture2D(
                    Mathf.CeilToInt(originalTexture.width * scaleFactor),
                    Mathf.CeilToInt(originalTexture.height * scaleFactor)
                );

            // scale maps a destination pixel index back to a source coordinate; with factor 2 it
            // is 0.5, so destination pixel 3 samples source position 1.5.
            float scale = 1.0f / scaleFactor;

            // maxX and maxY clamp sample indices to the last column and row, so samples past the
            // source edge repeat the border pixel.
            int maxX = originalTexture.width - 1;
            int maxY = originalTexture.height - 1;

            for (int j = 0; j < newTexture.height; j++)
            {
                for (int i = 0; i < newTexture.width; i++)
                {
                    float u2 = (float)i * scale;
                    float v2 = (float)j * scale;
                    // Worked case for a 4-wide source at factor 2: i = 3 gives u2 = 1.5, x1 = 1,
                    // x2 = 2 and du = 0.5, an even blend. i = 7 gives u2 = 3.5 and x1 = x2 = 3, so
                    // both horizontal samples are the edge pixel.
                    int x1 = Mathf.Min(maxX, Mathf.FloorToInt(u2));
                    int y1 = Mathf.Min(maxY, Mathf.FloorToInt(v2));
                    int x2 = Mathf.Min(maxX, x1 + 1);
                    int y2 = Mathf.Min(maxY, y1 + 1);

                    // Because i stays below width times factor, u2 stays below the source width,
                    // so du and dv always fall in [0, 1).
                    float du = u2 - x1;
                    float dv = v2 - y1;
                    // The four weights are the bilinear areas and add up to 1, so each channel is
                    // a weighted average of the four neighbours; Clamp01 keeps each channel
                    // between 0 and 1.
                    float w1 = (1 - du) * (1 - dv);
                    float w2 = du * (1 - dv);
                    float w3 = (1 - du) * dv;
                    float w4 = du * dv;

                    Color c1 = originalTexture.GetPixel(x1, y1);
                    Color c2 = originalTexture.GetPixel(x2, y1);
                    Color c3 = originalTexture.GetPixel(x1, y2);
                    Color c4 = originalTexture.GetPixel(x2, y2);

                    Color color = new Color(
                            // Red
                            Mathf.Clamp01(c1.r * w1 + c2.r * w2 + c3.r * w3 + c4.r * w4),
                            // Green
                            Mathf.Clamp01(c1.g * w1 + c2.g * w2 + c3.g * w3 + c4.g * w4),
                            // Blue
                            Mathf.Clamp01(c1.b * w1 + c2.b * w2 + c3.b * w3 + c4.b * w4),
                            // Alpha
                            Mathf.Clamp01(c1.a * w1 + c2.a * w2 + c3.a * w3 + c4.a * w4)
                        );
                    newTexture.SetPixel(i, j, color);
                }
            }

            // Apply uploads all the SetPixel writes in one step, so the returned texture shows the
            // scaled pixels.
            newTexture.Apply();

            return newTexture;
        }

        /// <summary>
        /// Resizes to an explicit size, rounding fractional sizes up, with separate horizontal and
        /// vertical steps. Shrinking 100 by 50 to (50, 50) gives scaleX = 2 and scaleY = 1, so the
        /// width is halved while rows map one to one.
        /// </summary>
        public static Texture2D SizeTextureBilinear(Texture2D originalTexture, Vector2 size)
        {
            var newTexture = new Texture2D(
                    Mathf.CeilToInt(size.x),
                    Mathf.CeilToInt(size.y)
                );

            // The step here is source size divided by requested size, so the two axes can scale by
            // different amounts; the edge clamping and four-pixel weighting below match
            // ScaleTextureBilinear.
            float scaleX = (float)originalTexture.width / size.x;
            float scaleY = (float)originalTexture.height / size.y;

            int maxX = originalTexture.width - 1;
            int maxY = originalTexture.height - 1;

            for (int j = 0; j < newTexture.height; j++)
            {
                for (int i = 0; i < newTexture.width; i++)
                {
                    float u2 = (float)i * scaleX;
                    float v2 = (float)j * scaleY;
                    int x1 = Mathf.Min(maxX, Mathf.FloorToInt(u2));
                    int y1 = Mathf.Min(maxY, Mathf.FloorToInt(v2));
                    int x2 = Mathf.Min(maxX, x1 + 1);
                    int y2 = Mathf.Min(maxY, y1 + 1);

                    float du = u2 - x1;
                    float dv = v2 - y1;
                    float w1 = (1 - du) * (1 - dv);
                    float w2 = du * (1 - dv);
                    float w3 = (1 - du) * dv;
                    float w4 = du * dv;

                    Color c1 = originalTexture.GetPixel(x1, y1);
                    Color c2 = originalTexture.GetPixel(x2, y1);
                    Color c3 = originalTexture.GetPixel(x1, y2);
                    Color c4 = originalTexture.GetPixel(x2, y2);

                    Color color = new Color(
                            // Red
                            Mathf.Clamp01(c1.r * w1 + c2.r * w2 + c3.r * w3 + c4.r * w4),
                            // Green
                            Mathf.Clamp01(c1.g * w1 + c2.g * w2 + c3.g * w3 + c4.g * w4),
                            // Blue
                            Mathf.Clamp01(c1.b * w1 + c2.b * w2 + c3.b * w3 + c4.b * w4),
                            // Alpha
                            Mathf.Clamp01(c1.a * w1 + c2.a * w2 + c3.a * w3 + c4.a * w4)
                        );
                    newTexture.SetPixel(i, j, color);
                }
            }

            // Apply uploads the written pixels before the texture is returned.
            newTexture.Apply();

            return newTexture;
        }
    }
}
