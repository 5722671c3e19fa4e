// Stand-in for UnityEngine's Texture2D, RenderTexture and their formats (renderer not available here: every image is blank).
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7,
	}

	public class RenderTexture : Object
	{
		public static RenderTexture active { get; set; }

		public int width { get; }
		public int height { get; }
		public int depth { get; }
		public RenderTextureFormat format { get; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public void Release()
		{
			if (active == this)
			{
				Debug.LogError("Releasing render texture that is set to be RenderTexture.active!");
				active = null;
			}
		}
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Resize(width, height, textureFormat, mipChain);
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			return true;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (destX < 0 || destY < 0 || destX + (int)source.width > width || destY + (int)source.height > height)
			{
				Debug.LogError("Trying to read pixels out of bounds");
			}
		}

		public void Apply()
		{
			// No GPU to upload to: the pixels stay where they are.
		}

		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, width);
			int h = Math.Max(1, height);
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, w);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
			header[8] = 8;
			header[9] = 6;
			var pixels = new MemoryStream();
			using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * 4];
				for (int i = 0; i < h; i++)
				{
					zlib.Write(row);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", pixels.ToArray());
			WriteChunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			var chunk = new byte[data.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < chunk.Length - 4; i++)
			{
				crc ^= chunk[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(chunk.Length - 4), ~crc);
			stream.Write(chunk);
		}
	}
}
