// Stand-in for the Unity build of ZXing.Net: a BarcodeReader over Color32 pixels; the ZXing.Net package decodes.
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        /// <summary>The decoded code, or null when the picture holds none.</summary>
        public Result Decode(Color32[] pixels, int width, int height)
        {
            // Unity's pixel rows run from the bottom up; ZXing reads them from the top down.
            var bytes = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    bytes[i] = c.r;
                    bytes[i + 1] = c.g;
                    bytes[i + 2] = c.b;
                    bytes[i + 3] = c.a;
                }
            }
            return Decode(bytes, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
        }
    }
}
