// Stand-in for Unity's web and bundle modules (UnityEngine.UnityWebRequestWWWModule,
// UnityWebRequestModule, AssetBundleModule): WWW, Caching and AssetBundle; the scripts only name the
// UnityEngine.Networking namespace, so it holds an empty UnityWebRequest. Downloads are real: http(s)
// through HttpClient and file:// from disk, on a background task; isDone turns true on the main thread
// once the transfer finished, and a coroutine can wait on a WWW (`yield return www`).
//
// Asset bundle format (the bytes of a bundle URL): a JSON document naming its assets, each either a
// resource path (read from the asset data under Resources, a fresh copy) or inline asset JSON:
//   { "mainAsset": "Postcard",
//     "assets": { "Postcard": "Prefabs/Postcards/Spring",
//                 "Icon": { "type": "UnityEngine.Texture2D", "fields": { "m_Width": 64, "m_Height": 64 } } } }
// mainAsset names one of the assets (default: the first). LoadFromCacheOrDownload keeps a downloaded
// bundle under Application.temporaryCachePath/UnityCache by url and version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>The transfer shared by WWW and VideoPlayer.</summary>
	internal static class WebTransport
	{
		internal class Response
		{
			public int status;
			public string statusLine;
			public byte[] bytes = new byte[0];
			public string error;
			public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		internal static readonly HttpClient Http = new HttpClient();

		internal static bool IsHttp(string url)
		{
			return url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
		}

		internal static Task<Response> Send(string method, string url, byte[] body, IDictionary<string, string> headers)
		{
			return Task.Run(() => SendNow(method, url, body, headers));
		}

		private static async Task<Response> SendNow(string method, string url, byte[] body, IDictionary<string, string> headers)
		{
			var response = new Response();
			try
			{
				if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = new Uri(url).LocalPath;
					if (!File.Exists(path))
					{
						response.error = "Couldn't open file " + path;
						return response;
					}
					response.status = 200;
					response.bytes = File.ReadAllBytes(path);
					return response;
				}
				if (!IsHttp(url))
				{
					response.error = "<url> malformed";
					return response;
				}
				using (var request = new HttpRequestMessage(new HttpMethod(method), url))
				{
					if (body != null)
					{
						request.Content = new ByteArrayContent(body);
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> header in headers)
						{
							if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
							{
								if (request.Content == null)
								{
									request.Content = new ByteArrayContent(new byte[0]);
								}
								request.Content.Headers.Remove(header.Key);
								request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
							else
							{
								request.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
					}
					using (HttpResponseMessage answer = await Http.SendAsync(request))
					{
						response.status = (int)answer.StatusCode;
						response.statusLine = "HTTP/" + answer.Version.Major + "." + answer.Version.Minor + " " + response.status + " " + answer.ReasonPhrase;
						response.headers["STATUS"] = response.statusLine;
						foreach (var header in answer.Headers.Concat(answer.Content.Headers))
						{
							response.headers[header.Key] = string.Join(", ", header.Value);
						}
						response.bytes = await answer.Content.ReadAsByteArrayAsync();
						if (response.status >= 400)
						{
							response.error = response.status + " " + answer.ReasonPhrase;
						}
					}
				}
			}
			catch (HttpRequestException)
			{
				response.error = "Cannot connect to destination host";
			}
			catch (TaskCanceledException)
			{
				response.error = "Request timeout";
			}
			catch (Exception e)
			{
				response.error = e.Message;
			}
			return response;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly string m_url;
		private Task<WebTransport.Response> m_task;
		private WebTransport.Response m_response;
		private AssetBundle m_assetBundle;
		private bool m_assetBundleRead;

		/// <summary>A GET of the url.</summary>
		public WWW(string url) : this(url, null, null) { }

		/// <summary>A POST of the data (a GET when it is null).</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			m_task = WebTransport.Send(postData == null ? "GET" : "POST", url, postData, headers);
		}

		private WWW(string url, Task<WebTransport.Response> task)
		{
			m_url = url;
			m_task = task;
		}

		/// <summary>
		/// Serves an asset bundle from the cache when this url and version were downloaded before, else
		/// downloads it and keeps it in the cache when it is a valid bundle.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return LoadFromCacheOrDownload(url, version, 0);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			string cached = Caching.PathFor(url, version);
			Task<WebTransport.Response> task = Task.Run(async () =>
			{
				if (File.Exists(cached))
				{
					return new WebTransport.Response { status = 200, bytes = File.ReadAllBytes(cached) };
				}
				WebTransport.Response response = await WebTransport.Send("GET", url, null, null);
				if (response.error == null)
				{
					if (AssetBundle.Parse(response.bytes) == null)
					{
						response.error = "The AssetBundle '" + url + "' can't be loaded because it was not built with the right version or build target.";
					}
					else
					{
						Directory.CreateDirectory(Path.GetDirectoryName(cached));
						File.WriteAllBytes(cached, response.bytes);
					}
				}
				return response;
			});
			return new WWW(url, task);
		}

		/// <summary>True once the transfer finished (success or error).</summary>
		public bool isDone
		{
			get
			{
				if (m_response == null && m_task != null && m_task.IsCompleted)
				{
					m_response = m_task.IsFaulted ? new WebTransport.Response { error = m_task.Exception.GetBaseException().Message } : m_task.Result;
					m_task = null;
				}
				return m_response != null;
			}
		}

		public override bool keepWaiting { get { return !isDone; } }

		public float progress { get { return isDone ? 1f : 0f; } }

		/// <summary>Null while downloading or after success; else the error ("404 Not Found", "Cannot connect to destination host").</summary>
		public string error { get { return isDone ? m_response.error : null; } }

		public byte[] bytes { get { return Ready().bytes; } }

		public string text { get { return Encoding.UTF8.GetString(Ready().bytes); } }

		/// <summary>The answer's headers, with "STATUS" holding the status line ("HTTP/1.1 404 Not Found").</summary>
		public Dictionary<string, string> responseHeaders
		{
			get { return isDone ? new Dictionary<string, string>(m_response.headers, StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>(); }
		}

		/// <summary>A new texture from the downloaded image each time it is read.</summary>
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(Ready().bytes);
				tex.name = m_url;
				return tex;
			}
		}

		/// <summary>The bundle in the downloaded bytes (read once); null after an error or for data that is not a bundle.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_assetBundleRead)
				{
					WebTransport.Response response = Ready();
					m_assetBundleRead = true;
					if (response.error == null)
					{
						m_assetBundle = AssetBundle.LoadFromMemory(response.bytes);
						if (m_assetBundle != null)
						{
							m_assetBundle.name = Path.GetFileName(m_url.Split('?')[0]);
						}
					}
				}
				return m_assetBundle;
			}
		}

		private WebTransport.Response Ready()
		{
			if (!isDone)
			{
				throw new InvalidOperationException("WWW is not ready downloading yet");
			}
			return m_response;
		}

		/// <summary>Drops the answer; a bundle already read stays loaded.</summary>
		public void Dispose()
		{
			m_task = null;
			m_response = new WebTransport.Response { error = "WWW was disposed" };
		}
	}

	public static class Caching
	{
		/// <summary>The cache is always ready here.</summary>
		public static bool ready { get { return true; } }

		private static string Root { get { return Path.Combine(Application.temporaryCachePath, "UnityCache"); } }

		internal static string PathFor(string url, int version)
		{
			using (MD5 md5 = MD5.Create())
			{
				string hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url ?? ""))).Replace("-", "").ToLowerInvariant();
				return Path.Combine(Root, hash + "_" + version);
			}
		}
	}

	public sealed class AssetBundle : Object
	{
		private readonly List<KeyValuePair<string, JsonNode>> m_entries = new List<KeyValuePair<string, JsonNode>>();
		private readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();
		private string m_mainAsset;
		private bool m_unloaded;

		private AssetBundle() { }

		internal static JsonObject Parse(byte[] bytes)
		{
			try
			{
				JsonObject root = JsonNode.Parse(bytes)?.AsObject();
				return root != null && root["assets"] is JsonObject ? root : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>A bundle from its bytes (the JSON format above); null for other data.</summary>
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			JsonObject root = Parse(binary);
			if (root == null)
			{
				Debug.LogError("Failed to read data for the AssetBundle.");
				return null;
			}
			var bundle = new AssetBundle();
			foreach (KeyValuePair<string, JsonNode> entry in (JsonObject)root["assets"])
			{
				bundle.m_entries.Add(entry);
			}
			bundle.m_mainAsset = (string)root["mainAsset"] ?? bundle.m_entries.Select(e => e.Key).FirstOrDefault();
			return bundle;
		}

		public Object mainAsset { get { return m_mainAsset == null ? null : LoadAsset(m_mainAsset); } }

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		/// <summary>The named asset (name case-insensitive, or its path's last part), built on first load; null when absent.</summary>
		public Object LoadAsset(string name, Type type)
		{
			if (m_unloaded)
			{
				Debug.LogError("AssetBundle has been unloaded.");
				return null;
			}
			string key = Find(name);
			if (key == null)
			{
				return null;
			}
			Object asset = Load(key);
			if (asset == null || type.IsInstanceOfType(asset))
			{
				return asset;
			}
			return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		/// <summary>Frees the bundle; with true the assets loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in m_loaded.Values)
				{
					if (asset != null)
					{
						DestroyImmediate(asset);
					}
				}
			}
			m_loaded.Clear();
			m_unloaded = true;
			m_destroyed = true;
		}

		private string Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			foreach (KeyValuePair<string, JsonNode> entry in m_entries)
			{
				string key = entry.Key;
				if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(key.Substring(key.LastIndexOf('/') + 1), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileNameWithoutExtension(name), key, StringComparison.OrdinalIgnoreCase))
				{
					return key;
				}
			}
			return null;
		}

		private Object Load(string key)
		{
			if (m_loaded.TryGetValue(key, out Object loaded) && loaded != null)
			{
				return loaded;
			}
			JsonNode node = m_entries.First(e => e.Key == key).Value;
			JsonObject data = null;
			if (node is JsonObject inline)
			{
				data = inline;
			}
			else if (node is JsonValue value && value.TryGetValue(out string path))
			{
				string file = Path.Combine(Resources.RootPath, path + ".json");
				if (!File.Exists(file))
				{
					Debug.LogError("AssetBundle asset '" + key + "' names missing asset data: " + path);
					return null;
				}
				data = JsonNode.Parse(File.ReadAllText(file)).AsObject();
			}
			if (data == null)
			{
				return null;
			}
			Object asset = Assets.Read(data, key.Substring(key.LastIndexOf('/') + 1));
			m_loaded[key] = asset;
			return asset;
		}
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
