// Stands in for Unity's image codecs: reads the size of PNG/JPEG bytes, writes a texture as PNG or as a DC-only baseline JPEG (each 8x8 block's mean colour).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class Images
    {
        internal static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    height = data[i + 5] << 8 | data[i + 6];
                    width = data[i + 7] << 8 | data[i + 8];
                    return true;
                }
                i += 2 + (data[i + 2] << 8 | data[i + 3]);
            }
            return false;
        }

        // Unity's rows run bottom-up; image files run top-down.
        static Color32 Pixel(Texture2D t, int x, int y) => t.pixels[(t.height - 1 - y) * t.width + x];

        internal static byte[] EncodePng(Texture2D t)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < t.height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < t.width; x++) { Color32 c = Pixel(t, x, y); raw.Write(new[] { c.r, c.g, c.b, c.a }); }
            }
            var z = new MemoryStream();
            using (var zlib = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zlib);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            Chunk(png, "IHDR", new[] { Be(t.width), Be(t.height), new byte[] { 8, 6, 0, 0, 0 } });
            Chunk(png, "IDAT", new[] { z.ToArray() });
            Chunk(png, "IEND", new byte[0][]);
            return png.ToArray();
        }

        static byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[][] parts)
        {
            var body = new MemoryStream();
            body.Write(Encoding.ASCII.GetBytes(type));
            foreach (byte[] p in parts) body.Write(p);
            byte[] b = body.ToArray();
            s.Write(Be(b.Length - 4));
            s.Write(b);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in b)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(Be((int)~crc));
        }

        internal static byte[] EncodeJpeg(Texture2D t)
        {
            var o = new List<byte> { 0xFF, 0xD8 };
            void Segment(byte marker, params byte[] body) { o.AddRange(new byte[] { 0xFF, marker, (byte)((body.Length + 2) >> 8), (byte)(body.Length + 2) }); o.AddRange(body); }
            var dqt = new byte[65];
            for (int i = 1; i < 65; i++) dqt[i] = 1;
            Segment(0xDB, dqt);
            Segment(0xC0, 8, (byte)(t.height >> 8), (byte)t.height, (byte)(t.width >> 8), (byte)t.width, 3, 1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0);
            // DC table: categories 0..11, each a 4-bit code equal to the category; AC table: only end-of-block, code "0".
            var dht = new List<byte> { 0x00, 0, 0, 0, 12, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            for (byte i = 0; i < 12; i++) dht.Add(i);
            dht.AddRange(new byte[] { 0x10, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0x00 });
            Segment(0xC4, dht.ToArray());
            Segment(0xDA, 3, 1, 0, 2, 0, 3, 0, 0, 63, 0);
            int bits = 0, count = 0;
            void Put(int value, int n)
            {
                for (int i = n - 1; i >= 0; i--)
                {
                    bits = bits << 1 | (value >> i & 1);
                    if (++count == 8) { o.Add((byte)bits); if (bits == 0xFF) o.Add(0); bits = count = 0; }
                }
            }
            var prev = new int[3];
            for (int by = 0; by < t.height; by += 8)
                for (int bx = 0; bx < t.width; bx += 8)
                {
                    var sum = new double[3];
                    for (int y = 0; y < 8; y++)
                        for (int x = 0; x < 8; x++)
                        {
                            Color32 c = Pixel(t, Math.Min(bx + x, t.width - 1), Math.Min(by + y, t.height - 1));
                            sum[0] += 0.299 * c.r + 0.587 * c.g + 0.114 * c.b - 128;
                            sum[1] += -0.168736 * c.r - 0.331264 * c.g + 0.5 * c.b;
                            sum[2] += 0.5 * c.r - 0.418688 * c.g - 0.081312 * c.b;
                        }
                    for (int k = 0; k < 3; k++)
                    {
                        int dc = (int)Math.Round(sum[k] / 8), diff = dc - prev[k], cat = 0;
                        prev[k] = dc;
                        while (Math.Abs(diff) >> cat != 0) cat++;
                        Put(cat, 4);
                        Put(diff < 0 ? diff + (1 << cat) - 1 : diff, cat);
                        Put(0, 1);
                    }
                }
            if (count > 0) Put(0xFF, 8 - count);
            o.AddRange(new byte[] { 0xFF, 0xD9 });
            return o.ToArray();
        }
    }
}
