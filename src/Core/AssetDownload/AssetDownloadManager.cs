using UnityEngine;
using System.Collections;

namespace Core.AssetDownload
{
	public class AssetDownloadManager : Core.Utils.MonoSingleton<AssetDownloadManager>
	{
		/// <summary>
		/// Appended to the url to form the lookup key, so each version of one url is cached as a
		/// separate bundle entry.
		/// </summary>
		private const string VERSION_EXTENSION = ":VERSION-";

		/// <summary>
		/// Keys are url plus version suffix, values are loaded AssetBundles; entries stay until
		/// DeleteAssetBundle unloads and removes them.
		/// </summary>
		private Hashtable m_bundleLookup;

		#region Monobehaviour functions
		protected override void Init()
		{
			m_bundleLookup = new Hashtable();
		}
		#endregion

		#region Public Functions

		/// <summary>
		/// Cached bundles answer synchronously with the caller's url; downloads answer later from a
		/// coroutine. An empty assetName asks for the bundle's main asset.
		/// </summary>
		public void FetchAsset(string url, string assetType, float timeLimit, string assetName, System.Action<string, Object> successCallback, System.Action<string> errorCallback, int version = 1)
		{
			string urlWithVersion = this.URLWithVersionNumber(url, version);

			if(m_bundleLookup.ContainsKey(urlWithVersion))
			{	//already fetched bundle - fetch object
				Object asset = this.AssetFromAssetBundle((AssetBundle)m_bundleLookup[urlWithVersion], assetName);
				if(this.IsAssetOfType(asset, assetType))
					successCallback(url, asset);
				else
					errorCallback(url);
			}
			else
			{	//Downlaod and cache bundle - fetch object within callback
				StartCoroutine(this.DownloadAndCacheAsset(url, assetType, timeLimit, assetName, successCallback, errorCallback, version));
			}
		}

		private IEnumerator DownloadAndCacheAsset(string bundleURL, string assetType, float timeLimit, string assetName, System.Action<string, Object> successCallback, System.Action<string> errorCallback, int version)
		{	//download asset bundle and cache it
			// LoadFromCacheOrDownload needs the cache system ready, so wait one frame at a time
			// until it is.
			while (!Caching.ready)
				yield return null;

			WWW www = WWW.LoadFromCacheOrDownload(bundleURL, version);
			
			// Timing starts after the request is made and uses unscaled time so pausing or slowing
			// the game does not stretch the limit.
			float timeBefore = Time.unscaledTime;

			yield return www;

			float timeElapsed = Time.unscaledTime - timeBefore;

			if (www.error != null)
			{
				www.Dispose();
				errorCallback(bundleURL);
			}
			else
			{
				// The bundle is cached even when the time limit is then exceeded, so a later fetch
				// of the same url and version succeeds at once.
				AssetBundle assetBundle = this.KeepBundle(bundleURL, version, www.assetBundle);
				www.Dispose();
				
				// A timeLimit of zero or less always reports an error, after still caching the
				// bundle.
				if(timeElapsed < timeLimit)
				{
					Object asset = this.AssetFromAssetBundle(assetBundle, assetName);
					if(this.IsAssetOfType(asset, assetType))
						successCallback(bundleURL, asset);
					else
						errorCallback(bundleURL);
				}
				else
				{
					errorCallback(bundleURL);
				}
			}
		}

		/// <summary>
		/// The check a fetched asset passes before it is handed to the caller, cached or downloaded.
		/// </summary>
		private bool IsAssetOfType(Object asset, string assetType)
		{
			if(asset == null)
				return false;

			//check the asset type (only possible for gameobjects)
			GameObject assetAsGameObject = asset as GameObject;
			if(assetAsGameObject == null)
			{	//this is not a gameobject so no way of checking the asset type - return the asset regardless
				return true;
			}

			//This is a gameobject asset. Without a DownloadedAsset component it has no type, so it
			//is not of the type asked for.
			DownloadedAsset downloadedAsset = assetAsGameObject.GetComponent<DownloadedAsset>();
			return downloadedAsset != null && downloadedAsset.IsAssetType(assetType);
		}

		private Object AssetFromAssetBundle(AssetBundle bundle, string assetName)
		{
			// Only an exactly empty string picks the main asset; null goes to LoadAsset.
			if(assetName == string.Empty)
			{	//use the bundle's main asset (Which it should have)
				return bundle.mainAsset;
			}
			else
			{	//load the asset with the name specified
				return bundle.LoadAsset(assetName);
			}
		}

		public void FetchAssetBundle(string url, float timeLimit, System.Action<string, AssetBundle> successCallback, System.Action<string> errorCallback, int version = 1)
		{
			string urlWithVersion = this.URLWithVersionNumber (url, version);

			if (m_bundleLookup.ContainsKey (urlWithVersion)) 
			{
				//already fetched - use cached version
				successCallback(url, (AssetBundle)m_bundleLookup [urlWithVersion]);
			} 
			else 
			{
				//Download and cache bundle
				StartCoroutine (this.DownloadAndCacheAssetBundle (url, timeLimit, successCallback, errorCallback, version));
			}
		}

		private IEnumerator DownloadAndCacheAssetBundle(string bundleURL, float timeLimit, System.Action<string, AssetBundle> successCallback, System.Action<string> errorCallback, int version)
		{	//download an asset bundle
			while (!Caching.ready)
				yield return null;

			WWW www = WWW.LoadFromCacheOrDownload(bundleURL, version);
			
			float timeBefore = Time.unscaledTime;
			
			yield return www;
			
			float timeElapsed = Time.unscaledTime - timeBefore;
			
			if (www.error != null)
			{
				www.Dispose();
				errorCallback(bundleURL);
			}
			else
			{
				AssetBundle assetBundle = this.KeepBundle(bundleURL, version, www.assetBundle);
				www.Dispose();
				
				if(timeElapsed < timeLimit)
				{
					successCallback(bundleURL, assetBundle);
				}
				else
				{
					errorCallback(bundleURL);
				}
			}
		}

		/// <summary>
		/// Keeps the downloaded bundle under its url and version, unless a parallel fetch of the same
		/// key kept one first; the kept bundle is returned.
		/// </summary>
		private AssetBundle KeepBundle(string bundleURL, int version, AssetBundle assetBundle)
		{
			string urlWithVersion = this.URLWithVersionNumber(bundleURL, version);
			if(!m_bundleLookup.ContainsKey(urlWithVersion))
				m_bundleLookup.Add(urlWithVersion, assetBundle);
			return (AssetBundle)m_bundleLookup[urlWithVersion];
		}

		private string URLWithVersionNumber(string url, int version)
		{
			return url + VERSION_EXTENSION + version;
		}

		/// <summary>
		/// Unload(true) also destroys objects already loaded from the bundle, so callers must drop
		/// them first.
		/// </summary>
		public bool DeleteAssetBundle(string url, int version = 1)
		{
			string urlWithVersion = this.URLWithVersionNumber (url, version);

			if (m_bundleLookup.ContainsKey (urlWithVersion)) 
			{
				AssetBundle bundle = (AssetBundle)m_bundleLookup[urlWithVersion];
				bundle.Unload(true);
				m_bundleLookup.Remove(urlWithVersion);
				return true;
			}
			else
				return false;
		}

		public bool DeleteAssetBundle(AssetBundle bundle)
		{
			string url = null;
			foreach (DictionaryEntry kvp in m_bundleLookup) 
			{
				AssetBundle nextBundle = ((AssetBundle)kvp.Value);
				if(nextBundle == bundle)
					url = (string)kvp.Key;
			}

			// The bundle is unloaded even when it is not in the lookup; false then only means no
			// entry was removed.
			bundle.Unload (true);

			if (url != null) 
			{
				m_bundleLookup.Remove(url);
				return true;
			}

			return false;
		}

		#endregion
	}
}
