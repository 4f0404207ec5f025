using System.Collections.Generic;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// An image downloaded from a URL, with its texture. Downloaded images are kept in a cache by
	/// URL until ClearCache (the boot clears it on a memory warning).
	/// </summary>
	public class WebImage
	{
		private static Dictionary<string, WebImage> s_cache = new Dictionary<string, WebImage>();

		public string url;
		public Texture2D texture;

		public WebImage(string url, Texture2D texture)
		{
			this.url = url;
			this.texture = texture;
		}

		public static WebImage GetCached(string url)
		{
			WebImage image;
			if (url != null && s_cache.TryGetValue(url, out image) && image.texture != null)
			{
				return image;
			}
			return null;
		}

		public static void AddToCache(WebImage image)
		{
			s_cache[image.url] = image;
		}

		/// <summary>
		/// Drops every cached image, so its texture can be unloaded once nothing else holds it.
		/// </summary>
		public static void ClearCache()
		{
			s_cache.Clear();
		}
	}
}
