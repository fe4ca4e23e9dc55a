using System.Collections.Generic;
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

/// <summary>
/// Makes QR code images with ZXing.Net.
/// </summary>
public static class QRCodeTool
{
    /// <summary>
    /// A width x height QR code of text (UTF-8), black on white, with centerLogo drawn in its middle
    /// when given; the highest error correction keeps it readable under the logo.
    /// </summary>
    public static Texture GenerateQRImage(string text, int width, int height, Texture2D centerLogo)
    {
        var hints = new Dictionary<EncodeHintType, object>
        {
            { EncodeHintType.CHARACTER_SET, "UTF-8" },
            { EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.H },
            { EncodeHintType.MARGIN, 1 },
        };
        var matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, width, height, hints);
        var pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Texture rows run from the bottom, matrix rows from the top.
                pixels[(height - 1 - y) * width + x] = matrix[x, y] ? Color.black : Color.white;
            }
        }
        if (centerLogo != null)
        {
            Color[] logo = centerLogo.GetPixels(0);
            int left = (width - centerLogo.width) / 2;
            int bottom = (height - centerLogo.height) / 2;
            for (int y = 0; y < centerLogo.height; y++)
            {
                for (int x = 0; x < centerLogo.width; x++)
                {
                    pixels[(bottom + y) * width + left + x] = logo[y * centerLogo.width + x];
                }
            }
        }
        var texture = new Texture2D(width, height);
        texture.SetPixels(pixels, 0);
        texture.Apply();
        return texture;
    }
}
