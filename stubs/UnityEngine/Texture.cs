// Stand-in for Unity's texture types (UnityEngine.CoreModule / ImageConversionModule): Texture,
// Texture2D, RenderTexture (a VideoPlayer's target), TextureFormat and Sprite. Nothing is drawn: a
// texture keeps its size and format (LoadImage reads the size from a PNG or JPEG header); ReadPixels
// records the screen rect it was asked to copy.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		BGRA32 = 14,
		ETC_RGB4 = 34,
		ETC2_RGBA8 = 47,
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
		[SerializeField]
		private TextureFormat m_Format = TextureFormat.RGBA32;
		[SerializeField]
		private bool m_MipChain = true;
		[NonSerialized]
		private Rect m_ReadRect;
		[NonSerialized]
		private bool m_ReadDone;
		[NonSerialized]
		private int m_ApplyCount;

		private Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
			m_Format = textureFormat;
			m_MipChain = mipChain;
		}

		public TextureFormat format { get { return m_Format; } }

		/// <summary>Stand-in only: the screen rect the last ReadPixels copied from (nothing is rendered, so the pixels are blank).</summary>
		public Rect readPixelsRect { get { return m_ReadRect; } }

		/// <summary>Stand-in only: whether ReadPixels was called.</summary>
		public bool pixelsRead { get { return m_ReadDone; } }

		/// <summary>Stand-in only: how often Apply uploaded the texture.</summary>
		public int applyCount { get { return m_ApplyCount; } }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			ReadPixels(source, destX, destY, true);
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			m_ReadRect = source;
			m_ReadDone = true;
		}

		public void Apply()
		{
			Apply(true, false);
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
		{
			m_ApplyCount++;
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
				m_Format = TextureFormat.RGBA32;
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
		[SerializeField]
		private int m_Depth;

		private RenderTexture() { }

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
		}

		public int depth { get { return m_Depth; } set { m_Depth = value; } }
	}

	public sealed class Sprite : Object
	{
		[SerializeField]
		private Texture2D m_Texture;
		[SerializeField]
		private Rect m_Rect;
		[SerializeField]
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[SerializeField]
		private float m_PixelsPerUnit = 100f;

		private Sprite() { }

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		/// <summary>The pivot in pixels from the rect's corner, as Unity gives it.</summary>
		public Vector2 pivot { get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			var sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			sprite.m_Pivot = pivot;
			sprite.m_PixelsPerUnit = pixelsPerUnit;
			sprite.name = texture == null ? "" : texture.name;
			return sprite;
		}
	}
}
