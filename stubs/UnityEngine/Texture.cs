// Stand-in for Unity's texture types (UnityEngine.CoreModule / ImageConversionModule): Texture,
// Texture2D, RenderTexture (a VideoPlayer's target), TextureFormat and Sprite. Nothing is drawn: a
// texture keeps its size (LoadImage reads the size from a PNG or JPEG header); ReadPixels records the
// screen rect it was asked to copy.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
	}

	public class Texture : Object
	{
		[SerializeField]
		protected int m_Width;
		[SerializeField]
		protected int m_Height;

		protected Texture() { }

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		[NonSerialized]
		private Rect m_ReadRect;

		private Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>Stand-in only: the screen rect the last ReadPixels copied from (nothing is rendered, so the pixels are blank).</summary>
		public Rect readPixelsRect { get { return m_ReadRect; } }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			ReadPixels(source, destX, destY, true);
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			m_ReadRect = source;
		}

		public void Apply()
		{
		}

		/// <summary>
		/// Takes PNG or JPEG bytes: the texture takes the image's size. Other data
		/// leaves an 8x8 texture and answers false, as Unity does.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			return LoadImage(data, false);
		}

		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data != null && TryReadImageSize(data, out int w, out int h))
			{
				m_Width = w;
				m_Height = h;
				return true;
			}
			m_Width = 8;
			m_Height = 8;
			return false;
		}

		private static bool IsPng(byte[] d)
		{
			return d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47;
		}

		private static bool TryReadImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (IsPng(d))
			{
				width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return width > 0 && height > 0;
			}
			if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF)
					{
						return false;
					}
					byte marker = d[i + 1];
					int length = (d[i + 2] << 8) | d[i + 3];
					// SOF0..SOF15 carry the size, except DHT (C4), JPG (C8) and DAC (CC).
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (d[i + 5] << 8) | d[i + 6];
						width = (d[i + 7] << 8) | d[i + 8];
						return width > 0 && height > 0;
					}
					i += 2 + length;
				}
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public sealed class Sprite : Object
	{
		private Sprite() { }
	}
}
