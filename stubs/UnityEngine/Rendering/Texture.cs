// Stand-in for the Unity engine (UnityEngine): textures held in memory (pixels, PNG encoding, render targets).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here, while Unity uses it as the bit count of the depth
        /// buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        // The render target that ReadPixels copies from (null: the screen).
        public static RenderTexture active { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;
        private readonly TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and only one level of pixels is kept, whereas Unity allocates mip
        /// levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _format = textureFormat;
            Resize(width, height);
        }

        private void Resize(int w, int h)
        {
            base.width = Math.Max(1, w);
            base.height = Math.Max(1, h);
            _pixels = new Color[base.width * base.height];
        }

        // Copies the active render target (nothing is drawn headless: opaque black) into the texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int px = destX + x;
                    int py = destY + y;
                    if (px >= 0 && py >= 0 && px < width && py < height)
                    {
                        _pixels[py * width + px] = Color.black;
                    }
                }
            }
        }

        /// <summary>
        /// Empty in this stub, while Unity uploads the changed pixels to the GPU here; EncodeToPNG
        /// reads _pixels directly, so nothing here depends on it.
        /// </summary>
        public void Apply()
        {
        }

        // A real PNG of the pixel buffer (8 bits per channel; RGB for RGB24, else RGBA).
        public byte[] EncodeToPNG()
        {
            bool alpha = _format != TextureFormat.RGB24;
            return Png.Encode(width, height, alpha, (x, y) => _pixels[y * width + x]);
        }

        // Takes the size from PNG or JPEG bytes; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!Png.TryReadSize(data, out w, out h))
            {
                return false;
            }
            // _format stays as constructed, whereas Unity switches the texture's format to suit
            // the loaded image.
            Resize(w, h);
            return true;
        }
    }

    internal static class Png
    {
        private static readonly uint[] CrcTable = MakeCrcTable();

        public static byte[] Encode(int width, int height, bool alpha, Func<int, int, Color> pixel)
        {
            int channels = alpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * channels];
                // PNG rows run top to bottom; texture row 0 is the bottom.
                for (int y = height - 1; y >= 0; y--)
                {
                    row[0] = 0;
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixel(x, y);
                        int i = 1 + x * channels;
                        row[i] = ToByte(c.r);
                        row[i + 1] = ToByte(c.g);
                        row[i + 2] = ToByte(c.b);
                        if (alpha)
                        {
                            row[i + 3] = ToByte(c.a);
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static byte[] Blank(int width, int height)
        {
            return Encode(width, height, false, (x, y) => Color.black);
        }

        public static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null)
            {
                return false;
            }
            // PNG: signature, then the IHDR chunk with width and height.
            if (data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
            {
                width = ReadInt(data, 16);
                height = ReadInt(data, 20);
                return width > 0 && height > 0;
            }
            // JPEG: walk the segments to a start-of-frame marker.
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }

        private static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        private static void WriteInt(byte[] b, int at, int value)
        {
            b[at] = (byte)(value >> 24);
            b[at + 1] = (byte)(value >> 16);
            b[at + 2] = (byte)(value >> 8);
            b[at + 3] = (byte)value;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteInt(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            crc = Crc(crc, typeBytes);
            crc = Crc(crc, data);
            var crcBytes = new byte[4];
            WriteInt(crcBytes, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(crcBytes, 0, 4);
        }

        private static uint Crc(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }

    public static class ScreenCapture
    {
        // Nothing is drawn headless: writes a black PNG of the screen's size.
        public static void CaptureScreenshot(string filename)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(folder);
            // The file exists as soon as this call returns, whereas Unity takes the shot at the
            // end of the frame, so it cannot be read straight after the call there.
            File.WriteAllBytes(filename, Png.Blank(Math.Max(1, Screen.width), Math.Max(1, Screen.height)));
            // Unity logs nothing when it captures; this message is only in the stub.
            Debug.Log("ScreenCapture: saved " + filename);
        }
    }
}
