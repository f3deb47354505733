// Stand-in for UnityEngine's ImageConversion (LoadImage / EncodeToPNG on Texture2D). Images are not decoded: LoadImage reads
// the size from the PNG or JPEG header and keeps the file; EncodeToPNG gives back a kept PNG file, else a blank PNG of the texture's size.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public static class ImageConversion
	{
		static readonly ConditionalWeakTable<Texture2D, byte[]> files = new ConditionalWeakTable<Texture2D, byte[]>();

		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			int w, h;
			if (!Size(data, out w, out h))
				return false;
			tex.Resize(w, h);
			files.AddOrUpdate(tex, data);
			return true;
		}

		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			byte[] file;
			if (files.TryGetValue(tex, out file) && file[0] == 137)
				return file;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] head = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(head, tex.width);
			BinaryPrimitives.WriteInt32BigEndian(head.AsSpan(4), tex.height);
			head[8] = 8;
			head[9] = 6;
			Chunk(png, "IHDR", head);
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + 4 * tex.width];
				for (int y = 0; y < tex.height; y++)
					z.Write(row);
			}
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < b.Length - 4; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
					crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
			}
			BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
			s.Write(b);
		}

		// Width and height from a PNG IHDR or a JPEG start-of-frame segment.
		static bool Size(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length > 24 && d[0] == 137 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = BinaryPrimitives.ReadInt32BigEndian(d.AsSpan(16));
				h = BinaryPrimitives.ReadInt32BigEndian(d.AsSpan(20));
				return true;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return false;
			for (int i = 2; i + 9 < d.Length && d[i] == 0xFF; )
			{
				int m = d[i + 1];
				if (m == 0xFF)
					i++;
				else if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return true;
				}
				else
					i += 2 + (d[i + 2] << 8 | d[i + 3]);
			}
			return false;
		}
	}
}
