// Stands in for Unity's image codecs: hands them to SkiaSharp, which decodes PNG/JPEG bytes into a texture and encodes a texture as PNG or JPEG.
using System;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace UnityEngine
{
    internal static class Images
    {
        // Unity's rows run bottom-up; image files run top-down. Color32 is laid out as the bytes of Rgba8888.
        static Span<byte> Row(Texture2D t, int y) => MemoryMarshal.AsBytes(t.pixels.AsSpan((t.height - 1 - y) * t.width, t.width));

        static SKImageInfo Info(int width, int height) => new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul);

        // False for bytes that are no image.
        internal static bool Decode(byte[] data, Texture2D t)
        {
            SKImageInfo size = SKBitmap.DecodeBounds(data);
            if (size.IsEmpty) return false;
            using SKBitmap bitmap = SKBitmap.Decode(data, Info(size.Width, size.Height));
            t.Resize(bitmap.Width, bitmap.Height);
            for (int y = 0; y < t.height; y++) bitmap.GetPixelSpan().Slice(y * bitmap.RowBytes, t.width * 4).CopyTo(Row(t, y));
            return true;
        }

        // Quality 75, Unity's default for JPEG; PNG ignores it.
        internal static byte[] Encode(Texture2D t, SKEncodedImageFormat format)
        {
            using var bitmap = new SKBitmap(Info(t.width, t.height));
            for (int y = 0; y < t.height; y++) Row(t, y).CopyTo(bitmap.GetPixelSpan().Slice(y * bitmap.RowBytes));
            using SKData data = bitmap.Encode(format, 75);
            return data.ToArray();
        }
    }
}
