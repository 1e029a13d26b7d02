// Stand-in for the game engine's textures, resources and built-in components. There is no
// renderer: the screen reads black, and a missing resource is a blank placeholder.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { RGB24, ARGB32 }
	public enum RigidbodyInterpolation { None }

	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// Out-of-range coordinates always clamp here; Unity clamps or repeats them by the
		/// texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		/// <summary>
		/// Empty here; Unity's Apply uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }

		/// <summary>No renderer here: the screen reads black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < source.height; y++)
				for (int x = 0; x < source.width; x++) SetPixel(destX + x, destY + y, new Color(0, 0, 0));
		}

		internal override Object CloneAsset()
		{
			var copy = (Texture2D)MemberwiseClone();
			copy.pixels = (Color[])pixels.Clone();
			return copy;
		}

		/// <summary>A real PNG: 8-bit RGBA, rows top first.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255));
				}
			}
			var zipped = new MemoryStream();
			using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", zipped.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			BigEndian(b, 8 + data.Length, ~crc);
			s.Write(b);
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
	}

	public static class Resources
	{
		/// <summary>Missing art: a blank placeholder of the asked type, named after the path.</summary>
		public static Object Load(string path, Type type)
		{
			// Unity gives null for a path with no asset; here a GameObject or Texture2D always
			// comes back.
			if (type == typeof(GameObject)) return Host.MakePrefab(new GameObject(path));
			if (type == typeof(Texture2D)) return new Texture2D(1, 1) { name = path };
			return null;
		}
	}

	public class Camera : Behaviour { public float depth; }
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public RigidbodyInterpolation interpolation;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true; in Unity it clears when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}
}
