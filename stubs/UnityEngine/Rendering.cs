// Stand-in for Unity's renderer: the screen is blank (black); textures and captures are real PNGs of its pixels.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>The blank screen's pixels are black.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(pixels);

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                for (int y = 0; y < height; y++)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixels, y * width * 3, width * 3);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(width).CopyTo(header, 0);
            BigEndian(height).CopyTo(header, 4);
            header[8] = 8; // bits per sample
            header[9] = 2; // RGB
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian(data.Length));
            png.Write(body);
            png.Write(BigEndian((int)~crc));
        }

        static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }

    public static class ScreenCapture
    {
        /// <summary>Writes the screen, superSize times larger, into persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var shot = new Texture2D(Screen.width * superSize, Screen.height * superSize, TextureFormat.RGB24, false);
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), shot.EncodeToPNG());
        }
    }

    /// <summary>Reads a file:// URL at once; the texture has the PNG's size and the file's name.</summary>
    public class WWW
    {
        public readonly bool isDone = true;
        public readonly Texture2D texture;

        public WWW(string url)
        {
            string path = new Uri(url).LocalPath;
            byte[] png = File.ReadAllBytes(path);
            int width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
            int height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
            texture = new Texture2D(width, height, TextureFormat.RGB24, false) { name = Path.GetFileNameWithoutExtension(path) };
        }

        /// <summary>The file was read whole, so there is nothing to release.</summary>
        public void Dispose() { }
    }
}
