// Stand-in for Unity's textures: pixels are kept in memory (row 0 is the bottom row, as in Unity) and
// PNG/JPG are decoded and encoded for real through SkiaSharp; render textures and Graphics.Blit copy
// pixels, cameras draw nothing into them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal Color32[] pixels = new Color32[0];
        int w, h;

        public virtual int width => w;
        public virtual int height => h;

        internal void Allocate(int width, int height)
        {
            w = Math.Max(width, 0);
            h = Math.Max(height, 0);
            pixels = new Color32[w * h];
        }

        internal Color32 Pixel(int x, int y) => pixels[Wrap(y, h) * w + Wrap(x, w)];

        static int Wrap(int i, int n) => (i % n + n) % n;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored and only level 0 is kept, unlike Unity, which allocates
        /// mip levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }

        /// <summary>Decodes a PNG or JPG; the texture takes the image's size (PNG gives ARGB32, JPG RGB24).</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            using var codec = SKCodec.Create(new SKMemoryStream(data));
            if (codec == null) return false;
            var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
            using var bmp = SKBitmap.Decode(codec, info);
            if (bmp == null) return false;
            format = codec.EncodedFormat == SKEncodedImageFormat.Jpeg ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            Allocate(bmp.Width, bmp.Height);
            var bytes = bmp.Bytes;
            for (int y = 0; y < height; y++)
            {
                int src = (height - 1 - y) * bmp.RowBytes;
                for (int x = 0; x < width; x++, src += 4)
                    pixels[y * width + x] = new Color32(bytes[src], bytes[src + 1], bytes[src + 2], bytes[src + 3]);
            }
            return true;
        }

        public byte[] EncodeToPNG() => Encode(SKEncodedImageFormat.Png, 100);

        public byte[] EncodeToJPG(int quality) => Encode(SKEncodedImageFormat.Jpeg, Mathf.Clamp(quality, 1, 100));

        byte[] Encode(SKEncodedImageFormat fmt, int quality)
        {
            if (width == 0 || height == 0) return new byte[0];
            var alpha = fmt == SKEncodedImageFormat.Jpeg ? SKAlphaType.Opaque : SKAlphaType.Unpremul;
            using var bmp = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, alpha));
            var bytes = new byte[bmp.RowBytes * height];
            for (int y = 0; y < height; y++)
            {
                int dst = (height - 1 - y) * bmp.RowBytes;
                for (int x = 0; x < width; x++, dst += 4)
                {
                    var c = pixels[y * width + x];
                    bytes[dst] = c.r; bytes[dst + 1] = c.g; bytes[dst + 2] = c.b; bytes[dst + 3] = c.a;
                }
            }
            Marshal.Copy(bytes, 0, bmp.GetPixels(), bytes.Length);
            using var encoded = bmp.Encode(fmt, quality);
            return encoded.ToArray();
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        /// <summary>
        /// The miplevel argument is ignored here; with no mip levels stored, every call reads the
        /// full-size pixels.
        /// </summary>
        public Color[] GetPixels(int miplevel) => Array.ConvertAll(pixels, c => (Color)c);

        /// <summary>
        /// The miplevel argument is ignored here, and only as many pixels as both arrays hold are
        /// copied.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel)
        {
            for (int i = 0; i < pixels.Length && i < colors.Length; i++) pixels[i] = colors[i];
        }

        /// <summary>Coordinates outside the texture repeat, as with Unity's default wrap mode.</summary>
        public Color GetPixel(int x, int y) => width == 0 || height == 0 ? Color.clear : (Color)Pixel(x, y);

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// <summary>Samples at normalized coordinates between the four nearest pixel centres.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (width == 0 || height == 0) return Color.clear;
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = (int)MathF.Floor(fx), y0 = (int)MathF.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            var bottom = Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), tx);
            var top = Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        /// <summary>
        /// Empty because pixels live only in memory here; in Unity this uploads the changed pixels
        /// to the GPU, and until then rendering does not see them.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies pixels from RenderTexture.active (the screen, which is blank, when none is active).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    var c = src != null && sx < src.width && sy < src.height && sx >= 0 && sy >= 0 ? src.pixels[sy * src.width + sx] : new Color32(0, 0, 0, 255);
                    SetPixel(destX + x, destY + y, c);
                }
        }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public enum RenderTextureReadWrite { Default = 0, Linear = 1 }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
            this.depth = depth;
        }

        public int depth { get; set; }

        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default, RenderTextureReadWrite.Default);

        /// <summary>
        /// The format and readWrite arguments are ignored here, and pooled textures are matched on
        /// size and depth alone; Unity also takes the format into account.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            var rt = pool.Find(r => r.width == width && r.height == height && r.depth == depthBuffer);
            if (rt == null) return new RenderTexture(width, height, depthBuffer);
            pool.Remove(rt);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !pool.Contains(temp)) pool.Add(temp);
        }
    }

    public static class Graphics
    {
        /// <summary>Copies the source's pixels into the destination, scaled to its size; the material is not applied.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            // RenderTexture.active is left unchanged here, unlike Unity, where dest becomes the
            // active render target after a blit.
            if (source == null || dest == null || source.width == 0 || source.height == 0) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = source.Pixel(x * source.width / dest.width, y * source.height / dest.height);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest);
    }

    public sealed class Sprite : Object { }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>The phone's camera; what it sees is the picture in <see cref="frame"/>, handed in by the person (console `camera <file>`) or a test.</summary>
    public sealed class WebCamTexture : Texture
    {
        /// <summary>The picture in front of the camera (a stand-in setting); null shows a black picture.</summary>
        public static Texture2D frame;

        /// <summary>
        /// The device name and requested size are ignored here; the texture is always 16 by 16
        /// until it plays with a frame set, and then it takes the frame's size.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) => Allocate(16, 16);

        /// <summary>
        /// A fixed single device is listed here, whatever hardware is present; Unity lists the
        /// cameras actually attached.
        /// </summary>
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera 0" } };

        public bool isPlaying { get; private set; }
        /// <summary>
        /// Always 0 in this stub, whereas Unity reports the device's rotation.
        /// </summary>
        public int videoRotationAngle => 0;
        public override int width => isPlaying && frame != null ? frame.width : base.width;
        public override int height => isPlaying && frame != null ? frame.height : base.height;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public Color32[] GetPixels32() => isPlaying && frame != null ? frame.GetPixels32() : (Color32[])pixels.Clone();
    }
}
